// Test helper: a fresh scene as the host loads it, with a repeatable board and empty PlayerPrefs.
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Scene
{
    public static GameController Load(int seed = 1)
    {
        PlayerPrefs.DeleteAll();
        Random.InitState(seed);
        Time.timeScale = 1;
        AudioListener.volume = 1;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Lanvano_TapTapController.AnswerPaidForTest(false);
        SceneManager.RegisterSceneLoader(index => SceneBuilder.Build());
        SceneManager.LoadScene(0);
        Engine.Seconds(3);
        return GameController.instance;
    }

    /// <summary>
    /// Runs a host command and plays 3 s, as the host does.
    /// </summary>
    public static string Run(params string[] commands)
    {
        foreach (string command in commands)
        {
            Commands.Run(command);
            Engine.Seconds(3);
        }
        return HostScreen.Render();
    }

    /// <summary>
    /// The board's rows as the host prints them, the top one first.
    /// </summary>
    public static string[] Board(string screen)
    {
        int size = GameController.instance.gameSize;
        return screen.Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.Length == size && l.All(c => ".PBXo+".Contains(c))).ToArray();
    }

    public static T Field<T>(string name) => HostScreen.Field<T>(GameController.instance, name);
}
