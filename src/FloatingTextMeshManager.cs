/*
 * Shows short-lived world-space text from a pool of TextMeshPro prefabs, reusing any that are
 * inactive. With autoPlay the text rises and fades, and it deactivates itself at the end, which
 * frees it for reuse.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public static class FloatingTextMeshManager
{
    const float riseHeight = 1.5f;
    const float floatDuration = 0.8f;

    // A text is free when inactive; texts destroyed by a scene reload are dropped.
    static List<TMPro.TextMeshPro> pool = new List<TMPro.TextMeshPro>();

    public static void SpawnFloatingTextMesh(string text, Color color, Vector3 position, float size, Transform parent, bool autoPlay)
    {
        pool.RemoveAll(t => t == null);

        TMPro.TextMeshPro textMesh = pool.Find(t => !t.gameObject.activeSelf);
        if (textMesh == null)
        {
            textMesh = Object.Instantiate(Resources.Load<TMPro.TextMeshPro>("FloatingTextMesh"));
            pool.Add(textMesh);
        }

        textMesh.transform.SetParent(parent);
        // Set after SetParent, so this is a world position whatever the parent is.
        textMesh.transform.position = position;
        textMesh.text = text;
        // Replacing the color also restores the alpha that a previous fade left at 0.
        textMesh.color = color;
        textMesh.fontSize = size;
        textMesh.gameObject.SetActive(true);

        // Without autoPlay the text stays active and is not reused until the caller deactivates
        // it.
        if (autoPlay)
        {
            // Rises 1.5 units over 0.8 s: spawned at y 2, it ends at 3.5.
            textMesh.transform.DOMoveY(position.y + riseHeight, floatDuration).SetEase(Ease.OutCubic);
            textMesh.DOFade(0, floatDuration).SetEase(Ease.InQuad).OnComplete(() => textMesh.gameObject.SetActive(false));
        }
    }
}
