/*
 * Schedules this GameObject's destruction Time seconds after each frame's call.
 */
using UnityEngine;

public class DestroyScript : MonoBehaviour
{
    public float Time;
    void Update()
    {
        Destroy(gameObject,Time);
    }
}
