/*
 * Emits sweat drop prefabs near the character. On the ground, currentEmitWait counts down while
 * the character is almost falling, pushing or forced by forceSweatDropUntil, and resets to
 * emitWait otherwise; so sweating starts after emitWait seconds of strain, and nextEmitTime spaces
 * the drops. Forced or almost-falling drops alternate sides and come twice as often with half the
 * randomness.
 */
using UnityEngine;
using System;

[Serializable]
public class SweatDropsParticles : MonoBehaviour
{
	public Vector3 emitPosition;

	public float emitRadius;

	public GameObject sweatDropPrefab;

	public float emitRate;

	public float emitRateRandomness;

	public float emitWait;

	public float currentEmitWait;

	public float nextEmitTime;

	public SideMovementAnimation sideMovementAnimation;

	public SideMovement sideMovement;

	public p isGrounded;

	public bool toggleSide;

	public float forceSweatDropUntil;

	public bool useRoot = true;

	public Transform charRoot;

	public virtual void Start()
	{
		if (useRoot)
		{
			charRoot = transform.root;
		}
		// Looked up from the root, or from a preassigned charRoot when useRoot is off.
		sideMovementAnimation = (SideMovementAnimation)charRoot.GetComponentInChildren(typeof(SideMovementAnimation));
		sideMovement = (SideMovement)charRoot.gameObject.GetComponentInChildren(typeof(SideMovement));
		isGrounded = (p)charRoot.GetComponentInChildren(typeof(p));
		currentEmitWait = emitWait;
	}

	public virtual void LateUpdate()
	{
		int currentSide = 1;
		if (sideMovement != null)
		{
			currentSide = sideMovement.currentSide;
		}
		bool almostFalling = false;
		bool pushing = false;
		if (sideMovementAnimation != null)
		{
			if (sideMovementAnimation.almostFalling.current)
			{
				almostFalling = true;
			}
			if (sideMovementAnimation.IsPushing())
			{
				pushing = true;
			}
		}
		if (isGrounded.isGrounded)
		{
			if (!almostFalling && !pushing && !(Time.time < forceSweatDropUntil))
			{
				currentEmitWait = emitWait;
			}
			else
			{
				currentEmitWait -= Time.deltaTime;
			}
		}
		// Emits once currentEmitWait has gone negative and the spacing delay has passed; in the
		// air the countdown holds its value.
		if (!(currentEmitWait >= 0f) && !(Time.time <= nextEmitTime))
		{
			int side = currentSide;
			float rate = emitRate;
			float randomness = emitRateRandomness;
			// toggleSide flips on each such drop, so the sides go current, opposite, current, and
			// so on.
			if (almostFalling || !(Time.time >= forceSweatDropUntil))
			{
				if (toggleSide)
				{
					side *= -1;
				}
				toggleSide = !toggleSide;
				rate *= 2f;
				randomness *= 0.5f;
			}
			GameObject sweatDrop = UnityEngine.Object.Instantiate(sweatDropPrefab);
			// emitPosition.x is mirrored by side, and the offset uses world axes rather than the
			// object's rotation.
			sweatDrop.transform.position = base.transform.position + new Vector3(emitPosition.x * side, emitPosition.y, emitPosition.z) + UnityEngine.Random.insideUnitSphere * emitRadius;
			((RandomProjectile)sweatDrop.GetComponent(typeof(RandomProjectile))).side = side;
			// Example: rate 4 and randomness 0.2 give a gap between 0.25 and 0.45 seconds.
			nextEmitTime = Time.time + 1f / rate + UnityEngine.Random.value * randomness;
		}
	}
}
