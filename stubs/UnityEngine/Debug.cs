// Stand-in for Unity's Debug: the console.
namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            System.Console.WriteLine(message);
        }

        public static void LogException(System.Exception exception)
        {
            System.Console.Error.WriteLine(exception);
        }
    }
}
