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
		bool flag = false;
		bool flag2 = false;
		if (sideMovementAnimation != null)
		{
			if (sideMovementAnimation.almostFalling.current)
			{
				flag = true;
			}
			if (sideMovementAnimation.IsPushing())
			{
				flag2 = true;
			}
		}
		// The countdown only runs on the ground while almost falling, pushing or forced; otherwise
		// it is reset. In the air it holds its value.
		if (isGrounded.isGrounded)
		{
			if (!flag && !flag2 && !(Time.time < forceSweatDropUntil))
			{
				currentEmitWait = emitWait;
			}
			else
			{
				currentEmitWait -= Time.deltaTime;
			}
		}
		if (!(currentEmitWait >= 0f) && !(Time.time <= nextEmitTime))
		{
			int num = currentSide;
			float num2 = emitRate;
			float num3 = emitRateRandomness;
			// When almost falling or forced, drops alternate sides and come at twice the rate with
			// half the randomness.
			if (flag || !(Time.time >= forceSweatDropUntil))
			{
				if (toggleSide)
				{
					num *= -1;
				}
				toggleSide = !toggleSide;
				num2 *= 2f;
				num3 *= 0.5f;
			}
			GameObject gameObject = UnityEngine.Object.Instantiate(sweatDropPrefab);
			gameObject.transform.position = base.transform.position + new Vector3(emitPosition.x * (float)num, emitPosition.y, emitPosition.z) + UnityEngine.Random.insideUnitSphere * emitRadius;
			((RandomProjectile)gameObject.GetComponent(typeof(RandomProjectile))).side = num;
			// Wait until the next drop: e.g. rate 2 with randomness 0.5 gives 0.5 to 1 seconds.
			nextEmitTime = Time.time + 1f / num2 + UnityEngine.Random.value * num3;
		}
	}
}
