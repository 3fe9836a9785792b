/*
 * Lifts characters up a staircase volume so they follow a slope instead of dropping through it.
 * The stairCharacters array is built from inspector entries plus tagged objects, on Start and
 * whenever getCharsTimer fires. Each Update maps a character into the 0..1 space of its bounds and
 * uses its facing side to tell which half of the stair it is on. From that it computes minHeight,
 * eases the character's y up toward it while it is inside the bounds and alive, and resets the
 * character's state when it leaves.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class StairCollider : MonoBehaviour
{
	public StairCharacter[] stairCharacters;
	public bool invert;
	public Bounds bounds;
	public string[] tagList;
	public Timer getCharsTimer;
	public StairCharacter defaultVals;
	
	/// <summary>
	/// Entries whose character is null are dropped. Every object with a listed tag is then
	/// appended, unless StairHasObj finds it in the array as it stood before this call.
	/// </summary>
	public virtual void GetStairCharacters()
	{
		var list = new Array();
		for(var i = 0; i < stairCharacters.Length; i++)
			if(stairCharacters[i].character != null)
				list.Push(stairCharacters[i]);
		foreach(var tag in tagList)
		{
			var foundChars = GameObject.FindGameObjectsWithTag(tag);
			for(var j = 0; j < foundChars.Length; j++)
				if(!StairHasObj(foundChars[j]))
					list.Push(MakeNewStairChar(foundChars[j]));
		}
		stairCharacters = list.ToBuiltin(typeof(StairCharacter)) as StairCharacter[];
	}

	/// <summary>
	/// Components are looked up on obj and its children and any of them may be null, so Update
	/// checks each one before use. Every tuning field is copied from defaultVals, so all tagged
	/// characters start with the same stair settings.
	/// </summary>
	public virtual StairCharacter MakeNewStairChar(GameObject obj)
	{
		var character = new StairCharacter();
		character.character = obj.transform;
		character.characterHealth = obj.GetComponentInChildren<Health>();
		character.maxDeltaPos = obj.GetComponentInChildren<MaxRigidbodyDeltaPos>();
		character.sideMovementAnimation = obj.GetComponentInChildren<SideMovementAnimation>();
		character.isGrounded = obj.GetComponentInChildren<p>();
		character.rb = obj.GetComponentInChildren<Rigidbody>();
		character.sideMovement = obj.GetComponentInChildren<SideMovement>();
		character.groundAndle = obj.GetComponentInChildren<GroundAngle>();
		character.minHeight = defaultVals.minHeight;
		character.heightSpeed = defaultVals.heightSpeed;
		character.useGlobalBounds = defaultVals.useGlobalBounds;
		character.bounds = defaultVals.bounds;
		character.from = defaultVals.from;
		character.going = defaultVals.going;
		character.secondHalf = defaultVals.secondHalf;
		character.debug = defaultVals.debug;
		character.relativePos = defaultVals.relativePos;
		character.switchAt = defaultVals.switchAt;
		character.previousCharacterSide = defaultVals.previousCharacterSide;
		character.halfStairBias = defaultVals.halfStairBias;
		character.tag = obj.tag;
		character.name = obj.name;
		
		// Has the character's MovementAI run GetStairs; without that component only a log message
		// is written.
		var moveAI = obj.GetComponentInChildren<MovementAI>();
		if(moveAI != null)
			moveAI.GetStairs();
		else
			Debug.Log(obj.name + " does not have MovementAI.js to gather stairs.");
		
		return character;
	}

	public virtual bool StairHasObj(GameObject obj)
	{
		for(var i = 0; i < stairCharacters.Length; i++)
			if(stairCharacters[i].character == obj.transform)
				return true;
		return false;
	}

	public virtual void  Start ()
	{
		if(getCharsTimer.every == 0)
			getCharsTimer.every = 4;
		GetStairCharacters();
	}
	
	public virtual void  Update ()
	{
		getCharsTimer.Update();
		if(getCharsTimer.current)
			GetStairCharacters();
		for(var i = 0; i < stairCharacters.Length; i++)
		{
			if(stairCharacters[i].character == null)
				continue;
			
			// hasCharacter is still true from the last frame spent inside the bounds, so
			// stairsCancelAlmostFalling is raised and groundAndle.setZeroUntil is pushed 0.5 s
			// ahead.
			if(stairCharacters[i].hasCharacter)
			{
				if(stairCharacters[i].sideMovementAnimation != null)
					stairCharacters[i].sideMovementAnimation.stairsCancelAlmostFalling = true;
				if(stairCharacters[i].groundAndle != null)
					stairCharacters[i].groundAndle.setZeroUntil = Time.time + 0.5f;
			}
			
			var obj = stairCharacters[i].character;
			Bounds bounds;
			if(stairCharacters[i].useGlobalBounds)
				bounds = this.bounds;
			else
				bounds = stairCharacters[i].bounds;
			
			// minHeight is kept inside the vertical span of the bounds. When from is not Right, no
			// later step assigns it, so this clamped value is the lift target.
			stairCharacters[i].minHeight = Mathf.Clamp(stairCharacters[i].minHeight, bounds.min.y, bounds.max.y);
			
			// For center (0,0,0), size (10,4,2) and position (2.5,-1,0), x becomes 0.25+0.5 =
			// 0.75, and y becomes -0.25, or 0.25 when going Up. Both are clamped to 0..1 and z is
			// only divided. With invert set, x 0.75 becomes 0.25.
			stairCharacters[i].relativePos = obj.position - bounds.center;
			stairCharacters[i].relativePos.x = stairCharacters[i].relativePos.x/bounds.size.x;
			stairCharacters[i].relativePos.y = stairCharacters[i].relativePos.y/bounds.size.y;
			stairCharacters[i].relativePos.z = stairCharacters[i].relativePos.z/bounds.size.z;
			stairCharacters[i].relativePos.x = stairCharacters[i].relativePos.x + 0.5f;
			if(stairCharacters[i].going == Direction.Up)
				stairCharacters[i].relativePos.y = stairCharacters[i].relativePos.y + 0.5f;
			stairCharacters[i].relativePos.x = Mathf.Clamp01(stairCharacters[i].relativePos.x);
			stairCharacters[i].relativePos.y = Mathf.Clamp01(stairCharacters[i].relativePos.y);
			if(invert)
				stairCharacters[i].relativePos.x = 1-stairCharacters[i].relativePos.x;
			
			// charSide stays 0 without SideMovement and is negated under invert, so the side and
			// relativePos.x share the same mirrored frame.
			int charSide = 0;
			if(stairCharacters[i].sideMovement != null)
			{
				if(invert)
					charSide = -stairCharacters[i].sideMovement.currentSide;
				else
					charSide = stairCharacters[i].sideMovement.currentSide;
			}
			bool turnedArround = false;
			if(stairCharacters[i].previousCharacterSide != charSide)
				turnedArround = true;
			stairCharacters[i].previousCharacterSide = charSide;
			
			// In the second half, turning to side -1 sends the character back to the first half
			// and swaps Up with Down; any other going value is left unchanged.
			if(stairCharacters[i].secondHalf)
				if(turnedArround && charSide == -1)
				{
					stairCharacters[i].secondHalf = false;
					if(stairCharacters[i].going == Direction.Up)
						stairCharacters[i].going = Direction.Down;
					else if(stairCharacters[i].going == Direction.Down)
						stairCharacters[i].going = Direction.Up;
				}
			
			// Passing switchAt on side 1 enters the second half. Going Down, the first half lerps
			// from the top of the bounds to the centre and the second half from the bottom; going
			// Up reverses this. Lerp clamps relativePos.x*halfStairBias to 0..1, so with a bias of
			// 2 the target reaches the centre at x = 0.5.
			if(stairCharacters[i].going == Direction.Down)
			{
				if(stairCharacters[i].relativePos.x > stairCharacters[i].switchAt && charSide == 1)
					stairCharacters[i].secondHalf = true;
				if(!stairCharacters[i].secondHalf)
					{
					if(stairCharacters[i].from == Direction.Right)
						stairCharacters[i].minHeight = Mathf.Lerp(bounds.max.y, bounds.center.y, stairCharacters[i].relativePos.x*stairCharacters[i].halfStairBias);
					}
				else
					{
					if(stairCharacters[i].from == Direction.Right)
						stairCharacters[i].minHeight = Mathf.Lerp(bounds.min.y, bounds.center.y, stairCharacters[i].relativePos.x*stairCharacters[i].halfStairBias);
					}
				}
			
			if(stairCharacters[i].going == Direction.Up)
			{
				if(stairCharacters[i].relativePos.x > stairCharacters[i].switchAt && charSide == 1)
					stairCharacters[i].secondHalf = true;
				if(!stairCharacters[i].secondHalf)
					{
					if(stairCharacters[i].from == Direction.Right)
						stairCharacters[i].minHeight = Mathf.Lerp(bounds.min.y, bounds.center.y, stairCharacters[i].relativePos.x*stairCharacters[i].halfStairBias);
					}
				else
					{
					if(stairCharacters[i].from == Direction.Right)
						stairCharacters[i].minHeight = Mathf.Lerp(bounds.max.y, bounds.center.y, stairCharacters[i].relativePos.x*stairCharacters[i].halfStairBias);
					}
				}
			
			// A dead character skips both branches, so hasCharacter, gravity and direction keep
			// their values from its last living frame.
			bool charDead = false;
			if(stairCharacters[i].characterHealth != null)
				if(stairCharacters[i].characterHealth.health <= 0)
					charDead = true;
			if(!charDead)
				if(bounds.Contains (obj.position))
				{
					stairCharacters[i].hasCharacter = true;
					// Below the target height, vertical velocity is cancelled and gravity turned
					// off, while grounding is forced so the character is not treated as falling.
					// Each step is skipped when rb or isGrounded is missing.
					if(obj.position.y < stairCharacters[i].minHeight)
					{
						if(stairCharacters[i].rb != null)
						{
							var vel = stairCharacters[i].rb.velocity;
							vel.y = 0;
							stairCharacters[i].rb.velocity = vel;
							stairCharacters[i].rb.useGravity = false;
						}
						if(stairCharacters[i].isGrounded != null)
							stairCharacters[i].isGrounded.forceGroundUntil = Time.time + 0.4f;
					}
					else if(stairCharacters[i].rb != null)
						stairCharacters[i].rb.useGravity = true;
					
					// y is eased toward minHeight and never lowered. For example, y 0, minHeight
					// 1, deltaTime 0.02 and heightSpeed 10 give t = 0.2, so the new y is 0.2.
					var newY = Mathf.Max(stairCharacters[i].minHeight, obj.position.y);
					
					var lerpNewY = Mathf.Lerp(obj.position.y, newY, Time.deltaTime*stairCharacters[i].heightSpeed);
					var lerpNewPos = obj.position;
					lerpNewPos.y = lerpNewY;
					obj.position = lerpNewPos;
					if(stairCharacters[i].maxDeltaPos != null)
						stairCharacters[i].maxDeltaPos.disableUntil = Time.time + 0.5f;
				}
				else
				{
					// On leaving, gravity is restored and the next direction is chosen by height:
					// below the centre means Up, otherwise Down.
					stairCharacters[i].hasCharacter = false;
					if(stairCharacters[i].rb != null)
						stairCharacters[i].rb.useGravity = true;
					stairCharacters[i].secondHalf = false;
					if(obj.position.y < bounds.center.y)
						stairCharacters[i].going = Direction.Up;
					else
						stairCharacters[i].going = Direction.Down;
				}
		}
	}
	
	public virtual void  OnDrawGizmosSelected ()
	{
		
	}
}
