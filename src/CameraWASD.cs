using UnityEngine;

/// <summary>
/// A free camera that W, A, S and D move, put in place of CameraMovement when a level is finished.
/// </summary>
public class CameraWASD : MonoBehaviour {
    [SerializeField]
    float speed = 10;

    void Update() {
        float x = (Input.GetKey(KeyCode.D) ? 1 : 0) - (Input.GetKey(KeyCode.A) ? 1 : 0);
        float y = (Input.GetKey(KeyCode.W) ? 1 : 0) - (Input.GetKey(KeyCode.S) ? 1 : 0);
        transform.position += new Vector3(x, y, 0) * speed * Time.deltaTime;
    }
}
