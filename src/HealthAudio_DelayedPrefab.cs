/*
 * Serializable data with no behavior: a prefab paired with an onTime value.
 */
using UnityEngine;

[System.Serializable]
public class HealthAudio_DelayedPrefab {
public GameObject prefab;
public float onTime;
}
