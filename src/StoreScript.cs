/*
 * Sells three upgrades (crit damage, crit chance and damage), each at a price that doubles after
 * every purchase. Prices live in the cost array, which is saved to prefs on quit and reloaded in
 * Awake; Start fills the labels from the current ClickScript values. Index 0, 1 and 2 of cost,
 * costtext and storeinfotext must stay in that upgrade order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StoreScript : MonoBehaviour
{
    int dmgcount;
    int critchancecount;
    int critdmgcount;

    public Text[] storeinfotext;
    public Text[] costtext;

    public float[] cost;

    List<float> values = new List<float>();

    private void Awake()
    {
        // UpgradeCost holds the saved array length and acts as a flag that per-index prices were
        // stored.
        if(PlayerPrefs.GetFloat("UpgradeCost") > 0)
        {
            for (int i = 0; i < cost.Length; i++)
            {
                cost[i] = PlayerPrefs.GetFloat("UpgradeCost" + i);
            }
        }
    }
    private void Start()
    {
        // This order matches the upgrade indexes: crit damage, crit chance, damage.
        values.Add(ClickScript.critdmg);
        values.Add(ClickScript.critchance);
        values.Add(ClickScript.dmg);

        for (int i = 0; i < storeinfotext.Length; i++)
        {
            storeinfotext[i].text = storeinfotext[i].name + " = " + values[i];

            if (i == 1)
            {
                storeinfotext[i].text = storeinfotext[i].name + " = " + values[i] * 100 + "%";
            }
            else if(i == 0)
            {
                // Crit damage is shown as the bonus over a normal hit, so a multiplier of 1.5
                // reads 50%.
                storeinfotext[i].text = storeinfotext[i].name + " = " + ((values[i] * 100) - 100) + "%";
            }

            // Falls back to the inspector price when no saved price above 1 exists.
            if (PlayerPrefs.GetFloat("UpgradeCost" + i) > 1)
            {
                costtext[i].text = PlayerPrefs.GetFloat("UpgradeCost" + i).ToString();
            }

            else costtext[i].text = cost[i].ToString();
        }       
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetFloat("UpgradeCost", cost.Length);

        for (int i = 0; i < cost.Length; i++)
        {
            PlayerPrefs.SetFloat("UpgradeCost" + i, cost[i]);
        }
    }

    public void BuyCritDamage(Text text)
    {
        if (PlayerValues.Money - cost[0] >= 0)
        {
            PlayerValues.Money -= cost[0];
            ClickScript.critdmg += .5f;
            // Doubling makes each purchase cost twice the last, for example 10, then 20, then 40.
            cost[0] *= 2;

            text.text = cost[0].ToString();

           // The stat label is the grandparent of the clicked button's cost text, so it is reached
           // through two parent steps.
           text.transform.parent.parent.GetComponent<Text>().text = "Critical Damage = " + (ClickScript.critdmg * 100 - 100).ToString() + "%";
        }
    }

    public void BuyCritChance(Text text)
    {
        if (PlayerValues.Money - cost[1] >= 0 && ClickScript.critchance < 1)
        {
            PlayerValues.Money -= cost[1];
            ClickScript.critchance += .10f;
            cost[1] *= 2;

            text.text = cost[1].ToString();

            // Clamping keeps the chance from going past 1 after repeated +10% buys, so it stops at
            // 100%, and a buy at 100% is refused above.
            ClickScript.critchance = Mathf.Clamp01(ClickScript.critchance);

            text.transform.parent.parent.GetComponent<Text>().text = "Critical Chance = " + (ClickScript.critchance * 100).ToString() + "%";
        }
    }

    public void BuyDmg(Text text)
    {
        if (PlayerValues.Money - cost[2] >= 0)
        {
            PlayerValues.Money -= cost[2];
            ClickScript.dmg += 1;
            cost[2] *= 2;

            text.text = cost[2].ToString();

            text.transform.parent.parent.GetComponent<Text>().text = "Damage = " + ClickScript.dmg;
        }
    }
}
