/*
 * On the player entering this 2D trigger, calls the Earthquake singleton's PlayerDead when
 * isStopEarthquake is set and its Destruction otherwise.
 */
using System;
using UnityEngine;
using UnityEngine.Tilemaps;
using Random = UnityEngine.Random;

public class EarthquakeTrigger : MonoBehaviour
{
    [SerializeField] private bool isStopEarthquake;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            if (isStopEarthquake)
            {
                Earthquake.instance.PlayerDead();
            }
            else
            {
                Earthquake.instance.Destruction();
            }
        }
    }
}
