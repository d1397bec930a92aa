using UnityEngine;

/// <summary>
/// The level's weather: PlayerMovement adds the wind to the player's velocity, and while snowing a
/// flake falls from above the camera's view every snowParticleSpawnRate seconds.
/// </summary>
public class Environment : MonoBehaviour {
    public static Environment instance;

    public Vector2 windDirection;
    public bool snowing;
    public float snowParticleSpawnRate = 0.1f;
    [SerializeField]
    GameObject snowFlake;
    [SerializeField]
    float fallSpeed = 2;
    [SerializeField]
    float lifetime = 10;
    float _spawnTimer;

    void Awake() {
        instance = this;
    }

    void Update() {
        if (!snowing) {
            return;
        }
        _spawnTimer -= Time.deltaTime;
        if (_spawnTimer > 0) {
            return;
        }
        _spawnTimer = snowParticleSpawnRate;
        Camera cam = Camera.main;
        float halfWidth = cam.orthographicSize * cam.aspect;
        Vector2 position = new Vector2(cam.transform.position.x + Random.Range(-halfWidth, halfWidth), cam.transform.position.y + cam.orthographicSize + 1);
        GameObject flake = Instantiate(snowFlake, position, Quaternion.identity);
        flake.GetComponent<Rigidbody2D>().velocity = new Vector2(windDirection.x, windDirection.y - fallSpeed);
        Destroy(flake, lifetime);
    }
}
