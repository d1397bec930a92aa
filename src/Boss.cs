using UnityEngine;

/// <summary>
/// Set up by BossTrigger. While shown and firing it shoots at the player every reload seconds; its
/// projectiles sit on the death layer.
/// </summary>
public class Boss : MonoBehaviour {
    public static Boss instance;

    public bool fire;
    public float reload;
    [SerializeField]
    float speed = 5;
    [SerializeField]
    GameObject projectile;
    [SerializeField]
    float projectileSpeed = 10;
    [SerializeField]
    float projectileLifetime = 5;
    Vector2 _target;
    float _reloadTimer;

    void Awake() {
        instance = this;
        _target = transform.position;
    }

    /// <summary>
    /// Shows or hides the boss, its sprite and collider; a hidden boss stops firing.
    /// </summary>
    public void Enable(bool enable) {
        GetComponent<SpriteRenderer>().enabled = enable;
        GetComponent<Collider2D>().enabled = enable;
        if (!enable) {
            fire = false;
        }
    }

    public void GoTo(Vector2 position) {
        _target = position;
    }

    void Update() {
        transform.position = Vector2.MoveTowards(transform.position, _target, speed * Time.deltaTime);
        _reloadTimer -= Time.deltaTime;
        if (!fire || !GetComponent<SpriteRenderer>().enabled || _reloadTimer > 0) {
            return;
        }
        _reloadTimer = reload;
        Vector2 toPlayer = PlayerMovement.Instance.transform.position - transform.position;
        GameObject shot = Instantiate(projectile, transform.position, Quaternion.identity);
        shot.GetComponent<Rigidbody2D>().velocity = toPlayer.normalized * projectileSpeed;
        Destroy(shot, projectileLifetime);
    }
}
