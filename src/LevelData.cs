/*
 * Holds one level's bronze, silver and gold limits for time and deaths, and publishes them through
 * a static instance that Awake sets.
 */
using UnityEngine;

public class LevelData : MonoBehaviour
{
    public static LevelData instance;

    [Header("Times")]
    public float bronzeTime;
    public float silverTime;
    public float goldTime;
    [Space(5), Header("Deaths")]
    public int bronzeDeaths;
    public int silverDeaths;
    public int goldDeaths;

    void Awake() {
        instance = this;
    }
}
