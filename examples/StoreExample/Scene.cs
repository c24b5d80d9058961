/*
 * Builds the store scene in memory the way a loaded scene would hold it: a tagged camera, two
 * pixel-perfect sprites (one under a parent scaled by 2), the tagged score object, the store
 * window with its eight tier labels, buy buttons, loading object and coin sound, and the shop
 * object. Every object is made inactive, so the fields can be wired before any script wakes.
 * Activate then switches the roots on, which runs Awake and OnEnable, and Press stands in for a
 * player's tap on a store or shop button.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The host's part: the scene as a loaded scene holds it, built inactive with its fields set.
/// </summary>
public class Scene
{
    /// <summary>
    /// Only parentless objects are kept here; children are switched on through their root's
    /// hierarchy.
    /// </summary>
    public readonly List<GameObject> roots = new List<GameObject>();
    public readonly Camera camera;
    public readonly PixelPerfectResizerCustom sprite, childSprite;
    public readonly scoreGlobalUNL score;
    public readonly StoreManager store;
    public readonly ShopBuy shop;
    public readonly TextMesh[] tiers = new TextMesh[8];
    public readonly Renderer[] buttons = new Renderer[8];

    public Scene()
    {
        var cameraObject = Make("Main Camera", null);
        cameraObject.tag = "MainCamera";
        camera = cameraObject.AddComponent<Camera>();
        // 800 by 480 pixels gives the camera an aspect of 5/3.
        camera.pixelWidth = 800;
        camera.pixelHeight = 480;
        sprite = Make("Sprite", null).AddComponent<PixelPerfectResizerCustom>();
        var parent = Make("Parent", null);
        // Because of this parent, the tests expect ChildSprite's scale to be half of Sprite's.
        parent.transform.localScale = new Vector3(2, 2, 1);
        childSprite = Make("ChildSprite", parent).AddComponent<PixelPerfectResizerCustom>();

        var scoreObject = Make("ScoreGlobal", null);
        scoreObject.tag = "ScoreGlobalUNL";
        score = scoreObject.AddComponent<scoreGlobalUNL>();

        var window = Make("Window02", null);
        store = window.AddComponent<StoreManager>();
        store.loading = Make("loading", window);
        for (int i = 1; i <= 8; i++)
        {
            tiers[i - 1] = Make("Tier" + i, window).AddComponent<TextMesh>();
            buttons[i - 1] = Make("buyB" + i, window).AddComponent<Renderer>();
            // The Tier1 to Tier8 and buyB1 to buyB8 fields are found by name; a missing field
            // makes GetField return null and SetValue throw.
            typeof(StoreManager).GetField("Tier" + i).SetValue(store, tiers[i - 1]);
            typeof(StoreManager).GetField("buyB" + i).SetValue(store, buttons[i - 1]);
        }
        store.coinSound = Make("coinSound", window).AddComponent<AudioSource>();

        shop = Make("00Store", null).AddComponent<ShopBuy>();
    }

    GameObject Make(string name, GameObject parent)
    {
        var go = new GameObject(name);
        // The object goes inactive before any component is added, so AddComponent runs no Awake or
        // OnEnable until Activate.
        go.SetActiveRecursively(false);
        if (parent) go.transform.parent = parent.transform;
        else roots.Add(go);
        return go;
    }

    /// <summary>Activates the scene: Awake and OnEnable run.</summary>
    public void Activate()
    {
        // Roots switch on in creation order: camera, sprites, score object, window, then shop.
        foreach (var go in roots) go.SetActiveRecursively(true);
    }

    /// <summary>A store button: "store N" starts purchase(N), "shop N" calls ShopBuy's buyN.</summary>
    public void Press(string button, int n)
    {
        // StartCoroutine runs the first step of purchase(n) at once; the rest runs during later
        // frames.
        if (button == "store") store.StartCoroutine(store.purchase(n));
        else if (button == "shop") shop.gameObject.SendMessage("buy" + n);
        else Debug.Log("unknown button: " + button);
    }
}
