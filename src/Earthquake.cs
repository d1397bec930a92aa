using System.Collections;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Knocks out the level's blocks one by one once started; PlayerDead stops it and puts them back.
/// </summary>
public class Earthquake : MonoBehaviour {
    public static Earthquake instance;

    [SerializeField]
    GameObject[] blocks;
    [SerializeField]
    float interval = 2;
    bool _started;

    void Awake() {
        instance = this;
    }

    /// <summary>
    /// Starts the destruction; a second call while it runs does nothing.
    /// </summary>
    public void Destruction() {
        if (_started) {
            return;
        }
        _started = true;
        StartCoroutine(KnockOutBlocks());
    }

    public void PlayerDead() {
        StopAllCoroutines();
        _started = false;
        foreach (GameObject block in blocks) {
            block.SetActive(true);
        }
    }

    IEnumerator KnockOutBlocks() {
        while (true) {
            yield return new WaitForSeconds(interval);
            GameObject[] standing = blocks.Where(b => b.activeSelf).ToArray();
            if (standing.Length == 0) {
                yield break;
            }
            standing[Random.Range(0, standing.Length)].SetActive(false);
        }
    }
}
