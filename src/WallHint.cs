/*
 * Flashes wall renderers to litColor and fades them to clear.
 */
using UnityEngine;
using DG.Tweening;

public class WallHint : MonoBehaviour
{
    [SerializeField]
    Renderer upWall;
    [SerializeField]
    Renderer downWall;
    [SerializeField]
    Renderer leftWall;
    [SerializeField]
    Renderer rightWall;
    [SerializeField]
    Color litColor = Color.white;
    [SerializeField]
    float fadeDuration = 0.5f;

    public void FadeWall(Coordinate dir)
    {
        // The checks are separate, so a diagonal such as (1, 1) lights the up and right walls, and
        // (0, 0) lights none.
        if (dir.y > 0)
        {
            Fade(upWall);
        }
        if (dir.y < 0)
        {
            Fade(downWall);
        }
        if (dir.x < 0)
        {
            Fade(leftWall);
        }
        if (dir.x > 0)
        {
            Fade(rightWall);
        }
    }

    public void FadeAllWall()
    {
        Fade(upWall);
        Fade(downWall);
        Fade(leftWall);
        Fade(rightWall);
    }

    void Fade(Renderer wall)
    {
        Material material = wall.material;
        // Reading wall.material gives the renderer its own material instance. DOKill stops that
        // instance's running fade, so a repeat flash starts again from litColor.
        material.DOKill();
        material.color = litColor;
        material.DOColor(Color.clear, fadeDuration).SetEase(Ease.OutQuad);
    }
}
