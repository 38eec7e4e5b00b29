// Replaces DOTween's DOVirtual: a tween of a bare value, and an eased value.
namespace DG.Tweening
{
    public static class DOVirtual
    {
        public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
        {
            return new Tweener(null, duration, null, t => onVirtualUpdate(from + (to - from) * t));
        }

        public static float EasedValue(float from, float to, float lifetimePercentage, Ease easeType)
        {
            return from + (to - from) * EaseCurve.Evaluate(easeType, lifetimePercentage);
        }
    }
}
