using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The scene is built as the example builds it; the engine and billing stand-ins answer.
public class StoreTests : IDisposable
{
    /// <summary>
    /// Rewards[n - 1] lists the fields that pack n should set; any field not listed must stay 0.
    /// For example, n = 1 expects totalCoins 5000 and every other field 0.
    /// </summary>
    static readonly string[] Rewards = {
        "totalCoins=5000", "totalCoins=20000", "totalCoins=60000", "totalCoins=100000",
        "doubleCoin=2 isInApp=1 bike05=1",
        "packPremium=2 isInApp=1 character02=1 character03=1 character04=1 character05=1 bike02=1 bike03=1 bike04=1 bike05=1 bike06=1",
        "packPower=2 isInApp=1 numBoost01PU=10 numBoost02PU=10 numextraLifePU=10",
        "packStarter=2 isInApp=1 character04=1 character05=1 custom02=1 totalCoins=2000 numBoost01PU=2 numBoost02PU=2 numextraLifePU=2 bike06=1" };

    public static IEnumerable<object[]> Eight => Enumerable.Range(1, 8).Select(n => new object[] { n });
    public static IEnumerable<object[]> Twelve => Enumerable.Range(1, 12).Select(n => new object[] { n });
    /// <summary>
    /// Gives 16 cases, each pack number once with false and once with true.
    /// </summary>
    public static IEnumerable<object[]> EightInBothForms => Enumerable.Range(1, 8).SelectMany(n => new[] { new object[] { n, false }, new object[] { n, true } });

    readonly Scene scene;
    readonly StringWriter output = new StringWriter();
    readonly List<string> consumed = new List<string>();

    public StoreTests()
    {
        Host.Reset();
        CmBillingAndroid.Instance.paid = false;
        AndroidMM.fHP = 7.5f;
        scene = new Scene();
        // Output is redirected before activation, so the log lines of the opening inventory query
        // are captured.
        Console.SetOut(output);
        scene.Activate();
    }

    /// <summary>
    /// The event is static, so a handler left attached would outlive this instance and keep
    /// collecting later tests' consumptions.
    /// </summary>
    public void Dispose() { GoogleIABManager.consumePurchaseFailedEvent -= consumed.Add; }

    /// <summary>
    /// Packs(4) gives pack01 to pack04.
    /// </summary>
    static IEnumerable<string> Packs(int last) { return Enumerable.Range(1, last).Select(n => "com.melvifen.pack0" + n); }

    void RecordConsumed()
    {
        // Subscribing only after 0.6 seconds of frames means only consumptions started by the test
        // itself are recorded.
        Host.Frame(0.6f); // the opening's own answers are done
        GoogleIABManager.consumePurchaseFailedEvent += consumed.Add;
    }

