/*
 * A cube that can be made a bonus block, which is Static and takes bonusColor, and that can flash
 * toward flashColor.
 */
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(Renderer))]
public class Block : Cube
{
    [SerializeField]
    Color normalColor = new Color(0.3f, 0.6f, 1f);
    [SerializeField]
    Color bonusColor = new Color(1f, 0.8f, 0.2f);
    [SerializeField]
    Color flashColor = Color.white;

    public bool isBonus;

    public void SetIsBonus(bool bonus)
    {
        isBonus = bonus;
        collideMode = bonus ? CollideMode.Static : CollideMode.Pushable;
        GetComponent<Renderer>().material.color = bonus ? bonusColor : normalColor;
    }

    public void DOFlash(int count, float duration)
    {
        Material material = GetComponent<Renderer>().material;
        Color baseColor = material.color;
        // t runs from 0 to count over duration, and |sin(πt)| peaks at each half step. For
        // example, count 2 gives two flashes that end back at baseColor.
        DOVirtual.Float(0, count, duration, t => material.color = Color.Lerp(baseColor, flashColor, Mathf.Abs(Mathf.Sin(t * Mathf.PI))));
    }
}
