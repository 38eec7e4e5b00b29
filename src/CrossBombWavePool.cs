using System.Collections.Generic;
using UnityEngine;

public static class CrossBombWavePool
{
    // A wave is free when it has stopped; waves destroyed by a scene reload are dropped.
    static List<ParticleSystem> pool = new List<ParticleSystem>();

    public static void CrossBombExpode(Vector3 position, Transform parent)
    {
        pool.RemoveAll(p => p == null);

        ParticleSystem wave = pool.Find(p => !p.isPlaying);
        if (wave == null)
        {
            wave = Object.Instantiate(Resources.Load<ParticleSystem>("CrossBombWave"));
            wave.gameObject.SetActive(true);
            pool.Add(wave);
        }

        wave.transform.SetParent(parent);
        wave.transform.position = position;
        wave.Play();
    }
}
