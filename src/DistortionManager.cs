using System.Collections.Generic;
using UnityEngine;

public static class DistortionManager
{
    // An effect is free when it has stopped; effects destroyed by a scene reload are dropped.
    static List<ParticleSystem> pool = new List<ParticleSystem>();

    public static void Play(Vector3 position)
    {
        pool.RemoveAll(p => p == null);

        ParticleSystem effect = pool.Find(p => !p.isPlaying);
        if (effect == null)
        {
            effect = Object.Instantiate(Resources.Load<ParticleSystem>("Distortion"));
            effect.gameObject.SetActive(true);
            pool.Add(effect);
        }

        effect.transform.position = position;
        effect.Play();
    }
}
