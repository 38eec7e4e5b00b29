using System.Linq;
using Xunit;

public class RuleTests
{
    [Fact]
    public void ASpawnAskedToPreventGameOverRefusesTheCellThatCrushesThePlayer()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            "B....",
            "B....",
            "B....",
            "B....",
            "PBBB.");
        Assert.False((bool)Scene.Call("GetIfBlockSpawnAvailable", new Coordinate(4, 0), false, true));
        Assert.True((bool)Scene.Call("GetIfBlockSpawnAvailable", new Coordinate(4, 0), false, false));
        Assert.True((bool)Scene.Call("GetIfBlockSpawnAvailable", new Coordinate(4, 4), false, true));
    }

    [Fact]
    public void BonusBlocksComeEverySixtyStepsUpToNinety()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            ".....",
            ".....",
            "..P..",
            ".....",
            ".....");
        Scene.SetField("round", 81);
        Scene.Call("SpawnLevelCube", new object[] { null });
        string[] board = Scene.Board(HostScreen.Render());
        Assert.Equal(1, board.Sum(row => row.Count(c => c == 'B')));
        Assert.DoesNotContain(board, row => row.Contains('X'));
    }

    [Fact]
    public void ALevelThreeBonusRoundOnAnEmptyMiddleSpawnsOneBonusBlockThere()
    {
        Scene.Load();
        Scene.Run("start");
        Scene.Lay(
            ".....",
            ".....",
            ".....",
            ".....",
            "P....");
        Scene.SetField("round", 361);
        Assert.True((bool)Scene.Call("SpawnLevelCube", new object[] { null }));
        string[] board = Scene.Board(HostScreen.Render());
        Assert.Equal('X', board[2][2]);
        Assert.Equal(1, board.Sum(row => row.Count(c => c == 'B' || c == 'X')));
    }

    [Fact]
    public void MuteSwitchesAllSoundOffAndOn()
    {
        Scene.Load();
        Assert.Contains("sound=off", Scene.Run("mute"));
        Assert.Contains("sound=on", Scene.Run("mute"));
    }
}
