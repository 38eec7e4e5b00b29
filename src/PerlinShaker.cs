using UnityEngine;
using DG.Tweening;

public static class PerlinShaker
{
    static PerlinShakerRunner runner;

    public static void ShakePosition(Transform target, Vector3 magnetude, float duration, float motion, bool isSexy, bool isUnscaledTime, Ease ease)
    {
        // Made at first use, and again after a scene reload destroyed it.
        if (runner == null)
        {
            runner = new GameObject("PerlinShaker").AddComponent<PerlinShakerRunner>();
        }

        runner.Shake(target, magnetude, duration, motion, isSexy, isUnscaledTime, ease);
    }
}
