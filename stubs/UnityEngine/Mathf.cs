// Stand-in for Unity's Mathf: RoundToInt rounds half to even, Lerp clamps, Sign(0) is 1, PerlinNoise is Perlin noise.
namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)System.Math.PI;
        static int[] permutation;

        public static int FloorToInt(float f) => (int)System.Math.Floor(f);
        public static int RoundToInt(float f) => (int)System.Math.Round(f);
        public static int Abs(int value) => System.Math.Abs(value);
        public static float Abs(float f) => System.Math.Abs(f);
        public static int Max(int a, int b) => System.Math.Max(a, b);
        public static float Max(float a, float b) => System.Math.Max(a, b);
        public static int Min(int a, int b) => System.Math.Min(a, b);
        public static float Min(float a, float b) => System.Math.Min(a, b);
        public static float Pow(float f, float p) => (float)System.Math.Pow(f, p);
        public static float Exp(float power) => (float)System.Math.Exp(power);
        public static float Sin(float f) => (float)System.Math.Sin(f);
        public static float Sign(float f) => f >= 0f ? 1f : -1f;
        public static int Clamp(int value, int min, int max) => value < min ? min : value > max ? max : value;
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0f, 1f);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Repeat(float t, float length) => Clamp(t - FloorToInt(t / length) * length, 0f, length);

        public static float Max(params float[] values)
        {
            // An empty array throws here; Unity's Mathf.Max returns 0 for no values.
            float max = values[0];
            foreach (float v in values)
            {
                max = System.Math.Max(max, v);
            }
            return max;
        }

        /// <summary>
        /// Gradient noise on a unit grid with a shuffled gradient table, about 0..1.
        /// </summary>
        public static float PerlinNoise(float x, float y)
        {
            if (permutation == null)
            {
                var order = new int[256];
                var rng = new System.Random(0);
                for (int i = 0; i < 256; i++)
                {
                    order[i] = i;
                }
                for (int i = 255; i > 0; i--)
                {
                    int j = rng.Next(i + 1);
                    (order[i], order[j]) = (order[j], order[i]);
                }
                permutation = new int[512];
                for (int i = 0; i < 512; i++)
                {
                    permutation[i] = order[i & 255];
                }
            }
            int xi = FloorToInt(x) & 255;
            int yi = FloorToInt(y) & 255;
            float xf = x - (float)System.Math.Floor(x);
            float yf = y - (float)System.Math.Floor(y);
            float u = Fade(xf);
            float v = Fade(yf);
            int aa = permutation[permutation[xi] + yi];
            int ab = permutation[permutation[xi] + yi + 1];
            int ba = permutation[permutation[xi + 1] + yi];
            int bb = permutation[permutation[xi + 1] + yi + 1];
            float x1 = LerpRaw(Gradient(aa, xf, yf), Gradient(ba, xf - 1, yf), u);
            float x2 = LerpRaw(Gradient(ab, xf, yf - 1), Gradient(bb, xf - 1, yf - 1), u);
            // Clamped to 0..1; Unity's PerlinNoise can return slightly below 0 or above 1.
            return Clamp01((LerpRaw(x1, x2, v) + 1f) * 0.5f);
        }

        static float Fade(float t) => t * t * t * (t * (t * 6 - 15) + 10);
        static float LerpRaw(float a, float b, float t) => a + (b - a) * t;

        static float Gradient(int hash, float x, float y)
        {
            switch (hash & 3)
            {
                case 0: return x + y;
                case 1: return -x + y;
                case 2: return x - y;
                default: return -x - y;
            }
        }
    }
}
