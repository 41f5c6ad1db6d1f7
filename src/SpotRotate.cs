/*
 * Sets a fixed world rotation from the Rotation Euler angles every frame, overriding any other
 * rotation.
 */
using UnityEngine;

public class SpotRotate : MonoBehaviour
{
    public Vector3 Rotation;
    void Update()
    {
        gameObject.transform.rotation = Quaternion.Euler(Rotation);
    }
}
