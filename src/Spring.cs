/*
 * Tracks, for every object with a JumpSwim component, a recent peak height and derives a spring
 * value from it relative to this object's height. On each getTimer tick the list is rebuilt from
 * all JumpSwim objects in the scene, keeping any stored maxYPos for characters seen before. Update
 * raises each peak to the character's or this object's height, whichever is higher. It then lets
 * the peak sink back toward this object's height, faster when grounded. GetSpringVal reads the
 * result.
 */
using UnityEngine;
using System;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class JumpSpringChar
{
	public JumpSwim jumpSwim;

	public float maxYPos;

	public p isGrounded;
}

[Serializable]
public class Spring : MonoBehaviour
{
	public AudioSource jumpSound;

	public Timer getTimer;

	public JumpSpringChar[] jumpChars;

	public float restoreSpeedAir = 2f;

	public float restoreSpeedGround = 10f;

	public bool forceJump = true;

	public Collider col;

	public float verticalDuration;

	public virtual void GetJumpChars()
	{
		JumpSwim[] jumpSwims = UnityEngine.Object.FindObjectsOfType<JumpSwim>();
		UnityScript.Lang.Array newJumpChars = new UnityScript.Lang.Array();
		for (int i = 0; i < jumpSwims.Length; i++)
		{
			JumpSpringChar jumpSpringChar = new JumpSpringChar();
			jumpSpringChar.jumpSwim = jumpSwims[i];
			// Carries maxYPos over for characters already tracked, so a rebuild keeps their peak;
			// new characters start at 0.
			if (!RuntimeServices.EqualityOperator(jumpChars, null))
			{
				for (int j = 0; j < jumpChars.Length; j++)
				{
					if (jumpSwims[i] == jumpChars[j].jumpSwim)
					{
						jumpSpringChar.maxYPos = jumpChars[j].maxYPos;
						break;
					}
				}
			}
			// The grounded-state lookup starts at the JumpSwim's parent, which must exist.
			jumpSpringChar.isGrounded = jumpSpringChar.jumpSwim.transform.parent.GetComponentInChildren<p>();
			newJumpChars.Push(jumpSpringChar);
		}
		jumpChars = (JumpSpringChar[])newJumpChars.ToBuiltin(typeof(JumpSpringChar));
	}

	/// <summary>
	/// Returns the tracked peak above this object plus one, e.g. maxYPos 5 with this object at y 2
	/// gives 4; an untracked character gets 1, the same as a peak level with this object.
	/// </summary>
	public virtual float GetSpringVal(JumpSwim jumpSwim)
	{
		for (int i = 0; i < jumpChars.Length; i++)
		{
			if (RuntimeServices.EqualityOperator(jumpChars[i], null))
			{
				continue;
			}
			if (!(jumpChars[i].jumpSwim == null) && !(jumpChars[i].jumpSwim != jumpSwim))
			{
				return jumpChars[i].maxYPos - base.transform.position.y + 1f;
			}
		}
		return 1f;
	}

	public virtual void Start()
	{
		// A zero interval is replaced by 4 seconds before the first timer update.
		if (getTimer.every == 0)
		{
			getTimer.every = 4f;
		}
		if (col == null)
		{
			col = GetComponent<Collider>();
		}
	}

	public virtual void Update()
	{
		getTimer.Update();
		if (getTimer.current)
		{
			GetJumpChars();
		}
		for (int i = 0; i < jumpChars.Length; i++)
		{
			if (RuntimeServices.EqualityOperator(jumpChars[i], null) || jumpChars[i].jumpSwim == null)
			{
				continue;
			}
			jumpChars[i].maxYPos = Mathf.Max(jumpChars[i].maxYPos, jumpChars[i].jumpSwim.transform.position.y);
			// After this line maxYPos is never below this object's Y, and MoveTowards below only
			// approaches that Y, so the peak stays at or above it.
			jumpChars[i].maxYPos = Mathf.Max(jumpChars[i].maxYPos, base.transform.position.y);
			// With the defaults a grounded peak decays at 10 units per second versus 2 in the air,
			// e.g. a peak 3 units above settles in 0.3 s on the ground.
			if (jumpChars[i].isGrounded.isGrounded)
			{
				jumpChars[i].maxYPos = Mathf.MoveTowards(jumpChars[i].maxYPos, base.transform.position.y, Time.deltaTime * restoreSpeedGround);
			}
			else
			{
				jumpChars[i].maxYPos = Mathf.MoveTowards(jumpChars[i].maxYPos, base.transform.position.y, Time.deltaTime * restoreSpeedAir);
			}
		}
	}

	public virtual void OnDrawGizmosSelected()
	{
	}
}
