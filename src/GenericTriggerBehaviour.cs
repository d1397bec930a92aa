/*
 * Calls RunEnter when the player enters this 2D trigger and RunExit when it leaves; each of the
 * two writes a warning to the Unity log.
 */
using UnityEngine;

public class GenericTriggerBehaviour : MonoBehaviour
{
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player")) {
            RunEnter();
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player")) {
            RunExit();
        }
    }
    
    void RunEnter()
    {
        Debug.LogWarning("RunEnter() not implemented");
    }
    
    void RunExit()
    {
        Debug.LogWarning("RunExit() not implemented");
    }
}
