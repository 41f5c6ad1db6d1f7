/*
 * Drops supply boxes at random spots on a timer that shortens during play and pauses while three
 * boxes are counted. Two notice texts are shown for timed spans. Everything stops once the soldier
 * is gone or TimeProgress passes 360. Update runs placement, then the warning check, then the two
 * text timers, in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class SupplyScript : MonoBehaviour
{
    public float SupplyDelay;
    private float SupplyTimer;
    private float RandomX;
    private float RandomZ;
    private float InformationTimer;

    public GameObject SupplyBox;
    private Text InformationSupply;
    private Text InformationItem;

    public float OutputTimer;
    private AudioSource Sound;
    public AudioClip GetSupplySfx;
    public AudioClip SupplySfx;
    /// <summary>
    /// Counts spawned boxes; spawning pauses at three until this value is lowered.
    /// </summary>
    public int SupplyCnt;

    private GameProgress GP;
    void Start()
    {
        InformationSupply = GameObject.Find("InformationSupply").GetComponent<Text>();
        InformationItem = GameObject.Find("InformationItem").GetComponent<Text>();
        this.gameObject.transform.Find("GetSupplySfx").GetComponent<AudioSource>().clip = GetSupplySfx;
        Sound = gameObject.GetComponent<AudioSource>();
        Sound.clip = SupplySfx;
        GP = GameObject.Find("GameProgress").GetComponent<GameProgress>();
    }

    void Update()
    {
        if(GameObject.Find("Soldier") == null || GP.TimeProgress > 360)
        {
            return;
        }
        SupplyPosition();
        Information();
        SupplyManagement();
        ItemManagement();
    }

    void SupplyPosition()
    {
        // The delay shrinks by 1/40 of a second per second until it is 7 or less; for example, it
        // goes from 12 to 7 in 200 seconds.
        if(SupplyDelay > 7)
        {
            SupplyDelay -= Time.deltaTime / 40;
        }
        if (SupplyCnt < 3)
        {
            SupplyTimer += Time.deltaTime;
            if (SupplyTimer > SupplyDelay)
            {
                // The integer Range excludes its maximum, so x falls in -30 to 28 and z in -28 to
                // 28; boxes start at a height of 75.
                RandomX = Random.Range(-30, 29);
                RandomZ = Random.Range(-28, 29);

                Instantiate(SupplyBox, new Vector3(RandomX, 75f, RandomZ), new Quaternion(0, 180f, 0f, 0f));
                InformationSupply.text = "보급이 생성 되었습니다";
                SupplyCnt++;
                Sound.Play();

                // Keeps the spawn notice visible for 2.5 seconds.
                InformationTimer = 2.5f;
                SupplyTimer = 0f;
            }
        }
    }
    void Information()
    {
        // A warning shows while the timer is between 5 and 4.5 seconds before a spawn. The notice
        // timer is refreshed to 2 on each of those frames, so the warning stays up about 2 seconds
        // after the window closes.
        if(SupplyTimer > SupplyDelay - 5f && SupplyTimer < SupplyDelay - 4.5f)
        {
            InformationSupply.text = "잠시 후 보급이 생성됩니다";
            InformationTimer = 2f;
        }
    }
    void SupplyManagement()
    {
        InformationTimer -= Time.deltaTime;
        if (InformationTimer > 0)
        {
            InformationSupply.enabled = true;
        }
        else
        {
            InformationSupply.enabled = false;
        }
    }
    void ItemManagement()
    {
        // OutputTimer is only counted down here; the item text stays visible while it is positive.
        OutputTimer -= Time.deltaTime;
        if (OutputTimer > 0)
        {
            InformationItem.enabled = true;
        }
        else
        {
            InformationItem.enabled = false;
        }
    }
}
