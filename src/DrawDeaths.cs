using UnityEngine;

/// <summary>
/// Marks where the player died, for the finish screen.
/// </summary>
public class DrawDeaths : MonoBehaviour {
    public static DrawDeaths instance;

    [SerializeField]
    GameObject deathMarker;

    void Awake() {
        instance = this;
    }

    public void Draw() {
        foreach (Vector2 position in PlayerMovement.Instance.deathPositions) {
            Instantiate(deathMarker, position, Quaternion.identity);
        }
    }
}
