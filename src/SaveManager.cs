/*
 * Singleton component that keeps SaveData fields in one ES2 file, named SaveFilename followed by
 * Slot, and copies what it loads into GameManager. Start builds that file name and then loads, so
 * the Save and Load methods depend on Start having run first. Each Load method calls CheckDatas
 * before reading, which writes a default SaveData when the file is absent, so the reads find their
 * keys on a first run. Each per-field Save method opens its own writer on the same file and writes
 * one key, while SaveAll writes all four keys in one pass.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using System.IO;

public class SaveManager : MonoBehaviour {

    /// <summary>
    /// Appended to SaveFilename to give the file name, so "saved" with slot "0" gives "saved0".
    /// </summary>
    public string Slot = "0";

    public string SaveFilename ="saved";

    private string _savedFile = string.Empty;

	private static SaveManager m_Instance = null;

    /// <summary>
    /// Lazy lookup: reuses a SaveManager already in the scene, or instantiates the "SaveManager"
    /// prefab from Resources when there is none.
    /// </summary>
    public static SaveManager instance
    {
        get
        {
            if (m_Instance == null)
            {
				m_Instance = FindObjectOfType(typeof(SaveManager)) as SaveManager;
				if (m_Instance==null){
	                //on charge le Prefab depuis le dossier Resource
	                var inst = Resources.Load("SaveManager", typeof(SaveManager)) as SaveManager;
	                m_Instance = Instantiate(inst) as SaveManager; //on l'utilise
				}				
            }
            return m_Instance;
        }
    }


    void Start()
    {

		// Keeps this object across scene loads, so the file name built below stays with the
		// singleton.
		DontDestroyOnLoad(this);

        // Built through the singleton, e.g. "saved" + "0" gives "saved0".
        instance._savedFile = new StringBuilder(string.Empty).Append(instance.SaveFilename).Append(instance.Slot).ToString();

        // Writes into GameManager.instance, so GameManager must be resolvable when this runs.
        instance.LoadAll();
    }
	

    public void SaveBestScore(float[] bestScore)
    {
        // Writes only the BestScore key; Save() is called inside the using block so the key is
        // committed before the writer is disposed.
        using (ES2Writer writer = ES2Writer.Create(instance._savedFile))
        {
            writer.Write(bestScore, "BestScore");
            writer.Save();
        }
    }


    public void SaveLevelStars(List<int> levelStars)
    {

       // Uses the static ES2.Save with only the "LevelStars" key, not a writer on the slot file.
       ES2.Save(levelStars, "LevelStars");
    }

    public void SaveUnlockedLevels(int[] unlockedLevels)
    {
        using (ES2Writer writer = ES2Writer.Create(instance._savedFile))
        {
            writer.Write(unlockedLevels, "UnlockedLevels");
            writer.Save();
        }
    }

    public void SaveRemoveAd(bool removeAd)
    {
        using (ES2Writer writer = ES2Writer.Create(instance._savedFile))
        {
            writer.Write(removeAd, "RemoveAd");
            writer.Save();
        }
    }

    public void SaveInfinityBestScore(int infinityBestScore)
    {
        using (ES2Writer writer = ES2Writer.Create(instance._savedFile))
        {
            writer.Write(infinityBestScore, "InfinityBestScore");
            writer.Save();
        }
    }

    /// <summary>
    /// CheckDatas also calls this, with default data, to create the file the first time.
    /// </summary>
    public void SaveAll(SaveData sd)
    {
        using (ES2Writer writer = ES2Writer.Create(instance._savedFile))
        {
            writer.Write(sd.BestScore, "BestScore");
            writer.Write(sd.UnlockedLevels, "UnlockedLevels");
            writer.Write(sd.RemoveAd, "RemoveAd");
            writer.Write(sd.InfinityBestScore, "InfinityBestScore");
            writer.Save();
        }
    }

    /// <summary>
    /// Reads BestScore, UnlockedLevels and RemoveAd straight into GameManager.
    /// </summary>
    void LoadAll()
    {
        // Must come before the reader is created so a missing file is first filled with defaults.
        CheckDatas();

        using (ES2Reader reader = ES2Reader.Create(instance._savedFile))
        {
            GameManager.instance.BestScore = reader.ReadArray<float>("BestScore");
            GameManager.instance.UnlockedLevels = reader.ReadArray<int>("UnlockedLevels");
            GameManager.instance.RemoveAd = reader.Read<bool>("RemoveAd");
        }
    }

    public void LoadBestScore()
    {
        CheckDatas();
        using (ES2Reader reader = ES2Reader.Create(instance._savedFile))
        {
            GameManager.instance.BestScore = reader.ReadArray<float>("BestScore");
        }
    }

    public void LoadUnlockedLevels()
    {
        CheckDatas();
        using (ES2Reader reader = ES2Reader.Create(instance._savedFile))
        {
            GameManager.instance.UnlockedLevels = reader.ReadArray<int>("UnlockedLevels");
        }
    }

    public void LoadRemoveAd()
    {
        CheckDatas();
        using (ES2Reader reader = ES2Reader.Create(instance._savedFile))
        {
            GameManager.instance.RemoveAd = reader.Read<bool>("RemoveAd");
        }
    }

    /// <summary>
    /// Writes defaults only when the file does not exist; an existing file is left unchanged.
    /// </summary>
    void CheckDatas()
    {
        if (!ES2.Exists(instance._savedFile))
        {
            Debug.Log("Initial Saving");
            instance.SaveAll(new SaveData());
        }
    }

    public float[] CreateBestScore()
    {
        // One entry per level, each starting at 8000.
        float[] bestScore = new float[GameManager.instance.NbLevel];   
        
        for (int i = 0; i < bestScore.Length; i++)
        {
     
            bestScore[i] = 8000f; // init value
        }
        return bestScore;
    }

    public int[] CreateUnlockedLevels()
    {
        int[] unlockedLevels = new int[GameManager.instance.NbLevel];
        // Level 0 is marked 1 and every other level 0, so NbLevel 3 gives {1, 0, 0}; NbLevel must
        // be at least 1 or this index throws.
        unlockedLevels[0] = 1;
        for (int i = 1; i < unlockedLevels.Length; i++)
        {
            unlockedLevels[i] = 0;
        }
        return unlockedLevels;
    }
}
