using UnityEngine;

/// <summary>
/// A dasher: a dash that enters it goes on at this speed until the player touches a wall.
/// </summary>
public class Dashers : MonoBehaviour {
    public float speed = 10;
}
