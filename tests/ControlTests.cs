using System.Linq;
using UnityEngine;
using Xunit;

public class ControlTests
{
    [Fact]
    public void PauseSlowsTimeOptionsAndMenuSwitchStateAndGivingUpKeepsNoScore()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            "B....",
            ".....",
            "..Po.",
            ".....",
            ".....");
        Assert.Contains("score=1 ", Scene.Run("right"));
        Commands.Run("pause");
        Engine.Frame();
        Assert.InRange(Time.timeScale, 0.5f, 0.99f);
        Engine.Seconds(1);
        Assert.StartsWith("state=G_Option ", HostScreen.Render());
        Assert.Equal(0.01f, Time.timeScale, 4);
        Assert.StartsWith("state=Game ", Scene.Run("resume"));
        Assert.Equal(1f, Time.timeScale);
        string screen = Scene.Run("giveup");
        Assert.StartsWith("state=Menu score= best=0 ", screen);
        Assert.Contains("[menu] last=0 best=0", screen);
        Assert.StartsWith("state=M_Option ", Scene.Run("options"));
        Assert.StartsWith("state=Menu ", Scene.Run("menu"));
        screen = Scene.Run("start");
        Assert.StartsWith("state=Game score= best=0 ", screen);
        Assert.Equal(0, Scene.Field<int>("score"));
        Assert.Equal(9, Scene.Board(screen).Sum(row => row.Count(c => c == 'B')));
    }

    [Fact]
    public void TutorialShowsAndCloses()
    {
        Scene.Load();
        Assert.Contains("[tutorial]", Scene.Run("tutorial"));
        Assert.DoesNotContain("[tutorial]", Scene.Run("closetutorial"));
    }

    [Fact]
    public void OpenURLPrintsTheAddress()
    {
        Scene.Load();
        string output = Scene.Logged(() => Scene.Run("url http://localhost/help"));
        Assert.Contains("Open URL: http://localhost/help", output);
    }

    [Fact]
    public void MovingForwardStepsPushesOneBlockAndRefusesAgainstABlockOrTheWall()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            ".....",
            ".....",
            "BBPB.",
            ".....",
            ".....");
        GameController game = GameController.instance;
        Assert.False(game.OnMoveForwardPlayer(Coordinate.Left));
        Assert.True(game.OnMoveForwardPlayer(Coordinate.Right));
        Engine.Seconds(1);
        Assert.Equal("BB.PB", Scene.Board(HostScreen.Render())[2]);
        Assert.False(game.OnMoveForwardPlayer(Coordinate.Right));
        Assert.True(game.OnMoveForwardPlayer(Coordinate.Up));
        Engine.Seconds(1);
        string[] board = Scene.Board(HostScreen.Render());
        Assert.Equal("...P.", board[1]);
        Assert.Equal("BB..B", board[2]);
    }

    [Fact]
    public void GameIsOverOnlyWhenBlocksOrBonusBlocksCloseEveryRayFromThePlayer()
    {
        Scene.Load();
        Scene.Run("start");
        string[][] boards =
        {
            new[] { "..B..", "..B..", "BBPBB", "..B..", "..B.." },
            new[] { ".....", "..B..", "BBPBB", "..B..", "..B.." },
            new[] { "..B..", "..B..", "oBPBB", "..B..", "..B.." },
            new[] { "..B..", "..B..", "BBPBB", "..B..", "....." },
            new[] { "..B..", "..B..", "BBPB.", "..B..", "..B.." },
            new[] { "..B..", "..B..", "BBPX.", "..B..", "..B.." },
        };
        bool[] over = { true, false, false, false, false, true };
        for (int i = 0; i < boards.Length; i++)
        {
            Scene.Lay(boards[i]);
            Assert.Equal(over[i], (bool)Scene.Call("CheckIsGameOver"));
        }
    }

    [Fact]
    public void ASpawnPreventingMatchesNeverTakesTheCellThatCompletesARowOrColumn()
    {
        Scene.Load();
        Scene.Run("start");
        string[][] layouts =
        {
            new[] { "BBBB.", "ooooo", "ooPoo", "ooooo", "oooo." },
            new[] { "Boooo", "Boooo", "BoPoo", "Boooo", ".ooo." },
        };
        foreach (string[] rows in layouts)
        {
            Scene.Lay(rows);
            for (int i = 0; i < 8; i++)
            {
                object[] args = { null, true, false };
                Assert.True((bool)Scene.Call("GetRandomAvailableCoordinate", args));
                Assert.Equal(new Coordinate(4, 0), (Coordinate)args[0]);
            }
        }
    }
}
