/*
 * Drives a freshly loaded scene through host commands with the Scene helper, then checks the
 * rendered host screen, PlayerPrefs, private GameController fields and console output. Each test
 * calls Scene.Load first, which empties PlayerPrefs and seeds the board. BoxInWithADownSwipe is
 * the shared way to end a round.
 */
using UnityEngine;
using Xunit;

public class SessionTests
{
    // Lays a board where swiping down pops one bomb and the round's block spawn then boxes the player in.
    static string BoxInWithADownSwipe(string top = "Boooo")
    {
        Scene.Lay(
            top,
            "Boooo",
            "Boooo",
            "Poooo",
            "oBBBB");
        // The round counter is reset on every call, so repeated box-ins in one test start from the
        // same value.
        Scene.SetField("round", 0);
        return Scene.Run("down");
    }

    [Fact]
    public void GameOverKeepsTheBestScoreAndPlayTimeAndShowsThemAtTheMenu()
    {
        Scene.Load();
        Scene.Run("start");
        string screen = BoxInWithADownSwipe();
        Assert.StartsWith("state=Menu ", screen);
        // The one popped bomb gives a score of 1, which becomes both last and best.
        Assert.Contains("[menu] last=1 best=1", screen);
        Assert.DoesNotContain("[continue?", screen);
        Assert.True(PlayerPrefs.GetFloat("PlayDuration") > 0);
    }

    [Fact]
    public void AReviveAfterCrossBombsLetsPlayGoOnOnceAndEndsWithARewardedAd()
    {
        Scene.Load();
        Scene.Run("start");
        string screen = null;
        // Logged with true captures the error output, and the whole first revive must leave it
        // empty.
        Assert.Equal("", Scene.Logged(() =>
        {
            // The top row now holds a cross bomb.
            BoxInWithADownSwipe("Bo+oo");
            Assert.Contains("[continue? ", Scene.Run("wait 2"));
            screen = Scene.Run("continue");
        }, true));
        Assert.StartsWith("state=Game ", screen);
        // After the revive, an up swipe still changes the board, so play goes on.
        Assert.NotEqual(Scene.Board(screen), Scene.Board(Scene.Run("up")));
        string log = Scene.Logged(() =>
        {
            // The second box-in offers no further revival, and the menu comes up instead.
            BoxInWithADownSwipe("Bo+oo");
            screen = Scene.Run("wait 3");
        });
        Assert.DoesNotContain("[continue?", screen);
        Assert.Contains("[menu]", screen);
        Assert.Contains("Ads: no rewarded ad could be loaded", log);
    }

    [Fact]
    public void AScoreOfOneHundredOffersARevivalThatSkipEndsButNotWithoutANetwork()
    {
        Scene.Load();
        // Without a network the score of 100 brings no continue offer.
        Application.internetReachability = NetworkReachability.NotReachable;
        Scene.Run("start");
        // The 99 plus the popped bomb makes 100.
        Scene.SetField("score", 99);
        string screen = BoxInWithADownSwipe();
        Assert.DoesNotContain("[continue?", screen);
        Assert.Contains("[menu] last=100", screen);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Scene.Run("start");
        Scene.SetField("score", 99);
        Assert.Contains("[continue? ", BoxInWithADownSwipe());
        screen = Scene.Run("skip");
        Assert.StartsWith("state=Menu ", screen);
        Assert.Contains("[menu] last=100", screen);
    }

    [Fact]
    public void AnInterstitialComesEveryFourthGameButNotForVipOrOnANewBestScore()
    {
        Scene.Load();
        // The first two games log nothing about interstitials, and the third logs a failed load.
        string none = Scene.Logged(() => Scene.Run("start", "giveup", "start", "giveup"));
        string third = Scene.Logged(() => Scene.Run("start", "giveup"));
        Assert.DoesNotContain("interstitial", none);
        Assert.Contains("Ads: no interstitial ad could be loaded", third);
        Assert.Equal(4, Scene.Field<int>("adsCD"));
        // Setting adsCD to 1 makes the next game due. The VIP game and then a box-in game both
        // stay silent.
        Scene.SetField("adsCD", 1);
        none = Scene.Logged(() =>
        {
            AdManager.SetVIP(true);
            Scene.Run("start", "giveup");
            AdManager.SetVIP(false);
            Scene.Run("start");
            BoxInWithADownSwipe();
        });
        Assert.DoesNotContain("interstitial", none);
    }

    [Fact]
    public void RemoveAdsAndRestoreKeepTheButtonUnpaidAndRemoveItPaid()
    {
        Scene.Load();
        Assert.Contains("[remove ads]", Scene.Run("removeads"));
        string screen = Scene.Run("restore");
        Assert.Contains("[remove ads]", screen);
        Assert.DoesNotContain("[loading]", screen);
        Lanvano_TapTapController.AnswerPaidForTest(true);
        GameController game = GameController.instance;
        screen = Scene.Run("removeads");
        Assert.True(AdManager.isVIP);
        // Paying replaces the GameController instance.
        Assert.NotSame(game, GameController.instance);
        Assert.DoesNotContain("[remove ads]", screen);
        // A new Load empties PlayerPrefs, so the restore must find the purchase again.
        Scene.Load();
        Lanvano_TapTapController.AnswerPaidForTest(true);
        Assert.DoesNotContain("[remove ads]", Scene.Run("restore"));
    }
}
