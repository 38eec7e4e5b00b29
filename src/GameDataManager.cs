/*
 * Keeps the best score and the total play time in PlayerPrefs.
 */
using UnityEngine;

public static class GameDataManager
{
    const string TopScoreKey = "TopScore";
    const string PlayDurationKey = "PlayDuration";

    public static int TopScore
    {
        get
        {
            return PlayerPrefs.GetInt(TopScoreKey, 0);
        }
    }

    public static void SetTopScore(int score)
    {
        // Only a higher score is stored; an equal or lower one is ignored.
        if (score > TopScore)
        {
            PlayerPrefs.SetInt(TopScoreKey, score);
        }
    }

    public static void AddPlayDuration(System.TimeSpan span)
    {
        // Adds to the stored total: 120 s stored plus a 1.5 min span gives 210.
        float seconds = PlayerPrefs.GetFloat(PlayDurationKey, 0f) + (float)span.TotalSeconds;
        PlayerPrefs.SetFloat(PlayDurationKey, seconds);
    }
}
