/*
 * Pushes wind and, optionally, snow settings onto the Environment singleton when the player enters
 * this 2D trigger.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class EnvironmentTrigger : MonoBehaviour
{
    [SerializeField] private Vector2 windDirection = Vector2.zero;

    /// <summary>
    /// FormerlySerializedAs makes Unity also load values serialized under keepPreviousSettings into
    /// this field.
    /// </summary>
    [FormerlySerializedAs("keepPreviousSettings")]
    [Header("Snow")]
    [SerializeField] private bool keepPreviousSnowSettings;
    [SerializeField] private bool snowing;

    [SerializeField] private float snowParticleSpawnRate = 0.1f;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            // Wind is set on every entry, even when the snow settings are kept.
            Environment.instance.windDirection = windDirection;
            if (!keepPreviousSnowSettings)
            {
                Environment.instance.snowing = snowing;
                Environment.instance.snowParticleSpawnRate = snowParticleSpawnRate;
            }
        }
    }
}
