/*
 * Sets a UI label's text instantly, with a scale pop, or by counting a number up over time. Each
 * setter stops a running count-up first, so two updates never fight over the label.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;

[RequireComponent(typeof(TMPro.TextMeshProUGUI))]
public class JuicyTextMeshPro : MonoBehaviour
{
    [SerializeField]
    float popScale = 1.3f;
    [SerializeField]
    float popDuration = 0.3f;

    TMPro.TextMeshProUGUI label;

    private void Awake()
    {
        label = GetComponent<TMPro.TextMeshProUGUI>();
    }

    public void SetTextInstant(string text)
    {
        // Without this, a running count-up would overwrite the new text on its next frame.
        StopAllCoroutines();
        label.text = text;
    }

    public void SetTextAnimation(string text)
    {
        SetTextInstant(text);

        transform.DOKill();
        // DOKill first, so a repeated pop restarts from popScale instead of mixing with the old
        // tween.
        transform.localScale = Vector3.one * popScale;
        transform.DOScale(1f, popDuration).SetEase(Ease.OutBack);
    }

    public void SetNumberAnimation(int target, float duration)
    {
        StopAllCoroutines();
        StartCoroutine(CountUp(target, duration));
    }

    IEnumerator CountUp(int target, float duration)
    {
        int from;
        // Counts from the label's current number; text that is not a number leaves from at 0.
        int.TryParse(label.text, out from);

        float time = 0;
        while (time < duration)
        {
            time += Time.deltaTime;
            // Mathf.Lerp clamps time/duration at 1, so the last frame shows exactly target; from
            // 10 to 20, halfway shows 15. A duration of 0 or less skips the loop and leaves the
            // label unchanged.
            label.text = Mathf.RoundToInt(Mathf.Lerp(from, target, time / duration)).ToString();
            yield return null;
        }
    }
}
