/*
 * Starts in-app purchases and handles their outcome. Each of the twelve public methods, buy1 to
 * buy12, passes a three-digit item code from "001" to "012" to
 * CmBillingAndroid.Instance.DoBilling, along with the strings "00Store" and "OnBillingResult".
 * OnBillingResult receives the reply as a pipe-separated string. When the second field is "1", it
 * compares the first field with bracketed item codes and then stores AndroidMM.fHP in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;


public class ShopBuy : MonoBehaviour
{
    #region Start, Update
    /** Start */
    void Start()    { }

    /** Update */
    void Update() { }
    #endregion
    /// <summary>
    /// The buy methods differ only in the item code; the other five arguments are the same in all
    /// twelve.
    /// </summary>
    public void buy1()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "001", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy2()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "002", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy3()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "003", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy4()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "004", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy5()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "005", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy6()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "006", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy7()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "007", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy8()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "008", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy9()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "009", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy10()
    {
          // Codes stay zero-padded to three digits, so the tenth item sends "010", not "10".
          CmBillingAndroid.Instance.DoBilling(true, true, "010", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy11()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "011", string.Empty, "00Store", "OnBillingResult");
    }
    public void buy12()
    {
          CmBillingAndroid.Instance.DoBilling(true, true, "012", string.Empty, "00Store", "OnBillingResult");
    }

     /// <summary>
     /// No code here calls this method directly; the name string passed to DoBilling matches it. It
     /// reads two fields, so a result without a '|' makes msg[1] throw IndexOutOfRangeException.
     /// </summary>
     private void OnBillingResult(string result)
         {
            // Wraps an item code in brackets, so "001" becomes "[001]" for comparison with the
            // first field.
            string KEY_FORMAT = "[{0}]";
            
             const char GubunPipe = '|';

             string[] msg = result.Split(GubunPipe);

             // Only a status field of exactly "1" enters this branch; any other value leaves
             // PlayerPrefs untouched.
             if("1" == msg[1])
             {  //상점1
                    // For a result such as "[001]|1", msg[0] is "[001]" and msg[1] is "1", so this
                    // check matches; a bare "001" in msg[0] does not.
                    if(!msg[0].Equals("001") && msg[0].Equals(string.Format(KEY_FORMAT, "001")))
                    {  
                    } 

                        if(!msg[0].Equals("002") && msg[0].Equals(string.Format(KEY_FORMAT, "002")))
                    {  
                    } 
                       
                    if(!msg[0].Equals("003") && msg[0].Equals(string.Format(KEY_FORMAT, "003")))
                    {  
                    } 

                    if(!msg[0].Equals("004") && msg[0].Equals(string.Format(KEY_FORMAT, "004")))
                    {  
                    } 
                    if(!msg[0].Equals("005") && msg[0].Equals(string.Format(KEY_FORMAT, "005")))
                    {  
                    } 

                     if(!msg[0].Equals("006") && msg[0].Equals(string.Format(KEY_FORMAT, "006")))
                    {  
                    } 

                     if(!msg[0].Equals("007") && msg[0].Equals(string.Format(KEY_FORMAT, "007")))
                    {  
                    } 

                     if(!msg[0].Equals("008") && msg[0].Equals(string.Format(KEY_FORMAT, "008")))
                    {  
                    } 

                     if(!msg[0].Equals("009") && msg[0].Equals(string.Format(KEY_FORMAT, "009")))
                    {  
                    } 

                     if(!msg[0].Equals("010") && msg[0].Equals(string.Format(KEY_FORMAT, "010")))
                    {  
                    } 

                    if(!msg[0].Equals("011") && msg[0].Equals(string.Format(KEY_FORMAT, "011")))
                    {  
                    } 

                    if(!msg[0].Equals("012") && msg[0].Equals(string.Format(KEY_FORMAT, "012")))
                    {  
                    } 

                 // Runs for every result whose status is "1", whichever item code matched, and
                 // writes the current AndroidMM.fHP under the key "fHP".
                 PlayerPrefs.SetFloat("fHP", AndroidMM.fHP);

             }
         }

}
