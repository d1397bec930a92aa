/*
 * Declares the player options that SettingsManager stores as JSON in PlayerPrefs, plus an enum
 * naming each option so it can be changed from text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One setting that SettingsManager.ChangeSetting changes from text.
/// </summary>
public enum Setting
{
    ShowParticles,
    ShowTrails,
    ShowInstructions,
    ForceFps,
    Fps
}

/// <summary>
/// Serializable with public fields so JsonUtility can write and read it; the constructor sets every
/// field.
/// </summary>
[Serializable]
public class Settings
{
    public bool forceFps;
    public bool showParticles = true;
    public bool showTrails = true;
    public bool showInstructions = true;
    public int fps = 60;

    public Settings(bool showParticles, bool showTrails, bool showInstructions, bool forceFps, int fps)
    {
        this.showParticles = showParticles;
        this.showTrails = showTrails;
        this.showInstructions = showInstructions;
        this.forceFps = forceFps;
        this.fps = fps;
    }
}
