/*
 * Spawns the prefab that a ParticleType indexes at a position and destroys the copy after lifetime
 * seconds. The enum's order must match the prefab array's order.
 */
using UnityEngine;

public enum ParticleType {
    Death,
    Dasher,
    ResetDash
}

public class Particles : MonoBehaviour {
    public static Particles instance;

    /// <summary>
    /// One prefab for each ParticleType, in its order.
    /// </summary>
    [SerializeField]
    GameObject[] particles;
    [SerializeField]
    float lifetime = 1.5f;

    void Awake() {
        instance = this;
    }

    public void PlayParticle(ParticleType type, Vector3 position) {
        Destroy(Instantiate(particles[(int)type], position, Quaternion.identity), lifetime);
    }
}
