/*
 * Each shake runs as its own coroutine and offsets the target around a saved rest position, scaled
 * by a strength that eases from 1 to 0. origins keeps the rest position from a target's first
 * running shake, and shakeIds the id of the shake that now owns the target. A coroutine that finds
 * another id stops without touching the position, so only the newest shake restores origin and
 * removes the target from both maps.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

// Runs PerlinShaker's shakes; one shake a target, a new one replaces the one running.
public class PerlinShakerRunner : MonoBehaviour
{
    Dictionary<Transform, Vector3> origins = new Dictionary<Transform, Vector3>();
    Dictionary<Transform, int> shakeIds = new Dictionary<Transform, int>();
    int lastId;

    public void Shake(Transform target, Vector3 magnetude, float duration, float motion, bool isSexy, bool isUnscaledTime, Ease ease)
    {
        // A shake started during another keeps the first rest position, so overlapping shakes do
        // not drift it.
        if (!origins.ContainsKey(target))
        {
            origins[target] = target.localPosition;
        }

        lastId++;
        shakeIds[target] = lastId;
        StartCoroutine(ShakeRoutine(target, lastId, magnetude, duration, motion, isSexy, isUnscaledTime, ease));
    }

    IEnumerator ShakeRoutine(Transform target, int id, Vector3 magnetude, float duration, float motion, bool isSexy, bool isUnscaledTime, Ease ease)
    {
        Vector3 origin = origins[target];
        // A random seed gives each shake its own path through the noise.
        float seed = Random.Range(0f, 100f);
        float time = 0;

        // A duration of 0 or less skips the loop, so the target is reset at once and its entries
        // are removed.
        while (time < duration)
        {
            // Falls from 1 to 0 across the shake; with Linear, halfway gives 0.5.
            float strength = DOVirtual.EasedValue(1f, 0f, time / duration, ease);
            Vector3 offset;
            if (isSexy)
            {
                float t = seed + time * motion;
                // PerlinNoise gives about 0..1, which maps to -1..1. The three rows give each axis
                // its own path, and motion sets how fast the shake moves along them.
                offset = new Vector3(Mathf.PerlinNoise(t, 0.3f), Mathf.PerlinNoise(t, 10.6f), Mathf.PerlinNoise(t, 20.9f)) * 2f - Vector3.one;
            }
            else
            {
                // Without isSexy, every frame jumps to a fresh random offset.
                offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), Random.Range(-1f, 1f));
            }

            target.localPosition = origin + new Vector3(offset.x * magnetude.x, offset.y * magnetude.y, offset.z * magnetude.z) * strength;

            yield return null;

            // Checked after the yield, so a shake that has been replaced exits before it moves the
            // target again.
            if (!shakeIds.TryGetValue(target, out int current) || current != id)
            {
                yield break;
            }

            time += isUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime;
        }

        target.localPosition = origin;
        origins.Remove(target);
        shakeIds.Remove(target);
    }
}
