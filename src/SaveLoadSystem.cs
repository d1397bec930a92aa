using UnityEngine;

[System.Serializable]
public class Level {
    public bool completed;
    public Medals medal;
    public bool hiddenCompleted;
    /// <summary>
    /// A null collectables array becomes three false slots, one per level collectable.
    /// </summary>
    public int[] checkpoint;
    public bool[] collectedCollectables;
    public float time;

    public Level(bool completed, Medals medal, int[] checkpoint, bool hiddenCompleted = false, bool[] collectedCollectables = null, float time = 0) {
        this.completed = completed;
        this.medal = medal;
        this.hiddenCompleted = hiddenCompleted;
        this.checkpoint = checkpoint;
        // A null collectables array is replaced with three false slots, one per level collectable.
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
