/*
 * Stores every level's progress as one JSON Save in PlayerPrefs, under "save-" plus the
 * currentGame string, using JsonUtility. Each write reads the whole save, changes one part and
 * writes it all back, so indexed writes expect a stored save whose level array is long enough.
 * Levels run from 0 to 29. The component keeps a single instance across scene loads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// A level's medal, from worse to better.
/// </summary>
public enum Medals {
    None,
    Bronze,
    Silver,
    Gold
}

[System.Serializable]
public class Level {
    public bool completed;
    public Medals medal;
    public bool hiddenCompleted;
    public int[] checkpoint;
    public bool[] collectedCollectables;
    public float time;

    public Level(bool completed, Medals medal, int[] checkpoint, bool hiddenCompleted = false, bool[] collectedCollectables = null, float time = 0) {
        this.completed = completed;
        this.medal = medal;
        this.hiddenCompleted = hiddenCompleted;
        this.checkpoint = checkpoint;
        // A null collectable array becomes three false entries.
        this.collectedCollectables = collectedCollectables ?? new bool[3];
        this.time = time;
    }
}

public class Save {
    public string saveVersion;
    public bool isEasyMode;
    public Level[] levels;

    public Save(bool isEasyMode, Level[] levels, string saveVersion) {
        this.isEasyMode = isEasyMode;
        this.levels = levels;
        this.saveVersion = saveVersion;
    }
}

public class SaveLoadSystem : MonoBehaviour
{
    public static SaveLoadSystem instance;

    [HideInInspector]
    public string prefName;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            // The key is fixed when the first instance wakes, so a later change to currentGame is
            // not seen by that instance.
            prefName = "save-" + PlayerPrefs.GetString("currentGame");
        }
        else if (instance != this)
        {
            // A second copy is destroyed, which keeps the first instance and its key.
            Destroy(gameObject);
        }

        DontDestroyOnLoad(gameObject);
    }

    public void Save(int level, bool completed, Medals medal, Vector2 checkpoint, bool alternateExit = false)
    {
        var save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));
        
        // Rounds the checkpoint, so (3.6, -1.2) becomes [4, -1]. The new entry has three
        // uncollected collectables and a time of 0, and alternateExit is stored as
        // hiddenCompleted.
        save.levels[level] = new Level(completed, medal, new []{Mathf.RoundToInt(checkpoint.x), Mathf.RoundToInt(checkpoint.y)}, alternateExit);

        PlayerPrefs.SetString(prefName, JsonUtility.ToJson(save));
    }

    public void Save(int level, Level _level)
    {
        var save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));

        save.levels[level] = _level;

        PlayerPrefs.SetString(prefName, JsonUtility.ToJson(save));
    }

    public Level Load(int level)
    {
        return JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName)).levels[level];
    }

    public Level[] LoadAll()
    {
        Save save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));
        // An empty level array is replaced with 30 blank levels, which are then read back one by
        // one, with each read parsing the stored JSON again.
        if (save.levels.Length == 0)
        {
            SaveBlank();
        }
        
        var levels = new List<Level>();

        for (var i = 0; i < 30; i++)
        {
            levels.Add(Load(i));
        }

        return levels.ToArray();
    }

    public void SaveBlank()
    {
        var levels = new List<Level>();

        // The blank save has easy mode off and the current Menu.saveVersion.
        var save = new Save(false, new Level[]{}, Menu.saveVersion);
        
        for (var i = 0; i < 30; i++)
        {
            levels.Add(new Level(false, Medals.None, new int[2], false));
            
            
        }

        save.levels = levels.ToArray();

        PlayerPrefs.SetString(prefName, JsonUtility.ToJson(save));
    }

    public string GetSaveVersion()
    {
        try
        {
            // Any exception while reading or parsing yields "no_save_version".
            return JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName)).saveVersion;
        }
        catch (Exception)
        {
            return "no_save_version";
        }
    }

    public void SetEasyMode(bool isEasyMode)
    {
        Save save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));
        save.isEasyMode = isEasyMode;
        PlayerPrefs.SetString(prefName, JsonUtility.ToJson(save));
    }

    public bool IsEasyMode()
    {
        Save save = JsonUtility.FromJson<Save>(PlayerPrefs.GetString(prefName));
        return save.isEasyMode;
    }
}
