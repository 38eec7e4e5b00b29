// Stand-in for Unity's Application: OpenURL prints the address in place of a browser; the network is reachable
// unless set otherwise.
namespace UnityEngine
{
    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            Debug.Log("Open URL: " + url);
        }
    }
}
