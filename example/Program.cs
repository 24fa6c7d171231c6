// Does the engine's part: loads the scene, plays frames, and turns typed commands into button clicks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

var buttons = Scene.Load();
// One frame runs before anything is printed, so every script has had Awake and Start; the window
// line shows whatever the scripts set through Screen.SetResolution by then.
Engine.Frame();
Console.WriteLine($"window: {Screen.width}x{Screen.height} {(Screen.fullScreen ? "fullscreen" : "windowed")}");
Show();
// A null from ReadLine at end of input also ends the loop, so piped input still reaches
// Engine.Quit, which sends OnApplicationQuit and writes PlayerPrefs.txt.
for (string line; (line = Console.ReadLine()?.Trim()) != null && line != "quit";)
{
    // The words matter only for "wait N". For example, "wait 1.5" plays 90 frames of 1/60 s. Other
    // commands are looked up by the whole trimmed line, so "click x" gets the help text.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (buttons.TryGetValue(line, out var press)) press();
    else if (words.Length == 2 && words[0] == "wait" && double.TryParse(words[1], out var seconds)) Engine.Play(seconds);
    else
    {
        Console.WriteLine("commands: click, critdmg, critchance, dmg, wait SECONDS, quit");
        // Unknown input skips the frame and the redisplay, so game time does not move.
        continue;
    }
    // After a press, one more frame lets the scripts' Update refresh their texts before Show
    // prints them. After a wait, it adds 1/60 s.
    Engine.Frame();
    Show();
}
Engine.Quit();

static void Show()
{
    // Texts come in tree order, each root and then its children depth first, including the Number
    // of any damage popup still alive.
    foreach (var text in Engine.All().SelectMany(g => g.components.OfType<Text>())) Console.WriteLine($"{text.name}: {text.text}");
    var hpbar = Scene.target.hpbar;
    // The sprite name prints as empty while none is assigned. The tests expect the bar's x scale
    // to be hp over 100, for example 0.19 at 19 hp.
    Console.WriteLine($"target: {Scene.target.GetComponent<Image>().sprite?.name}, hp bar: {hpbar.transform.localScale.x} {hpbar.color}");
}

// The scene as the editor would hold it, built in code since engine scenes are not written, and its
// buttons by command name.
public static class Scene
{
    /// <summary>
    /// Each Load replaces this; Show and the tests read the target through it.
    /// </summary>
    public static ClickScript target;

    public static Dictionary<string, Action> Load()
    {
        // Damage and SoundMaster are not passed to Engine.Load, so they are never in the scene and
        // run no scripts. They are only templates that Resources.Load hands out and
        // Object.Instantiate copies.
        var damage = Make("Damage");
        damage.AddComponent<Animator>();
        Make("Number", damage.transform).AddComponent<Text>();
        Resources.prefabs["Damage"] = damage;
        Resources.prefabs["SoundMaster"] = Make("SoundMaster");

        var res = Make("ForceRes");
        res.AddComponent<ForceRes>();
        var values = Make("PlayerValues");
        values.AddComponent<PlayerValues>();
        Make("Money", values.transform).AddComponent<Text>();
        // The tag lets scripts reach this object with FindGameObjectWithTag; the tests expect
        // damage popups to end up two levels under it.
        var dealt = new GameObject("DamageDealt") { tag = "DamageDealt" };

        var targetObject = Make("Target");
        targetObject.AddComponent<Image>();
        targetObject.AddComponent<Animator>();
        target = targetObject.AddComponent<ClickScript>();
        target.hpbar = Make("HpBar", targetObject.transform).AddComponent<Image>();
        target.hptext = Make("HpText", targetObject.transform).AddComponent<Text>();

        var store = Make("Store").AddComponent<StoreScript>();
        // Index order is critical damage, critical chance, damage, the same as storeinfotext,
        // costtext and the buy commands below.
        store.cost = new float[] { 10, 10, 10 };
        store.storeinfotext = new[] { "Critical Damage", "Critical Chance", "Damage" }
            .Select(label => Make(label, store.transform).AddComponent<Text>()).ToArray();
        // Each cost text sits two levels under its info text, for example Damage, then Damage
        // Button, then Damage Cost. The tests look texts up by these names.
        store.costtext = store.storeinfotext
            .Select(info => Make(info.name + " Cost", Make(info.name + " Button", info.transform).transform).AddComponent<Text>()).ToArray();

        // Only these five are roots; their children come along through their transforms. Load
        // resets time and pending Destroys, reads the prefs and sends Awake, so every field must
        // be wired before it.
        Engine.Load(res, values, dealt, targetObject, store.gameObject);
        return new Dictionary<string, Action>
        {
            ["click"] = target.Click,
            ["critdmg"] = () => store.BuyCritDamage(store.costtext[0]),
            ["critchance"] = () => store.BuyCritChance(store.costtext[1]),
            ["dmg"] = () => store.BuyDmg(store.costtext[2]),
        };
    }

    /// <summary>
    /// A new object is outside the scene until it or an ancestor is loaded as a root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null)
    {
        var g = new GameObject(name);
        if (parent != null) g.transform.SetParent(parent);
        return g;
    }
}
