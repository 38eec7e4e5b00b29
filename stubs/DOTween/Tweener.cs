// Replaces DOTween's Tweener: a tween of one value from where it starts to an end.
namespace DG.Tweening
{
    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, System.Action begin, System.Action<float> apply) : base(target, duration, begin, apply)
        {
        }
    }
}
