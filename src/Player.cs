/*
 * A cube that turns about y to face the direction it moves.
 */
using UnityEngine;
using DG.Tweening;

public class Player : Cube
{
    [SerializeField]
    float rotateDuration = 0.2f;

    public void PlayRotateAnimation(Coordinate dir)
    {
        // Up (+z) is 0 degrees, Right 90, Down 180, Left -90.
        float angle = dir.x * 90 + (dir.y < 0 ? 180 : 0);
        // Diagonals add both terms: (1, -1) gives 90 + 180 = 270.
        transform.DOLocalRotate(new Vector3(0, angle, 0), rotateDuration).SetEase(Ease.OutQuad);
    }
}
