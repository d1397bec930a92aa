using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the Level to save for the current level from the saved one and the state of play, and
/// puts the player back where a level left from the pause menu was.
/// </summary>
public class LevelLoader : MonoBehaviour {
    public static LevelLoader instance;

    /// <summary>
    /// The level's three collectables, in the order of the save's slots.
    /// </summary>
    public GameObject[] collectables;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// A saved checkpoint other than (0, 0) is where the level was left from the pause menu.
    /// </summary>
    void Start() {
        int[] checkpoint = SaveLoadSystem.instance.Load(PlayerPrefs.GetInt("level")).checkpoint;
        if (checkpoint[0] != 0 || checkpoint[1] != 0) {
            Vector2 position = new Vector2(checkpoint[0], checkpoint[1]);
            PlayerMovement.Instance.transform.position = position;
            PlayerMovement.Instance.checkpoint = position;
        }
    }

    /// <summary>
    /// Scores as the finish screen does: collectables 0/20/50/100, time under the gold, silver or
    /// bronze time 100/50/20, deaths at or under them 100/50/20; 300 is gold, 150 silver, 60 bronze.
    /// Level 0 has no medal thresholds.
    /// </summary>
    public Medals CalculateMedal() {
        if (PlayerPrefs.GetInt("level") == 0) {
            return Medals.None;
        }
        LevelData data = LevelData.instance;
        float time = Timer.instance.time;
        int deaths = PlayerMovement.Instance.deathPositions.Count;
        float score = new float[] { 0, 20, 50, 100 }[collectables.Count(c => c.GetComponent<Collectable>().collected)];
        score += time < data.goldTime ? 100 : time < data.silverTime ? 50 : time < data.bronzeTime ? 20 : 0;
        score += deaths <= data.goldDeaths ? 100 : deaths <= data.silverDeaths ? 50 : deaths <= data.bronzeDeaths ? 20 : 0;
        return score >= 300 ? Medals.Gold : score >= 150 ? Medals.Silver : score >= 60 ? Medals.Bronze : Medals.None;
    }

    /// <summary>
    /// Finishing marks the level completed with the better medal and clears checkpoint and time;
    /// from the pause menu the checkpoint and time are kept for later. A collectable slot stays true
    /// once taken.
    /// </summary>
    public Level SaveLevel(bool alternateExit, bool paused) {
        Level saved = SaveLoadSystem.instance.Load(PlayerPrefs.GetInt("level"));
        bool[] collected = new bool[3];
        for (int i = 0; i < 3; i++) {
            collected[i] = saved.collectedCollectables[i] || collectables[i].GetComponent<Collectable>().collected;
        }
        if (paused) {
            Vector2 checkpoint = PlayerMovement.Instance.checkpoint;
            return new Level(saved.completed, saved.medal, new[] { Mathf.RoundToInt(checkpoint.x), Mathf.RoundToInt(checkpoint.y) }, saved.hiddenCompleted, collected, Timer.instance.time);
        }
        Medals medal = CalculateMedal();
        return new Level(true, medal > saved.medal ? medal : saved.medal, new int[2], saved.hiddenCompleted || alternateExit, collected);
    }

    /// <summary>
    /// Starts the level over: checkpoint (0, 0) and time 0, the rest as saved.
    /// </summary>
    public void ResetLevel() {
        int level = PlayerPrefs.GetInt("level");
        Level saved = SaveLoadSystem.instance.Load(level);
        SaveLoadSystem.instance.Save(level, new Level(saved.completed, saved.medal, new int[2], saved.hiddenCompleted, saved.collectedCollectables));
    }
}
