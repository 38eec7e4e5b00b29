// Test helper: a fresh scene as the host loads it, with a repeatable board and empty PlayerPrefs.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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

    public static void SetField(string name, object value)
    {
        typeof(GameController).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(GameController.instance, value);
    }

    /// <summary>
    /// Calls a method of GameController by name; out arguments come back in args.
    /// </summary>
    public static object Call(string name, params object[] args)
    {
        MethodInfo method = typeof(GameController).GetMethods(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
            .First(m => m.Name == name && m.GetParameters().Length == args.Length);
        return method.Invoke(GameController.instance, args);
    }

    /// <summary>
    /// Lays the board out as the host prints it, top row first, through the game's own spawn methods.
    /// </summary>
    public static void Lay(params string[] rows)
    {
        Call("Clear");
        var player = Field<Player>("player");
        Field<List<Cube>>("allCube").Add(player);
        for (int y = 0; y < rows.Length; y++)
        {
            for (int x = 0; x < rows[y].Length; x++)
            {
                var c = new Coordinate(x, rows.Length - 1 - y);
                switch (rows[y][x])
                {
                    case 'P': player.MoveToCoordinate(c, true, 0); break;
                    case 'B': Call("SpawnBlockAtCoodinate", c, false); break;
                    case 'X': Call("SpawnBlockAtCoodinate", c, true); break;
                    case 'o': Call("SpawnBombAtCoodinate", c); break;
                    case '+': Call("SpawnCrossBombAtCoordinate", c); break;
                }
            }
        }
        Engine.Seconds(1);
    }

    /// <summary>
    /// What play writes to the console, or to the error output.
    /// </summary>
    public static string Logged(System.Action play, bool errors = false)
    {
        TextWriter console = errors ? System.Console.Error : System.Console.Out;
        System.Action<TextWriter> redirect = errors ? System.Console.SetError : System.Console.SetOut;
        var log = new StringWriter();
        redirect(log);
        try
        {
            play();
        }
        finally
        {
            redirect(console);
        }
        return log.ToString();
    }
}
