// Stand-in for Unity's AudioLowPassFilter: keeps its cutoff frequency.
namespace UnityEngine
{
    public class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }
}
