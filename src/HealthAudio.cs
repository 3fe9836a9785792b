/*
 * Serializable data with no behavior: an AudioSource, health threshold, play flags, delay and
 * baloon chance.
 */
using UnityEngine;

[System.Serializable]
public class HealthAudio {

public bool played;
public float onHealthPct;
public AudioSource audio;

public bool playMoreThanOnce;
[Space(30)]
public float useDelay;
public GameObject baloon;
public float baloonChance;

}
