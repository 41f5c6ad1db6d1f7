/*
 * Button handlers for the menu and ranking screens. They switch scenes, step through three rule
 * panels, open a registration board, append score records to a text file, and build a top-ten
 * ranking from that file. Every panel is looked up by name as a child of a GameObject named "UI"
 * on each call, so those names must match the scene hierarchy. InsertButton writes three lines per
 * record: kill score, name and phone number. RankButton reads the file back in groups of three, so
 * the two methods must keep the same format.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text;
using System.IO;

public class Button : MonoBehaviour
{
    /// <summary>
    /// Build index loaded by SceneChange.
    /// </summary>
    public int SceneNumber;
    public Text[] PlayerName = new Text[10];
    public Text[] PlayerKill = new Text[10];
    
    public void SceneChange()
    {
        SceneManager.LoadScene(SceneNumber);
    }

    /// <summary>
    /// StartText is switched on before scene 1 loads, so it stays visible only until the new scene
    /// replaces this one.
    /// </summary>
    public void StartBattle()
    {
        GameObject.Find("UI").transform.Find("StartText").gameObject.SetActive(true);
        SceneManager.LoadScene(1);
    }

    /// <summary>
    /// Hides the start and rank buttons and this component's own GameObject. GameRule3Button later
    /// reactivates an object named RulesButton, so this component must sit on that button for the
    /// cycle to close.
    /// </summary>
    public void OpenRules()
    {
        GameObject.Find("UI").transform.Find("GameRule1").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("StartButton").gameObject.SetActive(false);
        GameObject.Find("UI").transform.Find("RankButton").gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// GameRule1Button and GameRule2Button each hide the current rule page and show the next one.
    /// </summary>
    public void GameRule1Button()
    {
        GameObject.Find("UI").transform.Find("GameRule2").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("GameRule1").gameObject.SetActive(false);
    }
    
    public void GameRule2Button()
    {
        GameObject.Find("UI").transform.Find("GameRule3").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("GameRule2").gameObject.SetActive(false);
    }

    public void GameRule3Button()
    {
        GameObject.Find("UI").transform.Find("StartButton").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("RulesButton").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("RankButton").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("GameRule3").gameObject.SetActive(false);
    }

    public void RegistButton()
    {
        GameObject.Find("UI").transform.Find("Regist").gameObject.SetActive(false);
        GameObject.Find("UI").transform.Find("Exit").gameObject.SetActive(false);
        GameObject.Find("UI").transform.Find("RegistBoard").gameObject.SetActive(true);
        // Concatenating with string.Empty turns the integer kill score into text for the board.
        GameObject.Find("UI").transform.Find("RegistBoard").transform.Find("KillScore").GetComponent<Text>().text = string.Empty + DontDestroy.KillScore;
    }
    public void RegistExitButton()
    {
        GameObject.Find("UI").transform.Find("RegistBoard").gameObject.SetActive(false);
        GameObject.Find("UI").transform.Find("Regist").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("Exit").gameObject.SetActive(true);
    }

    public void InsertButton()
    {
        // Reads the displayed Text child of each input object, not a separate input component.
        string PlayerName = GameObject.Find("UI").transform.Find("RegistBoard").transform.Find("NameInput").transform.Find("Text").GetComponent<Text>().text;
        string PhoneNumber = GameObject.Find("UI").transform.Find("RegistBoard").transform.Find("PhoneNumberInput").transform.Find("Text").GetComponent<Text>().text;

        if (!File.Exists(DontDestroy.Path))
        {
            // Each record ends with "\r\n" and adds exactly three lines. For example, score 5,
            // name "A" and phone "0" give "5\r\nA\r\n0\r\n", which keeps RankButton's groups of
            // three aligned.
            File.WriteAllText(DontDestroy.Path, DontDestroy.KillScore + "\r\n" + PlayerName + "\r\n" + PhoneNumber + "\r\n", Encoding.UTF8);
        }
        else{
            File.AppendAllText(DontDestroy.Path, DontDestroy.KillScore + "\r\n" + PlayerName + "\r\n" + PhoneNumber + "\r\n", Encoding.UTF8);
        }

        GameObject.Find("UI").transform.Find("RegistBoard").gameObject.SetActive(false);
        GameObject.Find("UI").transform.Find("Exit").gameObject.SetActive(true);
    }
    
    public void RankButton()
    {
        if (File.Exists(DontDestroy.Path))
        {
            int j = 0;
            int tempKillScore;
            string tempName;
            string[] SplitText = File.ReadAllLines(DontDestroy.Path, System.Text.Encoding.UTF8);
            // Integer division drops an incomplete trailing group. For example, seven lines make
            // two records and the last line is ignored.
            Rank[] r = new Rank[SplitText.Length / 3];
            for (int i = 0; i < SplitText.Length / 3; i++)
            {
                // int.Parse throws if the first line of a group is not an integer.
                r[i].KillScore = int.Parse(SplitText[j]);
                r[i].Name = SplitText[j + 1];
                r[i].PhoneNumber = SplitText[j + 2];
                j = j + 3;
            }
            // Exchange sort in descending kill order. All three fields swap together so each
            // record stays intact. For example, scores 3,7,5 become 7,3,5 and then 7,5,3.
            for (int i = 0; i < r.Length - 1; i++)
            {
                for (int k = i + 1; k < r.Length; k++)
                {
                    if (r[i].KillScore < r[k].KillScore)
                    {
                        tempKillScore = r[i].KillScore;
                        r[i].KillScore = r[k].KillScore;
                        r[k].KillScore = tempKillScore;

                        tempName = r[i].Name;
                        r[i].Name = r[k].Name;
                        r[k].Name = tempName;
                        tempName = r[i].PhoneNumber;
                        r[i].PhoneNumber = r[k].PhoneNumber;
                        r[k].PhoneNumber = tempName;
                    }
                }
            }
            // Exactly ten slots are filled: slots past the record count get the fixed placeholder
            // text, and records past the tenth are not shown.
            for(int i = 0; i < 10; i++)
            {
                if (i < r.Length)
                {
                    PlayerName[i].text = r[i].Name;
                    PlayerKill[i].text = r[i].KillScore.ToString() + "킬";
                }
                else
                {
                    PlayerName[i].text = "없음";
                    PlayerKill[i].text = "없음";
                }
            }
        }
        else
        {
            // With no file yet, all ten slots show the placeholder.
            for(int i = 0; i < 10; i++)
            {
                PlayerName[i].text = "없음";
                PlayerKill[i].text = "없음";
            }
        }
        // Hides the menu buttons while the rank board is open; RankExit restores them.
        GameObject.Find("UI").transform.Find("StartButton").gameObject.SetActive(false);
        GameObject.Find("UI").transform.Find("RulesButton").gameObject.SetActive(false);
        GameObject.Find("UI").transform.Find("RankButton").gameObject.SetActive(false);
        GameObject.Find("UI").transform.Find("RankBoard").gameObject.SetActive(true);
    }
    public void RankExit()
    {
        GameObject.Find("UI").transform.Find("RankBoard").gameObject.SetActive(false);
        GameObject.Find("UI").transform.Find("StartButton").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("RulesButton").gameObject.SetActive(true);
        GameObject.Find("UI").transform.Find("RankButton").gameObject.SetActive(true);
    }
    public void QuitButton()
    {
        Application.Quit();
    }
}
