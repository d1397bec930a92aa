/*
 * Reconfigures the CameraMovement singleton whenever the player enters this 2D trigger: bounds,
 * zoom and lock flags are overwritten on every entry, while a target position, a background color
 * and autoscroll are applied only when their flags are set.
 */
using UnityEngine;

public class CameraTrigger : MonoBehaviour
{
    /// <summary>
    /// All four bounds are copied on every entry, so a trigger whose bounds are left at the ±999999
    /// defaults passes those values on as they stand.
    /// </summary>
    [Header("Boundaries")] 
    [SerializeField] private float max_x = 999999;
    [SerializeField] private float max_y = 999999;
    [SerializeField] private float min_x = -999999;
    [SerializeField] private float min_y = -999999;
    
    [Space(10)]
    [Header("Zoom and Lock")]
    [SerializeField] private float fov = 5;
    public bool lockToPlayer;
    [SerializeField] private bool lockX;
    [SerializeField] private bool lockY;

    [Space(10)]
    [Header("Set Position")]
    [SerializeField] private bool setPosition;
    [SerializeField] private Vector2 position;

    [Space(10)]
    [Header("Color change")]
    [SerializeField] private bool changeColor;
    [SerializeField] private bool changeToDefault;
    [SerializeField] private Color color;

    [Space(10)] 
    [Header("Autoscroll")] 
    [SerializeField] private bool autoScroll;
    [SerializeField] private Vector2 speed;
    [SerializeField] private Vector2 target;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            CameraMovement.instance.max_y = max_y;
            CameraMovement.instance.max_x = max_x;
            CameraMovement.instance.min_y = min_y;
            CameraMovement.instance.min_x = min_x;
            CameraMovement.instance.fov = fov;
            CameraMovement.instance.lockX = lockX;
            CameraMovement.instance.lockY = lockY;
            CameraMovement.instance.lockToPlayer = lockToPlayer;
            if (setPosition)
            {
                // The target is given z -10, and reachedTarget is cleared so the new target is not
                // treated as already reached.
                CameraMovement.instance.moveToPos = new Vector3(position.x, position.y, -10);
                CameraMovement.instance.reachedTarget = false;
            }

            if (changeColor)
            {
                // changeToDefault takes precedence over the color field and restores the camera's
                // defaultColor.
                if(changeToDefault) CameraMovement.instance.targetColor = CameraMovement.instance.defaultColor;
                else CameraMovement.instance.targetColor = color;
            }

            // A trigger without autoScroll sets autoscroll to false, so entering any camera
            // trigger during an autoscroll section ends it.
            if (autoScroll)
            {
                CameraMovement.instance.autoScroll = true;
                CameraMovement.instance.speed = speed;
                CameraMovement.instance.autoScrollTarget = target;
            }
            else CameraMovement.instance.autoScroll = false;
        }
    }
}
