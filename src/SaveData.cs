/*
 * Holds the player's saved progress: per-level best scores, level unlock flags, the RemoveAd flag
 * and InfinityBestScore. The parameterless constructor builds first-run defaults through
 * SaveManager; the other constructor takes every field from its caller.
 */
using UnityEngine;


public class SaveData {

    public SaveData()
    {

        // Needs SaveManager.instance and GameManager.instance to be available, since the arrays
        // are sized from GameManager.instance.NbLevel.
        BestScore = SaveManager.instance.CreateBestScore();
        UnlockedLevels = SaveManager.instance.CreateUnlockedLevels();
        RemoveAd = false;
        InfinityBestScore = 0;
    }

    public SaveData(float[] bestScore, int[] unlockedLevels, bool removeAd, int infinityBestScore)
    {
        BestScore = bestScore;
        UnlockedLevels = unlockedLevels;
        RemoveAd = removeAd;
        InfinityBestScore = infinityBestScore;

    }

    public float[] BestScore { get; set; }
    public int[] UnlockedLevels { get; set; }
    public bool RemoveAd { get; set; }
    public int InfinityBestScore { get; set; }

}
