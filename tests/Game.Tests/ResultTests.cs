/*
 * Drives result scenes through the static Play helpers, setting DontDestroy's shared static fields
 * before each load so the scene displays them, then checks on-screen text, which buttons are
 * present, the written score file and the menu's rank list.
 */
using System.IO;
using Xunit;
using static Play;

public class ResultTests
{
    [Fact]
    public void ResultScreensShowTheTimeAndKills()
    {
        DontDestroy.KillScore = 7;
        Load(2);
        Wait(1);
        Assert.Equal("6분 0초", Text("Time"));
        Assert.Equal("7", Text("KillScore"));

        // A time of 60 still shows as seconds, and 125 splits into 2 minutes and 5 seconds.
        foreach (var (seconds, shown) in new[] { (45, "45초"), (60, "60초"), (125, "2분 5초") })
        {
            DontDestroy.Time = seconds;
            Load(3);
            Wait(1);
            Assert.Equal(shown, Text("Time"));
        }
    }

    [Fact]
    public void RegisteredScoreIsWrittenAndListedOnTheRankBoard()
    {
        DontDestroy.KillScore = 4;
        Load(3);
        Click("Regist");
        // Opening the registration board hides Regist and Exit until Cancel or Insert closes it.
        Assert.Null(Find("Regist"));
        Assert.Null(Find("Exit"));
        Assert.Equal("4", Find("RegistBoard").transform.Find("KillScore").GetComponent<UnityEngine.UI.Text>().text);
        Click("Cancel");
        Assert.Null(Find("RegistBoard"));
        Assert.NotNull(Find("Regist"));

        Click("Regist");
        Assert.True(Scenes.Type("NameInput", "Kim"));
        Assert.True(Scenes.Type("PhoneNumberInput", "010-1234-5678"));
        Click("Insert");
        // The file holds the kill score, name and phone number, one per line, in that order.
        Assert.Equal(new[] { "4", "Kim", "010-1234-5678" }, File.ReadAllLines(DontDestroy.Path));
        Assert.Null(Find("RegistBoard"));
        Click("Exit");
        Wait(1);
        Assert.Equal("Menu", Scene);
        Click("RankButton");
        Assert.Equal(("Kim", "4킬"), (Text("Name0"), Text("Kill0")));
    }
}
