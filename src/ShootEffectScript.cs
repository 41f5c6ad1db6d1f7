/*
 * Keeps the assigned shoot effect at the soldier's BulletSpawn_1 point each frame and destroys it
 * once 0.1 seconds have passed; it stops updating when no object named Soldier exists.
 */
using UnityEngine;

public class ShootEffectScript : MonoBehaviour
{
    Soldier Soldier;
    public GameObject ShootEffect;
    float Timer;

    void Start()
    {
        Soldier = GameObject.Find("Soldier").GetComponent<Soldier>();
    }

    void Update()
    {
        if(GameObject.Find("Soldier") == null)
        {
            return;
        }

        Timer += Time.deltaTime;        //총알 효과가 일정 시간에 따라 사라지도록

        ShootEffect.transform.position = Soldier.BulletSpawn_1.position;        //총알의 위치로 이동

        if(Timer >= 0.1f)
        {
            Destroy(ShootEffect);
        }
    }
}
