using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class LaunchTests
{
    [Fact]
    public void GameComesUpAtTheMenuWithTheRemoveAdsButton()
    {
        Scene.Load();
        string screen = HostScreen.Render();
        Assert.StartsWith("state=Menu ", screen);
        Assert.Contains("[menu]", screen);
        Assert.Contains("[remove ads]", screen);
    }

    [Fact]
    public void StartGivesThePlayerInTheMiddleAndNineBlocksWithNoFullLine()
    {
        Scene.Load();
        string[] board = Scene.Board(Scene.Run("start"));
        Assert.Equal('P', board[2][2]);
        Assert.Equal(9, board.Sum(row => row.Count(c => c == 'B')));
        for (int i = 0; i < 5; i++)
        {
            Assert.Contains(board[i], c => c != 'B');
            Assert.Contains(board, row => row[i] != 'B');
        }
    }

}
