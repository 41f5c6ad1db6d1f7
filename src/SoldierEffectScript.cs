/*
 * Moves this effect to the soldier's EffectZone each frame until the soldier can no longer be
 * found.
 */
using UnityEngine;

public class SoldierEffectScript : MonoBehaviour
{
    void Update()
    {
        if (GameObject.Find("Soldier") != null)
        {
            this.gameObject.transform.position = GameObject.Find("Soldier").transform.Find("EffectZone").position;
        }
    }
}
