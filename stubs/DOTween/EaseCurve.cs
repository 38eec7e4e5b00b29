// Replaces DOTween's ease equations: maps a tween's progress 0..1 through an Ease.
namespace DG.Tweening
{
    static class EaseCurve
    {
        public static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad:
                    return t * t;
                case Ease.OutQuad:
                    return 1 - (1 - t) * (1 - t);
                case Ease.InOutCubic:
                    return t < 0.5f ? 4 * t * t * t : 1 - Cube(-2 * t + 2) / 2;
                case Ease.OutCubic:
                    return 1 - Cube(1 - t);
                case Ease.OutSine:
                    return (float)System.Math.Sin(t * System.Math.PI / 2);
                case Ease.InCirc:
                    return 1 - (float)System.Math.Sqrt(1 - t * t);
                case Ease.OutCirc:
                    return (float)System.Math.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.OutBack:
                    return 1 + 2.70158f * Cube(t - 1) + 1.70158f * (t - 1) * (t - 1);
                case Ease.InBack:
                    return 2.70158f * t * t * t - 1.70158f * t * t;
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : (float)(System.Math.Pow(2, -10 * t) * System.Math.Sin((t * 10 - 0.75) * (2 * System.Math.PI / 3)) + 1);
                case Ease.OutBounce:
                    return OutBounce(t);
                default:
                    return t;
            }
        }

        static float Cube(float x) => x * x * x;

        static float OutBounce(float t)
        {
            const float n = 7.5625f;
            const float d = 2.75f;
            if (t < 1 / d)
            {
                return n * t * t;
            }
            if (t < 2 / d)
            {
                t -= 1.5f / d;
                return n * t * t + 0.75f;
            }
            if (t < 2.5f / d)
            {
                t -= 2.25f / d;
                return n * t * t + 0.9375f;
            }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
