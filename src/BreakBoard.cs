/*
 * Each call marks the board broken once its MakeFall toggle fires. The alpha, sound and prefab
 * work runs only on the first call and when broken changes, not every frame. The alpha group whose
 * color matches this board's color is found once in the passed VColorGroupAlpha and then cached.
 */
using System;
using UnityEngine;

[Serializable]
public class BreakBoard
{
	public Color color;

	public ControlCGroupAlpha setAlphaGroup;

	public bool hasAlphaGroup;

	public MakeFall fall;

	public bool broken;

	public bool wasBroken;

	public bool settedFirstFrame;

	public AudioSource sound;

	public GameObject boardPrefab;

	public Vector3 boardVelocity;

	public Vector3 boardVelocityRnd;

	public Vector3 boardAngularVel;

	public Vector3 boardAngularVelRnd;

	public virtual void Update(VColorGroupAlpha boardAlpha)
	{
		if (fall.toggledTrue)
		{
			broken = true;
		}
		// The first call always passes, so an unbroken board gets its group alpha set to 1.
		if (!settedFirstFrame || wasBroken != broken)
		{
			settedFirstFrame = true;
			wasBroken = broken;
			if (!hasAlphaGroup)
			{
				for (int i = 0; i < boardAlpha.setAlphaGroups.Length; i++)
				{
					if (color == boardAlpha.setAlphaGroups[i].color)
					{
						setAlphaGroup = boardAlpha.setAlphaGroups[i];
						hasAlphaGroup = true;
						break;
					}
				}
			}
			if (!hasAlphaGroup)
			{
				return;
			}
			if (broken)
			{
				setAlphaGroup.alpha = 0;
				if (sound != null)
				{
					sound.Play();
				}
				if (!(boardPrefab == null))
				{
					GameObject board = UnityEngine.Object.Instantiate(boardPrefab);
					board.transform.position = fall.transform.position;
					Rigidbody[] bodies = board.transform.GetComponentsInChildren<Rigidbody>();
					for (int j = 0; j < bodies.Length; j++)
					{
						bodies[j].velocity = boardVelocity;
						// Vector3.Scale multiplies per axis, so each axis of boardVelocityRnd
						// bounds the random offset on that axis.
						bodies[j].velocity = bodies[j].velocity + Vector3.Scale(UnityEngine.Random.insideUnitSphere, boardVelocityRnd);
						bodies[j].AddTorque(Vector3.Scale(UnityEngine.Random.insideUnitSphere, boardAngularVelRnd));
					}
				}
			}
			else
			{
				setAlphaGroup.alpha = 1f;
			}
		}
	}
}
