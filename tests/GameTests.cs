/*
 * Xunit tests that drive the example scene through the stub engine and the command table, checking
 * damage and its popups, the health display, kill payout, the store and saving. Engine,
 * PlayerPrefs.txt and the ClickScript statics outlive each test instance, so the constructor
 * clears them before Scene.Load. Most tests play one frame first so that Start has run on every
 * script before anything is pressed. The Text and Sprite helpers read the live tree by name after
 * each step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test loads the example's scene with nothing saved, plays frames and presses its buttons.
public class GameTests
{
    readonly Dictionary<string, Action> buttons;
    readonly ClickScript target;

    public GameTests()
    {
        File.Delete("PlayerPrefs.txt");
        // With critchance 0, a click deals plain dmg, as the 98 after one click of 2 expects.
        ClickScript.dmg = 1;
        ClickScript.critchance = 0;
        buttons = Scene.Load();
        target = Scene.target;
    }

    /// <summary>
    /// First throws if no object has the name and takes the first in tree order if several do.
    /// </summary>
    static string Text(string name) => Engine.All().First(g => g.name == name).GetComponent<Text>().text;
    string Sprite => target.GetComponent<Image>().sprite.name;

    [Fact]
    public void TheWindowIsFixed()
    {
        Engine.Frame();
        Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
    }

    [Fact]
    public void AClickDealsDamageAndShowsItForAWhile()
    {
        Engine.Frame();
        ClickScript.dmg = 2;
        buttons["click"]();
        Assert.Equal(98, target.hp);
        Assert.Equal("2", Text("Number"));
        var dealt = GameObject.FindGameObjectWithTag("DamageDealt").transform;
        Assert.Equal(dealt, Engine.All().First(g => g.name == "Number").transform.parent.parent);
        // The popup appeared at 1/60 s, so it lives between about 0.4 and 0.45 s of game time.
        Engine.Play(0.4);
        Assert.Equal("2", Text("Number"));
        Engine.Play(0.05);
        Assert.DoesNotContain(Engine.All(), g => g.name == "Number");

        ClickScript.critchance = 1;
        ClickScript.critdmg = 1.5f;
        buttons["click"]();
        // A certain crit deals 2 × 1.5 = 3, so 98 − 3 = 95.
        Assert.Equal(95, target.hp);

        // At 0 hp a click changes nothing: no negative hp and no new popup beside the one left
        // over.
        target.hp = 0;
        buttons["click"]();
        Assert.Equal(0, target.hp);
        Assert.Single(Engine.All(), g => g.name == "Number");
    }

    [Fact]
    public void TheTargetShowsItsHealth()
    {
        // Stage boundaries are at 80, 50, 30 and 20 hp; each step needs a frame for Update to swap
        // the sprite.
        foreach (var (hp, stage) in new[] { (80f, 1), (79, 2), (50, 2), (49, 3), (30, 3), (29, 4), (20, 4), (19, 5) })
        {
            target.hp = hp;
            Engine.Frame();
            Assert.EndsWith("Stage" + stage, Sprite);
        }
        Assert.Equal("19/100", Text("HpText"));
        Assert.Equal(0.19f, target.hpbar.transform.localScale.x);
    }

    [Fact]
    public void AKillPaysOnceAndRespawnsTheTarget()
    {
        Engine.Frame();
        ClickScript.dmg = 100;
        buttons["click"]();
        // Nothing is paid by 1.9 s, and 100 is paid by 4.9 s, when the target is back at full hp.
        Engine.Play(1.9);
        Assert.Equal(0, PlayerValues.Money);
        Engine.Play(3);
        Assert.Equal(100, PlayerValues.Money);
        Assert.Equal(100, target.hp);
        Assert.EndsWith("Stage1", Sprite);
    }

    [Fact]
    public void TheMoneyIsShown()
    {
        Engine.Frame();
        PlayerValues.Money = 42;
        Engine.Frame();
        Assert.Equal("42", Text("Money"));
    }

    [Fact]
    public void TheStoreShowsTheUpgradesAtStart()
    {
        // Load already read an empty store, and these values go into it before the first frame's
        // Start shows them. Crit damage 1.5 displays as 50%, the part above 1×.
        PlayerPrefs.SetFloat("Dmg", 3);
        PlayerPrefs.SetFloat("CritChance", 0.5f);
        PlayerPrefs.SetFloat("CritDmg", 1.5f);
        Engine.Frame();
        Assert.Equal("Critical Damage = 50%", Text("Critical Damage"));
        Assert.Equal("Critical Chance = 50%", Text("Critical Chance"));
        Assert.Equal("Damage = 3", Text("Damage"));
        Assert.Equal("10", Text("Damage Cost"));
    }

    [Fact]
    public void BuysTakeTheCostAndDoubleIt()
    {
        Engine.Frame();
        PlayerValues.Money = 69;
        // The last buy costs 20 of the 19 left, and changes nothing.
        foreach (var button in new[] { "critdmg", "critchance", "dmg", "critdmg", "critchance" }) buttons[button]();
        // 69 − 10 − 10 − 10 − 20 = 19: each buy doubles its cost, so critical damage goes from 10
        // to 20 to 40.
        Assert.Equal(19, PlayerValues.Money);
        Assert.Equal((2f, 0.1f, 2f), (ClickScript.critdmg, ClickScript.critchance, ClickScript.dmg));
        Assert.Equal("Critical Damage = 100%", Text("Critical Damage"));
        Assert.Equal("Critical Chance = 10%", Text("Critical Chance"));
        Assert.Equal("Damage = 2", Text("Damage"));
        Assert.Equal(new[] { "40", "20", "20" }, new[] { "Critical Damage Cost", "Critical Chance Cost", "Damage Cost" }.Select(Text));

        // From 0.95, one buy stops at 1 rather than 1.05. At 1 a further buy takes no money and
        // leaves the cost at 40.
        ClickScript.critchance = 0.95f;
        PlayerValues.Money = 20;
        buttons["critchance"]();
        Assert.Equal("Critical Chance = 100%", Text("Critical Chance"));
        Assert.Equal(1, ClickScript.critchance);
        PlayerValues.Money = 40;
        buttons["critchance"]();
        Assert.Equal((40, "40"), (PlayerValues.Money, Text("Critical Chance Cost")));
    }

    [Fact]
    public void QuitSavesWhatTheNextStartShows()
    {
        Engine.Frame();
        PlayerValues.Money = 30;
        buttons["dmg"]();
        Engine.Quit();
        (PlayerValues.Money, ClickScript.dmg) = (0, 1);
        Scene.Load();
        Engine.Frame();
        Assert.Equal(("20", "Damage = 2", "20"), (Text("Money"), Text("Damage"), Text("Damage Cost")));
    }
}
