/*
 * Starts the BossChase singleton's chase when the player enters this 2D trigger with startChase
 * set, and stops it when the flag is clear.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class BossChaseTrigger : MonoBehaviour
{
    [SerializeField] private bool startChase;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (startChase)
            {
                BossChase.instance.StartChase();
            }
            else
            {
                BossChase.instance.StopChase();
            }
        }
    }
}
