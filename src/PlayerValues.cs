/*
 * Holds the player's money, loads saved money and upgrade stats into ClickScript at start, shows
 * money each frame and saves everything on quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerValues : MonoBehaviour
{
    public static float Money;

    private void Start()
    {
        Money = PlayerPrefs.GetFloat("Money");

        // A saved Dmg above zero marks an earlier save; on a first run crit damage is set to 1, so
        // crits start as normal hits.
        if(PlayerPrefs.GetFloat("Dmg") > 0)
        {
            ClickScript.dmg = PlayerPrefs.GetFloat("Dmg");
            ClickScript.critchance = PlayerPrefs.GetFloat("CritChance");
            ClickScript.critdmg = PlayerPrefs.GetFloat("CritDmg");
        }
        else if (PlayerPrefs.GetFloat("CritDmg") == 0)
        {
            ClickScript.critdmg = 1;
            PlayerPrefs.SetFloat("CritDmg", 1);
        }
    }

    private void Update()
    {
        transform.Find("Money").GetComponent<Text>().text = Money.ToString();
    }

    private void OnApplicationQuit()
    {
        PlayerPrefs.SetFloat("Money", Money);
        PlayerPrefs.SetFloat("Dmg", ClickScript.dmg);
        PlayerPrefs.SetFloat("CritChance", ClickScript.critchance);
        PlayerPrefs.SetFloat("CritDmg", ClickScript.critdmg);
    }
}
