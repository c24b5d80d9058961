// Stand-in for the CM billing SDK, which can't be had here: no store is reached, and every
// billing is answered unpaid to the named GameObject's method as "<code>|<status>" ("1" is paid).
using UnityEngine;

public class CmBillingAndroid
{
	public static readonly CmBillingAndroid Instance = new CmBillingAndroid();

	/// <summary>Only a test sets this, to have billings answered paid.</summary>
	public bool paid;

	public void DoBilling(bool option1, bool option2, string code, string extra, string gameObjectName, string methodName)
	{
		var answer = code + "|" + (paid ? "1" : "2");
		Debug.Log("CmBilling stand-in: billing " + code + " answered " + answer + " to " + gameObjectName + "." + methodName);
		var target = GameObject.Find(gameObjectName);
		if (target) target.SendMessage(methodName, answer);
	}
}
