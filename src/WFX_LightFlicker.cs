using UnityEngine;
using System.Collections;

/// <summary>
/// Toggles the light on and off, holding each state for at least one frame.
/// </summary>
[RequireComponent(typeof(Light))]
public class WFX_LightFlicker : MonoBehaviour {
    private float timer;
    public float time = 0.05f;

    void Start()
    {
        timer = time;
        StartCoroutine("Flicker");
    }

    IEnumerator Flicker()
    {
        while (true)
        {
            GetComponent<Light>().enabled = !GetComponent<Light>().enabled; // turn on/off the light effect
 
            // Counts down at least one frame, so the light toggles at most once per frame even
            // when time is zero or below.
            do { // ensure this repeats until the timer has elapsed
                timer -=  Time.deltaTime; yield return null;
            }
            while (timer > 0.0f);
            timer = time;
        }
    }   
}
