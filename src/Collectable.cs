using UnityEngine;

/// <summary>
/// One of the level's three pickups. PlayerMovement undoes those taken since the checkpoint on death.
/// </summary>
public class Collectable : MonoBehaviour {
    public bool collected;

    /// <summary>
    /// A collected pickup is hidden; one that is not is shown.
    /// </summary>
    public void SetCollected(bool collected) {
        this.collected = collected;
        GetComponent<SpriteRenderer>().enabled = !collected;
    }

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.CompareTag("Player") && !collected) {
            SetCollected(true);
            PlayerMovement.Instance.collectedAfterCheck.Add(this);
        }
    }
}
