/*
 * Keeps the player's coin total, doubling flag, pack flags, unlocked characters, bikes and custom
 * item, and power-up counts as public ints. writeToDisk copies every field to PlayerPrefs under a
 * key equal to the field's name and then saves. The example and the tests read the fields back by
 * name through reflection, so a field and its key must keep the same name.
 */
using UnityEngine;

public class scoreGlobalUNL : MonoBehaviour
{
public int totalCoins;
public int doubleCoin;
/// <summary>
/// In the tests, every pack reward sets this to 1, and each pack's own field to 2.
/// </summary>
public int isInApp;
public int packPremium;
public int packPower;
public int packStarter;
public int character02;
public int character03;
public int character04;
public int character05;
public int bike02;
public int bike03;
public int bike04;
public int bike05;
public int bike06;
public int custom02;
public int numBoost01PU;
public int numBoost02PU;
public int numextraLifePU;

/// <summary>
/// Every field is written on each call, so a field never changed still gets its key, set to 0.
/// </summary>
public void writeToDisk()
{
PlayerPrefs.SetInt("totalCoins", totalCoins);
PlayerPrefs.SetInt("doubleCoin", doubleCoin);
PlayerPrefs.SetInt("isInApp", isInApp);
PlayerPrefs.SetInt("packPremium", packPremium);
PlayerPrefs.SetInt("packPower", packPower);
PlayerPrefs.SetInt("packStarter", packStarter);
PlayerPrefs.SetInt("character02", character02);
PlayerPrefs.SetInt("character03", character03);
PlayerPrefs.SetInt("character04", character04);
PlayerPrefs.SetInt("character05", character05);
PlayerPrefs.SetInt("bike02", bike02);
PlayerPrefs.SetInt("bike03", bike03);
PlayerPrefs.SetInt("bike04", bike04);
PlayerPrefs.SetInt("bike05", bike05);
PlayerPrefs.SetInt("bike06", bike06);
PlayerPrefs.SetInt("custom02", custom02);
PlayerPrefs.SetInt("numBoost01PU", numBoost01PU);
PlayerPrefs.SetInt("numBoost02PU", numBoost02PU);
PlayerPrefs.SetInt("numextraLifePU", numextraLifePU);
PlayerPrefs.Save();
}
}
