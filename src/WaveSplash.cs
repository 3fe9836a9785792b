/*
 * Holds a splash's position, start time and size as serializable plain data.
 */
using System;
using UnityEngine;

[Serializable]
public class WaveSplash
{
	public float position;
	public float startTime;
	public float size;
}
