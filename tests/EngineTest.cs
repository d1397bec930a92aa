using UnityEngine;
using Xunit;

// The engine stand-in is one static world, so the tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty scene and no saved prefs.
/// </summary>
public abstract class EngineTest {
    protected EngineTest() {
        Host.Reset();
        PlayerPrefs.DeleteAll();
    }

    protected static PlayerMovement Player => PlayerMovement.Instance;

    protected static Vector3 At => Player.transform.position;

    protected static void Run(int frames, params KeyCode[] keys) {
        Host.Hold(keys);
        Host.Frame(frames);
    }

    /// <summary>
    /// Starts level 1 as the example does and puts the player on the floor at x.
    /// </summary>
    protected static void StartAt(float x, float y = 1) {
        Level1.StartGame();
        Player.transform.position = new Vector3(x, y, 0);
    }
}
