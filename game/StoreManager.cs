/*
 * Runs an in-game store for eight product tiers. Enabling the object resets labels, flags and buy
 * buttons, subscribes to Google billing events and queries inventory. The inventory reply fills in
 * prices and shows the buttons that are for sale. Purchases go through one of two billing paths:
 * Google billing reports to purchaseSucceededEvent, and the coded buyN calls report to
 * OnBillingResult. Both handlers find the object tagged ScoreGlobalUNL and grant coins, items or
 * flags on it, then save it to disk. Coin products 1–4 are consumed afterwards so they can be
 * bought again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StoreManager : MonoBehaviour
{
/// <summary>
/// Shared transaction state: 0 means idle, purchase sets 1 while a request starts, and the success
/// handlers set 2 before they look up the score object; purchase refuses to start while this is
/// above zero.
/// </summary>
public int transactionIsRunning;

/// <summary>
/// Set true while a store query or purchase is pending and false in each result handler; this class
/// writes it but never reads it.
/// </summary>
public bool waiting;
/// <summary>
/// Spinner object, shown by purchase and hidden again by every result handler.
/// </summary>
public GameObject loading;
/// <summary>
/// Price labels, one per tier; OnEnable fills them with fixed fallback text, and
/// queryInventorySucceededEvent replaces each with the store price of its matching sku.
/// </summary>
public TextMesh Tier1;
public TextMesh Tier2;
public TextMesh Tier3;
public TextMesh Tier4;
public TextMesh Tier5;
public TextMesh Tier6;
public TextMesh Tier7;
public TextMesh Tier8;
/// <summary>
/// Availability flag N is set when the inventory returns a sku whose id contains digit N;
/// waitAndDisable reads these flags to decide which buttons to hide.
/// </summary>
public bool avalible01;
public bool avalible02;
public bool avalible03;
public bool avalible04;
public bool avalible05;
public bool avalible06;
public bool avalible07;
public bool avalible08;
/// <summary>
/// Reset to false in OnEnable; not read anywhere in this class.
/// </summary>
public bool p01purchased;
public bool p02purchased;
public bool p03purchased;
public bool p04purchased;
/// <summary>
/// Buy button renderers, hidden on enable and turned back on, along with their game objects, when
/// the matching sku arrives.
/// </summary>
public Renderer buyB1;
public Renderer buyB2;
public Renderer buyB3;
public Renderer buyB4;
public Renderer buyB5;
public Renderer buyB6;
public Renderer buyB7;
public Renderer buyB8;

/// <summary>
/// Played once for each product granted.
/// </summary>
public AudioSource coinSound;

/// <summary>
/// Yields a single frame and does nothing else.
/// </summary>
public IEnumerator restorePurchases() {

yield return null;

}

/// <summary>
/// Starts a purchase for tier numProduct through the matching buyN method. Numbers 1–10 are routed,
/// and any other number only toggles the spinner and flags.
/// </summary>
public IEnumerator purchase(int numProduct)
{
string mProduct; //Final product we want to buy


mProduct = "com.melvifen.pack0" + numProduct;

// Re-entry guard, so a second tap while the flag is 1 or 2 leaves the coroutine at once.
if (transactionIsRunning>0) //IF A TRANSACTION IS ALREADY RUNNING DON'T ALLOW MORE PRODUCT SELECTION
{
yield break;
}
transactionIsRunning=1;

// Spinner and waiting go up before the billing call so the screen shows a pending state while it
// runs.
loading.SetActiveRecursively(true);
waiting=true;

//Call purchase for android platform here!
if(numProduct==1) buy1();
else if(numProduct==2) buy2();
else if(numProduct==3) buy3();
else if(numProduct==4) buy4();
else if(numProduct==5 ) buy5();
else if(numProduct==6 ) buy6();
else if(numProduct==7 ) buy7();
else if(numProduct==8 ) buy8();
else if(numProduct==9 ) buy9();
else if(numProduct==10 ) buy10();








// Cleared as soon as buyN returns; the billing result comes later through OnBillingResult, which
// clears these same values again.
loading.SetActiveRecursively(false);
waiting=false;
transactionIsRunning=0;
yield return null;

}

/// <summary>
/// Subscribes to the six events before queryInventory is called, so the reply to that query can
/// reach its handlers.
/// </summary>
public void OnEnable() {

waiting=true;
Tier1.text="1RMB";
Tier2.text="2RMB";
Tier3.text="4RMB";
Tier4.text="6RMB";
Tier5.text="2RMB";
Tier6.text="4RMB";
Tier7.text="2RMB";
Tier8.text="1RMB";

avalible01=false;
avalible02=false;
avalible03=false;
avalible04=false;
avalible05=false;
avalible06=false;
avalible07=false;
avalible08=false;

p01purchased=false;
p02purchased=false;
p03purchased=false;
p04purchased=false;

// Starts the 0.1 s timer before querying. Any tier that has not been marked available by then has
// its button hidden, and a later inventory reply activates it again.
StartCoroutine(waitAndDisable());

buyB1.enabled=false;
buyB2.enabled=false;
buyB3.enabled=false;
buyB4.enabled=false;
buyB5.enabled=false;
buyB6.enabled=false;
buyB7.enabled=false;
buyB8.enabled=false;


// Each += here is matched by a -= in OnDisable; without that pairing, every re-enable would add
// another copy of each handler.
GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;


//Recapitulacion del estado de los productos durante el inicio
string[] productids = new string[] {
	"com.melvifen.pack01",
	"com.melvifen.pack02",
	"com.melvifen.pack03",
	"com.melvifen.pack04",
	"com.melvifen.pack05",
	"com.melvifen.pack06",
	"com.melvifen.pack07",
	"com.melvifen.pack08"
};

print("requesting products");
// Asks the store about all eight ids; the reply arrives as queryInventorySucceededEvent or
// queryInventoryFailedEvent.
GoogleIAB.queryInventory( productids );

}




/// <summary>
/// Fires once, 0.1 s after OnEnable, and deactivates the game object of each buy button whose
/// availability flag is still false.
/// </summary>
public IEnumerator waitAndDisable()
{
yield return new WaitForSeconds(0.1f);
Debug.Log("disabling");
if(!avalible01) buyB1.gameObject.SetActiveRecursively(false);
if(!avalible02) buyB2.gameObject.SetActiveRecursively(false);
if(!avalible03) buyB3.gameObject.SetActiveRecursively(false);
if(!avalible04) buyB4.gameObject.SetActiveRecursively(false);
if(!avalible05) buyB5.gameObject.SetActiveRecursively(false);
if(!avalible06) buyB6.gameObject.SetActiveRecursively(false);
if(!avalible07) buyB7.gameObject.SetActiveRecursively(false);
if(!avalible08) buyB8.gameObject.SetActiveRecursively(false);
}



/// <summary>
/// Removes the six handlers added in OnEnable, so a disabled store gets no billing callbacks.
/// </summary>
public void OnDisable()
{

GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;


}


// ////////////////////////////


public void queryInventoryFailedEvent( string error )
{
// On a failed query the spinner is dropped, and the buttons stay hidden because no availability
// flag was set.
Debug.Log( "queryInventoryFailedEvent: " + error );
loading.SetActiveRecursively(false);
waiting=false;
}


//CONSUMIR PRODUCTOS YA COMPRADOS QUE NO SON PERSISTENTES
public IEnumerator clearInapps(){
// The half-second delay runs this consume request after the inventory handler has finished.
yield return new WaitForSeconds(0.5f);

string[] consumableIds = new string[] {
	"com.melvifen.pack01",
	"com.melvifen.pack02",
	"com.melvifen.pack03",
	"com.melvifen.pack04"
};
// Only ids 01–04 are consumed, since those are the repeatable coin packs; ids 05–08 grant lasting
// unlocks and are left owned.
GoogleIAB.consumeProducts( consumableIds );
}


/// <summary>
/// Takes the inventory reply, starts clearInapps, and then checks each returned sku against the
/// digits 1 to 8.
/// </summary>
public void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
{


Debug.Log( "queryInventorySucceededEvent" );
loading.SetActiveRecursively(false);
waiting=false;

//Al cargar la página comprobar los productos que no son persistentes y resetearlos si ya se han comprado
StartCoroutine(clearInapps());


// Every sku is tested against all eight digits, so one sku can set more than one tier if its id
// contains several nonzero digits.
int i = 0;
while(i<skus.Count){

// The eight queried ids differ only in their final digit and hold no other nonzero digit. For
// example, an id ending in pack03 matches only the "3" test and sets Tier3 and buyB3.
if(skus[i].productId.Contains("1")){
Tier1.text=skus[i].price;
avalible01=true;
buyB1.enabled=true;
buyB1.gameObject.SetActiveRecursively(true);
}

if(skus[i].productId.Contains("2")){
Tier2.text=skus[i].price;
avalible02=true;
buyB2.enabled=true;
buyB2.gameObject.SetActiveRecursively(true);
}

if(skus[i].productId.Contains("3")){
Tier3.text=skus[i].price;
avalible03=true;
buyB3.enabled=true;
buyB3.gameObject.SetActiveRecursively(true);
}

if(skus[i].productId.Contains("4")){
Tier4.text=skus[i].price;
avalible04=true;
buyB4.enabled=true;
buyB4.gameObject.SetActiveRecursively(true);
}

if(skus[i].productId.Contains("5")){
Tier5.text=skus[i].price;
avalible05=true;
buyB5.enabled=true;
buyB5.gameObject.SetActiveRecursively(true);
}

if(skus[i].productId.Contains("6")){
Tier6.text=skus[i].price;
avalible06=true;
buyB6.enabled=true;
buyB6.gameObject.SetActiveRecursively(true);
}

if(skus[i].productId.Contains("7")){
Tier7.text=skus[i].price;
avalible07=true;
buyB7.enabled=true;
buyB7.gameObject.SetActiveRecursively(true);
}

if(skus[i].productId.Contains("8")){
Tier8.text=skus[i].price;
avalible08=true;
buyB8.enabled=true;
buyB8.gameObject.SetActiveRecursively(true);
}

i++;
}
}



/// <summary>
/// After a failed purchase it still asks to consume the four coin packs, clearing any of them the
/// store still holds as owned.
/// </summary>
public void purchaseFailedEvent( string error )
{
Debug.Log( "purchaseFailedEvent: " + error );
loading.SetActiveRecursively(false);
waiting=false;

string[] consumableIds = new string[] {
	"com.melvifen.pack01",
	"com.melvifen.pack02",
	"com.melvifen.pack03",
	"com.melvifen.pack04"
};
GoogleIAB.consumeProducts( consumableIds );

}



/// <summary>
/// Grants the bought product through the Google billing path. The tiers are told apart by the same
/// single-digit Contains test used for inventory.
/// </summary>
public void purchaseSucceededEvent( GooglePurchase purchase )
{
Debug.Log( "purchaseSucceededEvent: " + purchase.productId );
// The flag is set to 2 before the lookup. If no object carries the tag, the method returns with
// the flag at 2 and the spinner still shown.
transactionIsRunning=2;

scoreGlobalUNL scoreGlobalUNL;
GameObject scoreObject = GameObject.FindGameObjectWithTag ("ScoreGlobalUNL") ;
if (scoreObject)
	scoreGlobalUNL = scoreObject.GetComponent<scoreGlobalUNL>();
	else
	return;

// Once the score object is found, the transaction state and spinner are cleared before anything is
// granted.
transactionIsRunning=0;
loading.SetActiveRecursively(false);
    waiting=false;

// Coin packs: tier 1 adds 5000 coins, 2 adds 20000, 3 adds 60000 and 4 adds 100000. Each grant is
// saved before consumeProduct so it can be bought again.
if(purchase.productId.Contains("1")){
print("he comprado product01");
scoreGlobalUNL.totalCoins+=5000;
coinSound.Play();
scoreGlobalUNL.writeToDisk();

GoogleIAB.consumeProduct("com.melvifen.pack01");
}

if(purchase.productId.Contains("2")){
print("he comprado product02");
scoreGlobalUNL.totalCoins+=20000;
coinSound.Play();

scoreGlobalUNL.writeToDisk();

GoogleIAB.consumeProduct("com.melvifen.pack02");

}

if(purchase.productId.Contains("3")){
print("he comprado product03");
scoreGlobalUNL.totalCoins+=60000;
coinSound.Play();

scoreGlobalUNL.writeToDisk();

GoogleIAB.consumeProduct("com.melvifen.pack03");

}
if(purchase.productId.Contains("4")){
print("he comprado product04");
scoreGlobalUNL.totalCoins+=100000;
coinSound.Play();

scoreGlobalUNL.writeToDisk();

GoogleIAB.consumeProduct("com.melvifen.pack04");
}

if(purchase.productId.Contains("5")){
print("he comprado product05");

// This return leaves the whole method, but the ids are distinct, so no later branch could have
// matched anyway. Tiers 6–8 use the same pattern with their own pack flag.
if(scoreGlobalUNL.doubleCoin==2) return; //Si se ha intentado comprar algo ya comprado no restar dinero ni bloquear el acceso
scoreGlobalUNL.doubleCoin=2;
scoreGlobalUNL.isInApp=1;
scoreGlobalUNL.bike05=1;
coinSound.Play();

scoreGlobalUNL.writeToDisk();


}


if(purchase.productId.Contains("6")){
print("he comprado product06");

if(scoreGlobalUNL.packPremium==2) return; //Si se ha intentado comprar algo ya comprado no restar dinero ni bloquear el acceso
scoreGlobalUNL.packPremium=2;
scoreGlobalUNL.isInApp=1;
scoreGlobalUNL.character02=1;
scoreGlobalUNL.character03=1;
scoreGlobalUNL.character04=1;
scoreGlobalUNL.character05=1;
scoreGlobalUNL.bike02=1;
scoreGlobalUNL.bike03=1;
scoreGlobalUNL.bike04=1;
scoreGlobalUNL.bike05=1;
scoreGlobalUNL.bike06=1;
coinSound.Play();

scoreGlobalUNL.writeToDisk();


}

if(purchase.productId.Contains("7")){
print("he comprado product07");

if(scoreGlobalUNL.packPower==2) return; //Si se ha intentado comprar algo ya comprado no restar dinero ni bloquear el acceso
scoreGlobalUNL.packPower=2;
scoreGlobalUNL.isInApp=1;
scoreGlobalUNL.numBoost01PU+=10;
scoreGlobalUNL.numBoost02PU+=10;
scoreGlobalUNL.numextraLifePU+=10;
coinSound.Play();

scoreGlobalUNL.writeToDisk();


}

if(purchase.productId.Contains("8")){
print("he comprado product08");

if(scoreGlobalUNL.packStarter==2) return; //Si se ha intentado comprar algo ya comprado no restar dinero ni bloquear el acceso
scoreGlobalUNL.packStarter=2;
scoreGlobalUNL.isInApp=1;
scoreGlobalUNL.character04=1;
scoreGlobalUNL.character05=1;
scoreGlobalUNL.custom02=1;
scoreGlobalUNL.totalCoins+=2000;
scoreGlobalUNL.numBoost01PU+=2;
scoreGlobalUNL.numBoost02PU+=2;
scoreGlobalUNL.numextraLifePU+=2;
scoreGlobalUNL.bike06=1;
coinSound.Play();

scoreGlobalUNL.writeToDisk();

}
}




 /// <summary>
 /// Does the same tagged lookup and flag handling as purchaseSucceededEvent, then only logs which
 /// coin pack was consumed; coins were already granted on purchase.
 /// </summary>
 public void consumePurchaseSucceededEvent( GooglePurchase purchase )
{
Debug.Log( "consumePurchaseSucceededEvent: " + purchase.productId );
transactionIsRunning=2;

scoreGlobalUNL scoreGlobalUNL;
GameObject scoreObject = GameObject.FindGameObjectWithTag ("ScoreGlobalUNL") ;
if (scoreObject)
	scoreGlobalUNL = scoreObject.GetComponent<scoreGlobalUNL>();
	else
	return;

transactionIsRunning=0;
loading.SetActiveRecursively(false);
    waiting=false;

if(purchase.productId.Contains("1")) print("he consimido product01");

if(purchase.productId.Contains("2")) print("he consimido product02");

if(purchase.productId.Contains("3")) print("he consimido product03");

if(purchase.productId.Contains("4")) print("he consimido product04");



}

 /// <summary>
 /// A failed consume only logs the error and clears the pending display.
 /// </summary>
 public void consumePurchaseFailedEvent( string error )
{
Debug.Log( "consumePurchaseFailedEvent: " + error );
loading.SetActiveRecursively(false);
waiting=false;
}


//\\\\\\\\\\\\\\\\\\\\\\\\\\\\
//CM Billing Methods
//\\\\\\\\\\\\\\\\\\\\\\\\\\\\

//Purchase

public void buy1 () { CmBillingAndroid.Instance.DoBilling(true, true, "001", string.Empty, "Window02", "OnBillingResult"); }
/// <summary>
/// buy1 above and buy2 through buy12 each send their own three-digit code and name OnBillingResult
/// as the result handler. purchase routes only numbers 1–10, so buy11 and buy12 are reached only by
/// direct calls.
/// </summary>
public void buy2 () { CmBillingAndroid.Instance.DoBilling(true, true, "002", string.Empty, "Window02", "OnBillingResult"); }
public void buy3 () { CmBillingAndroid.Instance.DoBilling(true, true, "003", string.Empty, "Window02", "OnBillingResult"); }
public void buy4 () { CmBillingAndroid.Instance.DoBilling(true, true, "004", string.Empty, "Window02", "OnBillingResult"); }
public void buy5 () { CmBillingAndroid.Instance.DoBilling(true, true, "005", string.Empty, "Window02", "OnBillingResult"); }
public void buy6 () { CmBillingAndroid.Instance.DoBilling(true, true, "006", string.Empty, "Window02", "OnBillingResult"); }
public void buy7 () { CmBillingAndroid.Instance.DoBilling(true, true, "007", string.Empty, "Window02", "OnBillingResult"); }
public void buy8 () { CmBillingAndroid.Instance.DoBilling(true, true, "008", string.Empty, "Window02", "OnBillingResult"); }
public void buy9 () { CmBillingAndroid.Instance.DoBilling(true, true, "009", string.Empty, "Window02", "OnBillingResult"); }
public void buy10 () { CmBillingAndroid.Instance.DoBilling(true, true, "010", string.Empty, "Window02", "OnBillingResult"); }
public void buy11 () { CmBillingAndroid.Instance.DoBilling(true, true, "011", string.Empty, "Window02", "OnBillingResult"); }
public void buy12 () { CmBillingAndroid.Instance.DoBilling(true, true, "012", string.Empty, "Window02", "OnBillingResult"); }





// purchase result handler!!!
public void OnBillingResult(string result){
// Codes are matched in bare and bracketed forms: "001" is also tried as String.Format("[{0}]",
// "001"), which gives "[001]".
string KEY_FORMAT = "[{0}]";
// res[0] holds the product code and res[1] the status, where "1" means success; every other status
// goes straight to the reset at the end.
string[] res = AndroidMM.StringSplit(result);
if("1" == res[1]){
transactionIsRunning=2;
Debug.Log("purchased product: " + res[0]);

// Same tagged lookup as the Google path; if nothing is found, the method returns before the flags
// and spinner are reset.
scoreGlobalUNL scoreGlobalUNL;
GameObject scoreObject = GameObject.FindGameObjectWithTag ("ScoreGlobalUNL") ;
if (scoreObject)
	scoreGlobalUNL = scoreObject.GetComponent<scoreGlobalUNL>();
	else
	return;


   if(res[0].Equals("001") || res[0].Equals(String.Format(KEY_FORMAT, "001") )) {

print("he comprado product01");
scoreGlobalUNL.totalCoins+=5000;
coinSound.Play();
scoreGlobalUNL.writeToDisk();

}

   if(res[0].Equals("002") || res[0].Equals(String.Format(KEY_FORMAT, "002") )) {

print("he comprado product02");
scoreGlobalUNL.totalCoins+=20000;
coinSound.Play();

scoreGlobalUNL.writeToDisk();



}

   if(res[0].Equals("003") || res[0].Equals(String.Format(KEY_FORMAT, "003") )) {

print("he comprado product03");
scoreGlobalUNL.totalCoins+=60000;
coinSound.Play();

scoreGlobalUNL.writeToDisk();



}

   if(res[0].Equals("004") || res[0].Equals(String.Format(KEY_FORMAT, "004") )) {


print("he comprado product04");
scoreGlobalUNL.totalCoins+=100000;
coinSound.Play();

scoreGlobalUNL.writeToDisk();


}






   // Tiers 5–8 set their pack flags directly here, with no check against a value already equal to
   // 2.
   if(res[0].Equals("005") || res[0].Equals(String.Format(KEY_FORMAT, "005") )) {

print("he comprado product05");

scoreGlobalUNL.doubleCoin=2;
scoreGlobalUNL.isInApp=1;
scoreGlobalUNL.bike05=1;
coinSound.Play();

scoreGlobalUNL.writeToDisk();




}

   if(res[0].Equals("006") || res[0].Equals(String.Format(KEY_FORMAT, "006") )) {

print("he comprado product06");

scoreGlobalUNL.packPremium=2;
scoreGlobalUNL.isInApp=1;
scoreGlobalUNL.character02=1;
scoreGlobalUNL.character03=1;
scoreGlobalUNL.character04=1;
scoreGlobalUNL.character05=1;
scoreGlobalUNL.bike02=1;
scoreGlobalUNL.bike03=1;
scoreGlobalUNL.bike04=1;
scoreGlobalUNL.bike05=1;
scoreGlobalUNL.bike06=1;
coinSound.Play();

scoreGlobalUNL.writeToDisk();

}

   if(res[0].Equals("007") || res[0].Equals(String.Format(KEY_FORMAT, "007") )) {

print("he comprado product07");


scoreGlobalUNL.packPower=2;
scoreGlobalUNL.isInApp=1;
scoreGlobalUNL.numBoost01PU+=10;
scoreGlobalUNL.numBoost02PU+=10;
scoreGlobalUNL.numextraLifePU+=10;
coinSound.Play();

scoreGlobalUNL.writeToDisk();



}





   if(res[0].Equals("008") || res[0].Equals(String.Format(KEY_FORMAT, "008") )) {

print("he comprado product08");

scoreGlobalUNL.packStarter=2;
scoreGlobalUNL.isInApp=1;
scoreGlobalUNL.character04=1;
scoreGlobalUNL.character05=1;
scoreGlobalUNL.custom02=1;
scoreGlobalUNL.totalCoins+=2000;
scoreGlobalUNL.numBoost01PU+=2;
scoreGlobalUNL.numBoost02PU+=2;
scoreGlobalUNL.numextraLifePU+=2;
scoreGlobalUNL.bike06=1;
coinSound.Play();

scoreGlobalUNL.writeToDisk();

}



// After any successful result, stores AndroidMM.fHP in PlayerPrefs under the key "fHP".
PlayerPrefs.SetFloat("fHP", AndroidMM.fHP);
}
// Reached for failed results as well as successful ones, and returns the store to idle.
transactionIsRunning=0;
loading.SetActiveRecursively(false);
waiting=false;
}
}
