using UnityEngine;

/// <summary>
/// A chaser on the death layer that, once started, moves toward the player until stopped.
/// </summary>
public class BossChase : MonoBehaviour {
    public static BossChase instance;

    [SerializeField]
    float speed = 5;
    bool _chasing;

    void Awake() {
        instance = this;
    }

    public void StartChase() {
        _chasing = true;
    }

    public void StopChase() {
        _chasing = false;
    }

    void Update() {
        if (_chasing) {
            transform.position = Vector2.MoveTowards(transform.position, PlayerMovement.Instance.transform.position, speed * Time.deltaTime);
        }
    }
}
