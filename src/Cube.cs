/*
 * The base of the grid pieces: it holds a logical coordinate and a collide mode, and tweens its
 * transform to match. A move sets coordinate at once while the tween catches up, so game logic
 * reads the target cell even mid-animation. A pop-out hands the cube back to CubeObjectPool when
 * its shrink ends.
 */
using UnityEngine;
using DG.Tweening;

public class Cube : MonoBehaviour
{
    public enum CollideMode
    {
        Not,
        Static,
        Pushable
    }

    public Coordinate coordinate;
    /// <summary>
    /// Pushable unless a subclass changes it, as Bomb does in Awake and Block does in SetIsBonus.
    /// </summary>
    public CollideMode collideMode = CollideMode.Pushable;

    [SerializeField]
    float spawnDuration = 0.3f;

    public void MoveToCoordinate(Coordinate target, bool instant, float duration)
    {
        coordinate = target;

        if (instant)
        {
            transform.localPosition = target.ToVector3();
        }
        else
        {
            transform.DOLocalMove(target.ToVector3(), duration).SetEase(Ease.OutQuad);
        }
    }

    public void MoveToCoordinate(Coordinate target, AnimationCurve curve, float duration, float delay)
    {
        coordinate = target;
        // The coordinate changes now, but the visible move waits delay seconds.
        transform.DOLocalMove(target.ToVector3(), duration).SetEase(curve).SetDelay(delay);
    }

    public void PlaySpawnAnimation()
    {
        // A pooled cube may come back shrunk, squashed or sunk, with tweens still set on it.
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(1f, spawnDuration).SetEase(Ease.OutBack);
    }

    public void PlayPopOutAnimation(float duration, float delay)
    {
        // A pushed cube is inactive and may be popped again; PlaySpawnAnimation then restores its
        // scale.
        transform.DOScale(0f, duration).SetEase(Ease.InBack).SetDelay(delay).OnComplete(() => CubeObjectPool.Push(this));
    }
}
