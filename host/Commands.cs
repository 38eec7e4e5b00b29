// The host's commands: each line of standard input is one, as a player's touch or button on the Unity player.
using UnityEngine;

public static class Commands
{
    /// <summary>
    /// Printed after an unknown command, so it should name the same commands as the switch cases
    /// below.
    /// </summary>
    public const string List = "start, up, down, left, right, tap, pause, resume, options, menu, giveup, tutorial, closetutorial, removeads, restore, mute, url ADDRESS, continue, skip, wait SECONDS, quit";

    /// <summary>
    /// Runs one command; false for quit.
    /// </summary>
    public static bool Run(string line)
    {
        // Split with a count of 2 keeps everything after the first space as one argument, so "url
        // a b" passes "a b". An empty line gives words[0] == "" and falls to the default case.
        string[] words = line.Trim().Split(' ', 2);
        GameController game = GameController.instance;
        switch (words[0])
        {
            case "start": game.OnGameStart(); break;
            // Each direction is a diagonal drag of 200 pixels on both axes: up goes left and up on
            // screen, right goes right and up, and so on.
            case "up": Swipe(new Vector2(-200, 200)); break;
            case "right": Swipe(new Vector2(200, 200)); break;
            case "down": Swipe(new Vector2(200, -200)); break;
            case "left": Swipe(new Vector2(-200, -200)); break;
            case "tap": Swipe(Vector2.zero); break;
            case "pause": game.OnPuase(); break;
            case "resume": game.OnResume(); break;
            case "options": game.OnOpenMenuOption(); break;
            case "menu": game.OnBackToMenu(); break;
            case "giveup": game.OnGiveUpGame(); break;
            case "tutorial": game.OnShowTutorial(); break;
            case "closetutorial": game.OnCloseTutorial(); break;
            case "removeads": game.OnRemoveAds(); break;
            case "restore": game.OnRestore(); break;
            case "mute": game.OnSwitchMute(); break;
            // "url" or "wait" with no argument, and "wait" with a value that is not a number, fail
            // their when guard and reach the default case as unknown.
            case "url" when words.Length > 1: game.OnOpenURL(words[1]); break;
            // These only set ContinueCheck's answer flags, which its countdown coroutine reads on
            // its next frame; outside a countdown they have no visible effect.
            case "continue": ContinueCheck().OnContinue(); break;
            case "skip": ContinueCheck().OnSkip(); break;
            case "wait" when words.Length > 1 && float.TryParse(words[1], out float seconds): Engine.Seconds(seconds); break;
            case "quit": return false;
            default: System.Console.WriteLine("Unknown command: " + line.Trim() + ". Commands: " + List); break;
        }
        return true;
    }

    /// <summary>
    /// Reads GameController's private continueCheck field by reflection through HostScreen.Field.
    /// </summary>
    static ContinueCheck ContinueCheck()
    {
        return HostScreen.Field<ContinueCheck>(GameController.instance, "continueCheck");
    }

    /// <summary>
    /// Presses at the middle of the screen, drags by delta over a frame and lets go.
    /// </summary>
    static void Swipe(Vector2 delta)
    {
        // Integer division, so an odd width rounds down: 801 gives 400.
        Vector2 middle = new Vector2(Screen.width / 2, Screen.height / 2);
        Input.mousePosition = middle;
        Input.SetMouseButton(0, true);
        // Press, move and release each get a frame of their own, so the game sees a down, a moved
        // position and an up separately rather than all in one frame.
        Engine.Frame();
        Input.mousePosition = middle + delta;
        Engine.Frame();
        Input.SetMouseButton(0, false);
        Engine.Frame();
    }
}
