// Stand-in for Unity's AudioListener: the master volume.
namespace UnityEngine
{
    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
