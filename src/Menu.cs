using UnityEngine;

/// <summary>
/// The main menu. SaveLoadSystem stamps a new save with saveVersion; a save with another version is
/// replaced by a blank one when a game starts.
/// </summary>
public class Menu : MonoBehaviour {
    public static string saveVersion = "1";
}
