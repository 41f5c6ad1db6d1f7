/*
 * Checks the menu scene through the Play helpers: each test loads scene 0, clicks objects by name,
 * and reads texts and which objects Find can still see. The rank tests write the record file at
 * DontDestroy.Path before clicking RankButton. Load gives that path a fresh temporary name, so
 * each test starts with no file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Play;

public class MenuTests
{
    static readonly string[] MenuButtons = { "StartButton", "RulesButton", "RankButton" };

    [Fact]
    public void StartButtonShowsStartTextAndOpensTheBattle()
    {
        Load(0);
        // The start text appears on the click, and two frames later the battle is active with zero
        // time, zero kills, no supplies, single shot and an unlimited count.
        Click("StartButton");
        Assert.Equal("게임을 시작합니다", Text("StartText"));
        Wait(2);
        Assert.Equal("Battle", Scene);
        Assert.Equal("00 : 00", Text("Time"));
        Assert.Equal("<color=#FFFF00>킬 수 : 0</color>", Text("KillScore"));
        Assert.Equal("보급 : 0 / 3", Text("NumOfSupply"));
        Assert.Equal("단발", Text("ShootType"));
        Assert.Equal("<color=#FFFF00>∞</color>", Text("ShootNum"));
        Assert.Equal("<color=#FFC846>낮이 되었습니다</color>", Text("InformationDayAndNight"));
    }

    [Fact]
    public void RulePagesHideTheMenuAndBringItBackAtTheEnd()
    {
        Load(0);
        Click("RulesButton");
        Assert.NotNull(Find("GameRule1"));
        // The three rule pages are clicked through in order, and the menu buttons stay hidden
        // until the third is closed.
        Assert.All(MenuButtons, b => Assert.Null(Find(b)));
        Click("GameRule1");
        Assert.Null(Find("GameRule1"));
        Click("GameRule2");
        Assert.Null(Find("GameRule2"));
        Click("GameRule3");
        Assert.Null(Find("GameRule3"));
        Assert.All(MenuButtons, b => Assert.NotNull(Find(b)));
    }

    [Fact]
    public void RankBoardShowsTheTopTenByKills()
    {
        Load(0);
        // Twelve records with the kills 0 to 11 in shuffled order.
        File.WriteAllLines(DontDestroy.Path, Enumerable.Range(1, 12).SelectMany(i => new[] { (i * 7 % 12).ToString(), "P" + i, "010" }));
        Click("RankButton");
        Assert.All(MenuButtons, b => Assert.Null(Find(b)));
        Assert.Equal("P5", Text("Name0"));
        Assert.Equal(Enumerable.Range(2, 10).Reverse().Select(k => k + "킬"), Enumerable.Range(0, 10).Select(i => Text("Kill" + i)));
        Assert.Equal("P10", Text("Name1"));
        Click("RankBoard");
        Assert.Null(Find("RankBoard"));
        Assert.All(MenuButtons, b => Assert.NotNull(Find(b)));
    }

    [Fact]
    public void RankBoardFillsMissingRowsAndStaysHiddenOnABadScoreLine()
    {
        Load(0);
        Click("RankButton");
        // With no file, every row shows the placeholder for both name and kills.
        Assert.All(Enumerable.Range(0, 10), i => Assert.Equal(("없음", "없음"), (Text("Name" + i), Text("Kill" + i))));
        Click("RankBoard");

        // A trailing partial record is dropped.
        File.WriteAllText(DontDestroy.Path, "3\r\nKim\r\n010\r\n5\r\nLee\r\n011\r\n9\r\n");
        Click("RankButton");
        Assert.Equal(("Lee", "5킬"), (Text("Name0"), Text("Kill0")));
        Assert.Equal(("Kim", "3킬"), (Text("Name1"), Text("Kill1")));
        Assert.Equal(("없음", "없음"), (Text("Name2"), Text("Kill2")));
        Click("RankBoard");

        // A kill count that is not a number leaves the board closed and the rank button showing.
        File.WriteAllText(DontDestroy.Path, "many\r\nKim\r\n010\r\n");
        Click("RankButton");
        Assert.Null(Find("RankBoard"));
        Assert.NotNull(Find("RankButton"));
    }

    [Fact]
    public void QuitButtonEndsTheProgram()
    {
        Load(0);
        Click("QuitButton");
        Assert.True(Engine.QuitRequested);
    }
}