    void AssertReward(int n)
    {
        // Turns "doubleCoin=2 isInApp=1" into a field-to-value map; a repeated field name would
        // make ToDictionary throw.
        var expected = Rewards[n - 1].Split(' ').Select(r => r.Split('=')).ToDictionary(r => r[0], r => int.Parse(r[1]));
        foreach (var field in typeof(scoreGlobalUNL).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
        {
            // A field that is not listed leaves value at 0, so every declared field is checked.
            expected.TryGetValue(field.Name, out var value);
            // Pairing each value with the field name makes a failing assert name the field; both
            // the live value and the saved one must match.
            Assert.Equal((field.Name, value), (field.Name, (int)field.GetValue(scene.score)));
            Assert.Equal((field.Name, value), (field.Name, PlayerPrefs.GetInt(field.Name)));
        }
    }

    [Fact]
    public void SpritesArePixelPerfectAndRescaleWithTheCamera()
    {
        Host.Frame(0.1f);
        Assert.Equal(new Vector3(0.02f, 0.02f, 1), scene.sprite.transform.localScale);
        Assert.Equal(new Vector3(0.01f, 0.01f, 1), scene.childSprite.transform.localScale);
        scene.camera.orthographicSize = 10;
        Host.Frame(0.1f);
        // A camera size of 10 instead of 5 about doubles both scales, and the child's stays half
        // of the root sprite's.
        Assert.Equal(new Vector3(0.041f, 0.041f, 1), scene.sprite.transform.localScale);
        Assert.Equal(new Vector3(0.0205f, 0.0205f, 1), scene.childSprite.transform.localScale);
    }

    [Fact]
    public void OpeningAsksForTheEightPacksAndHidesThoseNotOffered()
    {
        // Before any inventory answer, the labels keep the prices set at start.
        Assert.Equal(new[] { "1RMB", "2RMB", "4RMB", "6RMB", "2RMB", "4RMB", "2RMB", "1RMB" }, scene.tiers.Select(t => t.text));
        Assert.Contains("queryInventory(" + string.Join(", ", Packs(8)) + ")", output.ToString());
        Assert.All(scene.buttons, b => Assert.True(b.gameObject.activeSelf));
        Host.Frame(0.2f);
        Assert.All(scene.buttons, b => Assert.False(b.gameObject.activeSelf));

        scene.store.gameObject.SetActiveRecursively(false);
        // An inventory answer that arrives while the window is inactive is expected to leave
        // loading shown.
        scene.store.loading.SetActiveRecursively(true);
        GoogleIAB.queryInventory(Packs(8).ToArray());
        Assert.True(scene.store.loading.activeSelf);
    }

    [Fact]
    public void InventoryAnswerShowsPricesAndConsumesPacksOneToFourLater()
    {
        RecordConsumed();
        // Prices are taken from the last character of each id, so "com.melvifen.pack03" is priced
        // "$3".
        scene.store.queryInventorySucceededEvent(new List<GooglePurchase>(), Packs(8).Select(p => new GoogleSkuInfo { productId = p, price = "$" + p[^1] }).ToList());
        Assert.Equal(Enumerable.Range(1, 8).Select(n => "$" + n), scene.tiers.Select(t => t.text));
        Assert.All(scene.buttons, b => Assert.True(b.enabled && b.gameObject.activeSelf));
        Host.Frame(0.4f);
        Assert.Empty(consumed);
        Host.Frame(0.2f);
        Assert.Equal(Packs(4).Select(p => "not owned: " + p), consumed);
    }

    [Theory, MemberData(nameof(EightInBothForms))]
    public void PaidBillingGivesTheReward(int n, bool bracketed)
    {
        CmBillingAndroid.Instance.paid = true;
        // The bracketed form calls billing directly with code "[00n]", e.g. "[003]" for n = 3,
        // answered "[003]|1" to Window02's OnBillingResult; the plain form goes through
        // purchase(n).
        if (bracketed) CmBillingAndroid.Instance.DoBilling(true, true, "[00" + n + "]", string.Empty, "Window02", "OnBillingResult");
        else scene.Press("store", n);
        AssertReward(n);
        // The fHP set in the constructor must be saved with the reward.
        Assert.Equal(7.5f, PlayerPrefs.GetFloat("fHP"));
        Assert.Equal(0, scene.store.transactionIsRunning);
        Assert.False(scene.store.loading.activeSelf);
    }

    [Fact]
    public void UnpaidOrRefusedPurchaseGivesNothing()
    {
        scene.Press("store", 1);
        Assert.Equal(0, scene.store.transactionIsRunning);
        Assert.False(scene.store.loading.activeSelf);

        CmBillingAndroid.Instance.paid = true;
        // A transaction marked as running must make the next press leave the flag at 1 and give
        // and save nothing.
        scene.store.transactionIsRunning = 1;
        scene.Press("store", 1);
        Assert.Equal(1, scene.store.transactionIsRunning);
        Assert.False(PlayerPrefs.HasKey("totalCoins") || PlayerPrefs.HasKey("fHP"));
    }

    [Theory, MemberData(nameof(Eight))]
    public void GooglePurchaseGivesTheRewardOnce(int n)
    {
        RecordConsumed();
        var purchase = new GooglePurchase { productId = "com.melvifen.pack0" + n };
        scene.store.purchaseSucceededEvent(purchase);
        AssertReward(n);
        // Only packs 1 to 4 are consumed; for packs 5 to 8, a repeated success must not change the
        // reward.
        Assert.Equal(n <= 4 ? new[] { "not owned: com.melvifen.pack0" + n } : new string[0], consumed);
        if (n > 4)
        {
            scene.store.purchaseSucceededEvent(purchase);
            AssertReward(n);
        }
    }

    [Fact]
    public void WithoutTheScoreObjectNothingIsGiven()
    {
        // FindGameObjectWithTag matches only active objects, so the score object can no longer be
        // found.
        scene.score.gameObject.SetActiveRecursively(false);
        CmBillingAndroid.Instance.paid = true;
        scene.Press("store", 8);
        scene.store.purchaseSucceededEvent(new GooglePurchase { productId = "com.melvifen.pack08" });
        Assert.Equal(0, scene.score.packStarter);
        Assert.False(PlayerPrefs.HasKey("packStarter") || PlayerPrefs.HasKey("fHP"));
    }

    [Fact]
    public void FailedAndConsumeAnswersHideTheLoading()
    {
        foreach (var answer in new Action<StoreManager>[] {
            s => s.queryInventoryFailedEvent("error"),
            s => s.purchaseFailedEvent("error"),
            s => s.consumePurchaseSucceededEvent(new GooglePurchase { productId = "com.melvifen.pack01" }),
            s => s.consumePurchaseFailedEvent("error") })
        {
            scene.store.loading.SetActiveRecursively(true);
            scene.store.waiting = true;
            answer(scene.store);
            // Each of the four answers must hide loading and clear waiting.
            Assert.False(scene.store.loading.activeSelf || scene.store.waiting);
        }
    }

    [Theory, MemberData(nameof(Twelve))]
    public void ShopBuyBillsThroughTheShopObject(int n)
    {
        // With the window inactive, Find cannot reach Window02, so a saved fHP shows that the shop
        // object received the billing answer itself.
        scene.store.gameObject.SetActiveRecursively(false);
        scene.Press("shop", n);
        Assert.False(PlayerPrefs.HasKey("fHP"));
        CmBillingAndroid.Instance.paid = true;
        scene.Press("shop", n);
        Assert.Equal(7.5f, PlayerPrefs.GetFloat("fHP"));
    }
}
