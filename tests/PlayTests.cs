using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
    static int Count(string screen, char c) => Scene.Board(screen).Sum(row => row.Count(x => x == c));

    [Fact]
    public void TheTutorialComesOnTheFirstGameOnlyAndNotOnceABestScoreIsKept()
    {
        Scene.Load();
        Assert.Contains("[tutorial]", Scene.Run("start"));
        Scene.Load();
        GameDataManager.SetTopScore(5);
        Assert.DoesNotContain("[tutorial]", Scene.Run("start"));
    }

    [Fact]
    public void ASwipePushesBlocksPackedToTheWallOrABonusBlockAndATapOrBlockedSwipeIsNoMove()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            ".....",
            "..X..",
            ".....",
            "..B..",
            "PB.B.");
        Assert.Equal("..PBB", Scene.Board(Scene.Run("right"))[4]);
        string[] board = Scene.Board(Scene.Run("up"));
        Assert.Equal("XBP", $"{board[1][2]}{board[2][2]}{board[3][2]}");
        Assert.Equal(-18, Scene.Field<int>("round"));
        string screen = HostScreen.Render();
        Assert.Equal(screen, Scene.Run("up", "tap"));
        Assert.Equal(-18, Scene.Field<int>("round"));
    }

    [Fact]
    public void BombsInTheSlidesWayPopForAPointEach()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            ".....",
            ".....",
            "Po.oB",
            ".....",
            "o....");
        string screen = Scene.Run("right");
        Assert.Contains(" score=2 ", screen);
        Assert.Equal("...PB", Scene.Board(screen)[2]);
        Assert.Equal('o', Scene.Board(screen)[4][0]);
    }

    [Fact]
    public void EachMoveAdvancesTheRoundAndSpawnsByTheScheduleWithTheHintShowingTheNextKind()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            ".....",
            ".....",
            "..P..",
            ".....",
            ".....");
        string screen = Scene.Run("right");
        Assert.Equal(0, Count(screen, 'B'));
        Assert.Contains(" hint=none ", screen);
        screen = Scene.Run("left");
        Assert.Equal(-18, Scene.Field<int>("round"));
        Assert.Equal(1, Count(screen, 'B'));
        Assert.Contains(" hint=none ", screen);
        Scene.SetField("round", 0);
        screen = Scene.Run("right");
        Assert.Equal(2, Count(screen, 'B'));
        Assert.Contains(" hint=Bomb ", screen);
        screen = Scene.Run("up");
        Assert.Equal(2, Count(screen, 'B'));
        Assert.Equal(1, Count(screen, 'o'));
        Assert.Contains(" hint=Block ", screen);
    }

    [Fact]
    public void TheLastWarmUpRoundWarnsOfAFullBombThatFillsEveryFreeCell()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            ".....",
            ".....",
            "..P..",
            ".....",
            ".....");
        Scene.SetField("round", -2);
        Assert.Contains(" hint=FullBomb ", Scene.Run("right"));
        string screen = Scene.Run("left");
        Assert.Equal(24, Count(screen, 'o'));
        Assert.Contains(" hint=Block ", screen);
    }

    [Fact]
    public void FullLinesOfBlocksTurnIntoBombsAndTheirBonusBlockIntoACrossBomb()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            "B...P",
            "B....",
            "B...B",
            "B....",
            "BBXB.");
        string[] board = Scene.Board(Scene.Run("down"));
        Assert.Equal(new[] { "o....", "o....", "o....", "o...P", "oo+oo" }, board);
    }

    [Fact]
    public void ACrossBombClearsItsRowAndColumnForAPointACubeAndSetsOffTheCrossBombsThere()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            "B+...",
            ".B...",
            "P+.B.",
            ".....",
            ".o...");
        string screen = Scene.Run("right");
        Assert.Equal(new[] { ".....", ".....", "...P.", ".....", "....." }, Scene.Board(screen));
        Assert.Contains(" score=5 ", screen);
    }

    [Fact]
    public void PassingTheBestScoreRaisesTheHighScoreEffectsAndAHundredPointsTurnsTheLights()
    {
        Scene.Load();
        GameDataManager.SetTopScore(100);
        Scene.Run("start");
        Scene.Lay(
            ".....",
            ".....",
            "Poo..",
            ".....",
            "....o");
        var par = Scene.Field<ParticleSystem>("highScorePar");
        var lights = Scene.Field<LightChanger>("lightChanger");
        Scene.SetField("score", 98);
        Scene.Run("right");
        Assert.Equal(90, Mathf.RoundToInt(lights.transform.localEulerAngles.y));
        Assert.False(par.isPlaying);
        Assert.Equal(0.5f, Scene.Field<float>("targetGlowIntensity"));
        Scene.Run("down");
        Assert.True(par.isPlaying);
        Assert.Equal(0.85f, Scene.Field<float>("targetGlowIntensity"));
    }
}
