/*
 * Serializable holder of a start local position and a 2D start speed.
 */
using UnityEngine;

[System.Serializable]
public class BeeNestBreakHoneySplash
{
	public Vector3 startLocalPosition;
	public Vector2 startSpeed;
}
