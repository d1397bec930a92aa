/*
 * Keeps one persistent SettingsManager and stores a Settings object as JSON under the PlayerPrefs
 * key "Settings". Awake seeds defaults on the first run, so later reads find a stored value; each
 * change reads the whole object, edits it and writes it back.
 */
using System;
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    public static SettingsManager instance;

    void Awake()
    {
        // The first instance becomes the singleton, and any later one destroys its own GameObject.
        if (instance == null)
        {
            instance = this;
        }

        if (instance != this)
        {
            Destroy(gameObject);
        }

        // The defaults turn particles, trails and instructions on and forced fps off, with fps 60.
        if (!PlayerPrefs.HasKey("Settings"))
        {
            Settings setting = new Settings(true, true, true, false, 60);
            PlayerPrefs.SetString("Settings", JsonUtility.ToJson(setting));
        }
        
        DontDestroyOnLoad(gameObject);
    }

    public void SetSettings(bool showParticles, bool showTrails, bool showInstructions, bool forceFps, int fps)
    {
        Settings setting = new Settings(showParticles, showTrails, showInstructions, forceFps, fps);

        PlayerPrefs.SetString("Settings", JsonUtility.ToJson(setting));
    }

    /// <summary>
    /// Deserializes a new object on each call, so edits to it are kept only after passing it to
    /// SetSettings.
    /// </summary>
    public Settings GetSettings()
    {
        return JsonUtility.FromJson<Settings>(PlayerPrefs.GetString("Settings"));
    }

    public void SetSettings(Settings settings)
    {
        PlayerPrefs.SetString("Settings", JsonUtility.ToJson(settings));
    }

    /// <summary>
    /// Parses value for the chosen field: bool.Parse accepts "true" or "false" in any case and
    /// int.Parse accepts a whole number, and both throw on other text before anything is saved. For
    /// example, (Fps, "144") stores fps 144.
    /// </summary>
    public void ChangeSetting(Setting setting, string value)
    {
        Settings set = GetSettings();
        switch (setting)
        {
            case Setting.ShowParticles:
                set.showParticles = bool.Parse(value);
                SetSettings(set);
                break;
            case Setting.ShowTrails:
                set.showTrails = bool.Parse(value);
                SetSettings(set);
                break;
            case Setting.ShowInstructions:
                set.showInstructions = bool.Parse(value);
                SetSettings(set);
                break;
            case Setting.ForceFps:
                set.forceFps = bool.Parse(value);
                SetSettings(set);
                break;
            case Setting.Fps:
                set.fps = int.Parse(value);
                SetSettings(set);
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(setting), setting, null);
        }
    }
}
