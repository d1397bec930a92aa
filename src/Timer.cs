/*
 * Counts the level's play time, starting from the time stored in the save for the current level
 * index, and shows it through FormatTime. It advances only while timing is on and the player is
 * unfrozen and has moved since spawning or respawning.
 */
using TMPro;
using UnityEngine;

public class Timer : MonoBehaviour
{
    public static Timer instance;

    bool timing = true;
    [HideInInspector]
    public float time;

    [SerializeField]
    TextMeshProUGUI timerText;

    void Awake() {
        instance = this;
    }

    void Start() {
        Level level = SaveLoadSystem.instance.Load(PlayerPrefs.GetInt("level"));
        time = level.time;
        SetDisplay();
        // This text replaces the formatted time until the first counted frame calls SetDisplay.
        timerText.text = "Move to start";
    }

    void Update() {
        // Counting also stops while the player is frozen, such as during death or pause, and after
        // a respawn until new input.
        if (PlayerMovement.Instance.freezeMovement || !PlayerMovement.Instance.startedMoving || !timing) {
            return;
        }
        time += Time.deltaTime;
        SetDisplay();
    }

    /// <summary>
    /// Gives hh:mm:ss.cc; for example 75.5 becomes "00:01:15.50". The time is rounded to
    /// hundredths first, then padded with a dot at position 8 and zeros up to 11 characters.
    /// </summary>
    public string FormatTime(float time) {
        time = Mathf.Round(time * 100) / 100;
        string timeString = "";
        if (Mathf.FloorToInt(time / 3600) < 10) {
            timeString += "0";
        }
        timeString += string.Format("{0}:", Mathf.FloorToInt(time / 3600));
        if (Mathf.FloorToInt(time / 60) % 60 < 10) {
            timeString += "0";
        }
        timeString += string.Format("{0}:", Mathf.FloorToInt(time / 60) % 60);
        if (Mathf.FloorToInt(time % 60) < 10) {
            timeString += "0";
        }
        timeString += string.Format("{0}", Mathf.Round((time % 60) * 100) / 100);
        // Fills in missing decimals: 75 gives "00:01:15", which is 8 characters, so a dot and two
        // zeros follow, while 75.5 needs only one zero.
        while (timeString.Length < 11) {
            if (timeString.Length == 8) {
                timeString += ".";
                continue;
            }
            timeString += "0";
        }
        return timeString;
    }

    void SetDisplay() {
        timerText.text = FormatTime(time);
    }

    public void StopTimer() {
        timing = false;
    }

    public void StartTimer() {
        timing = true;
    }
}
