/*
 * Runs a click target with 100 health, where each Click subtracts damage using the static dmg,
 * critchance and critdmg that the store and save code also change. Every frame, Update redraws the
 * health bar and its color and picks one of five stage sprites from the current hp. Once hp falls
 * below 1, Respawn waits, reloads a random sprite set, pays 100 money and refills hp.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClickScript : MonoBehaviour
{
    private float startinghp;
    public float hp;

    public List<Sprite> SpriteStages = new List<Sprite>();

    public Image hpbar;
    public Text hptext;

    float r;
    float g;
    float b;

    /// <summary>
    /// Static so StoreScript and PlayerValues can read and change them without a reference to this
    /// object.
    /// </summary>
    public static float critdmg = 1f;
    public static float critchance;
    public static float dmg = 1f;

    private void Start()
    {
        startinghp = 100;
        hp = startinghp;
        r = 62;
        g = 214;
        b = 39;

        SpriteStages.Clear();

        // Picks one of two sprite folders with equal odds; each folder holds five stages, indexed
        // 0 to 4 below.
        if (Random.value < 0.5f)
        {
            for (int i = 0; i < 5; i++)
            {
                SpriteStages.Add(Resources.Load<Sprite>("Santa/SantaStage" + (i + 1)));
            }
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                SpriteStages.Add(Resources.Load<Sprite>("Muslim/TargetStage" + (i + 1)));
            }
        }
    }
    private void Update()
    {
        if (hp > 0)
        {
            hpbar.transform.localScale = new Vector3(hp / startinghp, 1, 1);
            hptext.text = hp.ToString() + "/" + startinghp;
        }
        else
        {
            hpbar.transform.localScale = new Vector3(0, 1, 1);
            hptext.text = "0/" + startinghp;
        }

        // Red rises and green falls as hp drops: at 100 hp red is 45/255 and green 1.3, and at 0
        // hp red is about 1.68 and green 0.3.
        hpbar.color = new Color((1.5f * (255 * (1 - hp / startinghp) + 30)) / 255,
                                (255 * ((hp + 50) / startinghp)) / 255 - 0.2f, b / 255, 1);

        if (hp < 1)
        {
            // This runs every frame while hp stays below 1, so several Respawn coroutines start;
            // the first to finish refills hp and stops the rest.
            StartCoroutine(Respawn());
        }

        else if (hp < 20)
        {
            // The thresholds are tested from lowest up, so hp 45 fails the first four tests and
            // shows stage 2.
            GetComponent<Image>().sprite = SpriteStages[4];
        }

        else if (hp < 30)
        {
            GetComponent<Image>().sprite = SpriteStages[3];
        }

        else if (hp < 50)
        {
            GetComponent<Image>().sprite = SpriteStages[2];
        }

        else if (hp < 80)
        {
            GetComponent<Image>().sprite = SpriteStages[1];
        }

        else
        {
            GetComponent<Image>().sprite = SpriteStages[0];
        }

        GetComponent<Animator>().SetFloat("Health", hp);
    }
    public void Click()
    {
        if (hp > 0)
        {
            float dmgtodeal;

            // A roll at or under critchance multiplies the damage by critdmg, so a critchance of
            // 0.3 crits about three clicks in ten.
            if (Random.value <= critchance)
            {
                dmgtodeal = dmg * critdmg;
                hp -= dmgtodeal;
            }
            else
            {
                dmgtodeal = dmg;
                hp -= dmgtodeal;
            }

            GameObject dmgobject = Instantiate(Resources.Load<GameObject>("Damage"));
            dmgobject.transform.SetParent(GameObject.FindGameObjectWithTag("DamageDealt").transform);
            Vector2 pos2 = transform.position;
            dmgobject.transform.position = pos2 + Random.insideUnitCircle * 100;

            dmgobject.transform.GetChild(0).GetComponent<Text>().text = dmgtodeal.ToString();

            Destroy(dmgobject, .425f);

            // With int bounds, Random.Range excludes the upper bound, so this is a 1 in 2 chance
            // of the left-side animation.
            if (Random.Range(1, 3) == 2)
            {
                dmgobject.GetComponent<Animator>().SetBool("Left", true);
            }


            GameObject soundmasteraudio = Instantiate(Resources.Load<GameObject>("SoundMaster"));
            Destroy(soundmasteraudio, 1.5f);
        }
    }

    IEnumerator Respawn()
    {
        yield return new WaitForSeconds(1f);

        SpriteStages.Clear();

        if (Random.value < 0.5f)
        {
            for (int i = 0; i < 5; i++)
            {
                SpriteStages.Add(Resources.Load<Sprite>("Santa/SantaStage" + (i + 1)));
            }
        }
        else
        {
            for (int i = 0; i < 5; i++)
            {
                SpriteStages.Add(Resources.Load<Sprite>("Muslim/TargetStage" + (i + 1)));
            }
        }

        yield return new WaitForSeconds(1f);
        
        // Only the first coroutine to get here still sees hp below 1, so the 100 money is paid
        // once per kill.
        if(hp < 1)
        {
            PlayerValues.Money += 100;
        }

        hp = startinghp;

        StopAllCoroutines();
    }
}
