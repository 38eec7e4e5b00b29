// Stand-in for Unity's ParticleSystem: no particles; isPlaying for 5 s of game time after Play;
// main.startColor and emission.rateOverTime keep what is set.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        const float duration = 5f;
        MinMaxGradient startColor;
        MinMaxCurve rateOverTime;
        bool playing;
        double playTime;

        public bool isPlaying => playing && Time.timeAsDouble - playTime < duration;
        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        public void Play()
        {
            playing = true;
            playTime = Time.timeAsDouble;
        }

        public void Stop()
        {
            playing = false;
        }

        public void Clear()
        {
            // No particles are simulated, so there are none to clear.
        }

        public struct MainModule
        {
            readonly ParticleSystem system;

            internal MainModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxGradient startColor
            {
                get { return system.startColor; }
                set { system.startColor = value; }
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system)
            {
                this.system = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return system.rateOverTime; }
                set { system.rateOverTime = value; }
            }
        }

        public struct MinMaxGradient
        {
            public Color color;

            public MinMaxGradient(Color color)
            {
                this.color = color;
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public static implicit operator MinMaxCurve(float constant) => new MinMaxCurve { constant = constant };
        }
    }
}
