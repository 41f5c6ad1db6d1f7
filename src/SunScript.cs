/*
 * Turns GameProgress time into a 120-unit day cycle. It rotates the main light and switches it on
 * or off, and sets DayAndNight, which Soldier reads to raise fireball damage at night.
 */
using UnityEngine;

public class SunScript : MonoBehaviour
{
    private GameObject Sun;
    public bool DayAndNight;
    private GameProgress GP;
    void Start()
    {
        Sun = this.gameObject.transform.Find("Main Light").gameObject;
        GP = GameObject.Find("GameProgress").GetComponent<GameProgress>();
    }
    void Update()
    {
        SunRotate();
    }
    void SunRotate()
    {
        // Units 0 to 90 are day, with the light sweeping from 0° to 178° at 2° per unit; units 90
        // to 120 are night, with the light off. Example: TimeProgress 150 gives 30, which is day,
        // at a pitch of 60°.
        if(GP.TimeProgress % 120 >= 0 && GP.TimeProgress % 120 < 90)
        {
            Sun.transform.rotation = Quaternion.Euler(new Vector3((GP.TimeProgress % 120) * 2, -90, 0));
            DayAndNight = true;
            Sun.SetActive(true);
        }
        else
        {
            Sun.transform.rotation = Quaternion.Euler(new Vector3((GP.TimeProgress % 120) * 6, -90, 0));
            DayAndNight = false;
            Sun.SetActive(false);
        }
    }
}
