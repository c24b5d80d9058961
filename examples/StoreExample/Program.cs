// Plays the engine's part for the game's scripts: builds the scene, runs frames, presses the
// buttons named on the command line (e.g. "store 3 shop 1") and prints what a player would see.
using System;
using System.Reflection;
using UnityEngine;

var scene = new Scene();
scene.Activate();
Frames(10);
PrintScales();
scene.camera.orthographicSize *= 2;
Frames(1);
PrintScales();

for (int i = 0; i + 1 < args.Length; i += 2)
{
    Console.WriteLine($"> press {args[i]} {args[i + 1]}");
    scene.Press(args[i], int.Parse(args[i + 1]));
    Frames(10);
}

Console.WriteLine($"loading {(scene.store.loading.activeSelf ? "shown" : "hidden")}");
for (int i = 1; i <= 8; i++)
    Console.WriteLine($"Tier{i}: {scene.tiers[i - 1].text}, buy button {(scene.buttons[i - 1].gameObject.activeSelf ? "shown" : "hidden")}");
foreach (var field in typeof(scoreGlobalUNL).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
    Console.WriteLine($"{field.Name} = {field.GetValue(scene.score)}, saved: {(PlayerPrefs.HasKey(field.Name) ? PlayerPrefs.GetInt(field.Name) : "-")}");
Console.WriteLine($"fHP saved: {(PlayerPrefs.HasKey("fHP") ? PlayerPrefs.GetFloat("fHP") : "-")}");

void PrintScales()
{
    Console.WriteLine($"camera size {scene.camera.orthographicSize}: sprite scale {scene.sprite.transform.localScale}, child sprite scale {scene.childSprite.transform.localScale}");
}

static void Frames(int count)
{
    for (int i = 0; i < count; i++) Host.Frame(0.1f);
}
