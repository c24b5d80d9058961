// Stand-in for the Google IAB plug-in, which can't be had here: no store is reached, nothing is
// offered or owned, so an inventory query finds nothing and every consumption fails.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GooglePurchase { public string productId; }

public class GoogleSkuInfo { public string productId; public string price; }

public static class GoogleIABManager
{
	public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
	public static event Action<string> queryInventoryFailedEvent;
	public static event Action<GooglePurchase> purchaseSucceededEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<GooglePurchase> consumePurchaseSucceededEvent;
	public static event Action<string> consumePurchaseFailedEvent;

	internal static void answerInventory() { queryInventorySucceededEvent?.Invoke(new List<GooglePurchase>(), new List<GoogleSkuInfo>()); }
	internal static void failConsume(string productId) { consumePurchaseFailedEvent?.Invoke("not owned: " + productId); }
}

public static class GoogleIAB
{
	public static void queryInventory(string[] skus)
	{
		Debug.Log("GoogleIAB stand-in: queryInventory(" + string.Join(", ", skus) + "): no purchases, no products");
		GoogleIABManager.answerInventory();
	}

	public static void consumeProducts(string[] skus) { foreach (var sku in skus) consumeProduct(sku); }

	public static void consumeProduct(string sku) { GoogleIABManager.failConsume(sku); }
}
