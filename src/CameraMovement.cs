using UnityEngine;

/// <summary>
/// The main camera's movement, set up by CameraTrigger: autoscroll, a move to a position, or
/// following the player within the bounds; zoom and colour ease toward their targets.
/// </summary>
public class CameraMovement : MonoBehaviour {
    public static CameraMovement instance;

    public float max_x = 999999;
    public float max_y = 999999;
    public float min_x = -999999;
    public float min_y = -999999;
    public float fov = 5;
    public bool lockToPlayer = true;
    public bool lockX;
    public bool lockY;
    public Vector3 moveToPos;
    public bool reachedTarget = true;
    public Color targetColor;
    public Color defaultColor;
    public bool autoScroll;
    public Vector2 speed;
    public Vector2 autoScrollTarget;
    [SerializeField]
    float moveSpeed = 20;
    [SerializeField]
    float easing = 3;
    Camera _camera;

    void Awake() {
        instance = this;
        _camera = GetComponent<Camera>();
        defaultColor = _camera.backgroundColor;
        targetColor = defaultColor;
    }

    void LateUpdate() {
        Vector2 position = transform.position;
        if (autoScroll) {
            position = new Vector2(Mathf.MoveTowards(position.x, autoScrollTarget.x, speed.x * Time.deltaTime), Mathf.MoveTowards(position.y, autoScrollTarget.y, speed.y * Time.deltaTime));
        } else if (!reachedTarget) {
            position = Vector2.MoveTowards(position, moveToPos, moveSpeed * Time.deltaTime);
            reachedTarget = position.x == moveToPos.x && position.y == moveToPos.y;
        } else if (lockToPlayer) {
            Vector2 player = PlayerMovement.Instance.transform.position;
            // A locked axis holds still; both stay inside the bounds.
            position = new Vector2(Mathf.Clamp(lockX ? position.x : player.x, min_x, max_x), Mathf.Clamp(lockY ? position.y : player.y, min_y, max_y));
        }
        transform.position = new Vector3(position.x, position.y, -10);
        _camera.orthographicSize = Mathf.Lerp(_camera.orthographicSize, fov, easing * Time.deltaTime);
        _camera.backgroundColor = Color.Lerp(_camera.backgroundColor, targetColor, easing * Time.deltaTime);
    }
}
