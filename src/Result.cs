/*
 * Writes the Time and KillScore text children of this object from DontDestroy every frame,
 * choosing the format by active scene name: Victory shows fixed time text, and Defeat shows the
 * recorded time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Result : MonoBehaviour
{
    void Update()
    {
        if(SceneManager.GetActiveScene().name == "Victory")     
        {                                                       //승리
            transform.Find("Time").GetComponent<Text>().text = "6분 0초";                                 //시간 보여주기
            transform.Find("KillScore").GetComponent<Text>().text = "" + DontDestroy.KillScore; //킬 개수 보여주기
        }

        if (SceneManager.GetActiveScene().name == "Defeat")     //패배
        {
            // Above 60, the value is split into minutes with /60 and seconds with %60; at 60 or
            // below, only seconds are shown.
            if (DontDestroy.Time > 60)      //60초 초과일 때
            {
                transform.Find("Time").GetComponent<Text>().text = DontDestroy.Time / 60 + "분 "   //몇 분
                    + DontDestroy.Time % 60 + "초";                                                //몇 초
            }
            else
            {
                transform.Find("Time").GetComponent<Text>().text = DontDestroy.Time + "초";         //시간 보여주기
            }
            transform.Find("KillScore").GetComponent<Text>().text = "" + DontDestroy.KillScore; //킬 개수 보여주기
        }
    }
}
