/*
 * When the player enters this 2D trigger, switches the Boss singleton on or off and sends it to
 * bossPosition in both cases.
 */
using UnityEngine;

public class BossTrigger : MonoBehaviour
{
    [SerializeField] private bool enableBoss;
    [SerializeField] private Vector2 bossPosition;
    [SerializeField] private bool fire;
    [SerializeField] private float reload;
    [SerializeField] private int amountEachShot;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (enableBoss)
            {
                Boss.instance.Enable(true);
                
                Boss.instance.GoTo(bossPosition);

                // fire and reload are written only on the enabling path; the disabling path leaves
                // them as they are.
                Boss.instance.fire = fire;
                Boss.instance.reload = reload;
            }
            else
            {
                Boss.instance.Enable(false);

                Boss.instance.GoTo(bossPosition);
            }
        }
    }
}
