/*
 * Serializable data that pairs a spawn position with an integer spawn id.
 */
using System;
using UnityEngine;

[Serializable]
public class INTRO_Control_EnemyParticles
{
	public Vector3 spawnLocation;
	public int spawnID;
}
