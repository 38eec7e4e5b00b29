// The console host: does the Unity player's part. It loads the scene, then reads commands, one a line; after each it
// plays 3 s of frames and prints the screen. End of input is quit.
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static void Main()
    {
        SceneManager.RegisterSceneLoader(index => SceneBuilder.Build());
        SceneBuilder.Build();
        Engine.Seconds(3);
        System.Console.WriteLine(HostScreen.Render());
        string line;
        while ((line = System.Console.ReadLine()) != null)
        {
            System.Console.WriteLine("> " + line.Trim());
            if (!Commands.Run(line))
            {
                break;
            }
            Engine.Seconds(3);
            System.Console.WriteLine(HostScreen.Render());
        }
    }
}
