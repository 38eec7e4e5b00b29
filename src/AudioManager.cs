/*
 * Plays one-shot clips on one of two AudioSources, made on demand. The AudioOutput value is the
 * index into sources, so a new member needs the array grown to match.
 */
using UnityEngine;

public static class AudioManager
{
    public enum AudioOutput
    {
        Sfx,
        Voice
    }

    static AudioSource[] sources = new AudioSource[2];

    public static void PlaySFX(AudioClip clip, AudioOutput output)
    {
        GetSource(output).PlayOneShot(clip);
    }

    public static void PlaySFX(AudioClip[] clips, AudioOutput output)
    {
        // The integer Random.Range excludes its maximum, so any clip can be picked.
        PlaySFX(clips[Random.Range(0, clips.Length)], output);
    }

    static AudioSource GetSource(AudioOutput output)
    {
        int index = (int)output;

        // Made at first use, and again after a scene reload destroyed it.
        if (sources[index] == null)
        {
            sources[index] = new GameObject("AudioManager " + output).AddComponent<AudioSource>();
        }

        return sources[index];
    }
}
