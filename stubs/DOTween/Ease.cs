// Replaces DOTween's Ease: the eases the game names, and Linear.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutCubic,
        OutCubic,
        OutSine,
        InCirc,
        OutCirc,
        OutBack,
        InBack,
        OutElastic,
        OutBounce
    }
}
