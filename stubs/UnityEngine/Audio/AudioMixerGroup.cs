// Stand-in for Unity's AudioMixerGroup: the mixer it belongs to.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
        public AudioMixer audioMixer { get; } = new AudioMixer();
    }
}
