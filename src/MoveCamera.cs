using UnityEngine;

/// <summary>
/// Keeps the camera at a fixed offset from Target and fades the wall material when the camera drops
/// below z = -36.
/// </summary>
public class MoveCamera : MonoBehaviour
{
    public Material InvisibleWall;
    public Transform Target;                    //플레이어의 위치
    public Vector3 offset = Vector3.zero;       //카메라의 시점
                  
    void Start()
    {

    }
    void Update()
    {
        Vector3 TargetPosition = Target.position + offset;      //카메라가 TargetPositoon으로 이동
        gameObject.transform.position = TargetPosition;

        if(transform.position.z < -36)      //바위가 보이지 않게 카메라가 아래로 이동하면 바위 투명화
        {
            // This changes the Material asset itself, so every renderer using InvisibleWall fades
            // together.
            InvisibleWall.color = new Color(InvisibleWall.color.r, InvisibleWall.color.g, InvisibleWall.color.b, 0.3f);
        }
        else
        {
            InvisibleWall.color = new Color(InvisibleWall.color.r, InvisibleWall.color.g, InvisibleWall.color.b, 1f);
        }
    }
}
