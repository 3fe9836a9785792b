/*
 * Pins chosen axes of an object's position, rotation and scale to the values it had when Start
 * ran. Start records every axis, reading position and rotation in local or world space per axis
 * and scale always locally. ApplyLock rewrites only the axes whose enableLock is set, in position,
 * rotation, scale order. The update, lateUpdate and fixedUpdate flags pick which Unity callbacks
 * call ApplyLock, and more than one may be on.
 */
using UnityEngine;

/// <summary>
/// Settings for one axis: whether it is locked, the value to hold, and whether that value is local
/// or world.
/// </summary>
[System.Serializable]
public class LockTransformValue
{
	public bool enableLock;
	/// <summary>
	/// Start overwrites this with the object's current value, so a value set in the inspector is
	/// not kept.
	/// </summary>
	public float defaut;
	/// <summary>
	/// Ignored for scale, which is always read and written as localScale.
	/// </summary>
	public Space space = Space.World;
}

/// <summary>
/// Groups the x, y and z settings for one transform property.
/// </summary>
[System.Serializable]
public class LockTransformGroup
{
	public LockTransformValue xLock;
	public LockTransformValue yLock;
	public LockTransformValue zLock;
}

[System.Serializable]
public class LockTransform : MonoBehaviour
{
	public LockTransformGroup lockPosition;
	public LockTransformGroup lockRotation;
	public LockTransformGroup lockScale;
	
	/// <summary>
	/// Each enabled callback reapplies the lock. LateUpdate runs after all Update calls, so it can
	/// undo changes made there.
	/// </summary>
	public bool update;
	public bool lateUpdate;
	public bool fixedUpdate;
	
	/// <summary>
	/// ApplyLock needs these targets, so Start must run first. Each axis records the reading for
	/// its own space, and exactly one of the two checks matches because Space has only Self and
	/// World.
	/// </summary>
	public virtual void Start (){
		if (lockPosition.xLock.space == Space.Self) lockPosition.xLock.defaut = transform.localPosition.x;
		if (lockPosition.xLock.space == Space.World) lockPosition.xLock.defaut = transform.position.x;
		
		if (lockPosition.yLock.space == Space.Self) lockPosition.yLock.defaut = transform.localPosition.y;
		if (lockPosition.yLock.space == Space.World) lockPosition.yLock.defaut = transform.position.y;
		
		if (lockPosition.zLock.space == Space.Self) lockPosition.zLock.defaut = transform.localPosition.z;
		if (lockPosition.zLock.space == Space.World) lockPosition.zLock.defaut = transform.position.z;
		
		
		// Rotation targets are Euler angles as Unity reports them, in the 0 to 360 range.
		if (lockRotation.xLock.space == Space.Self) lockRotation.xLock.defaut = transform.localEulerAngles.x;
		if (lockRotation.xLock.space == Space.World) lockRotation.xLock.defaut = transform.eulerAngles.x;
		
		if (lockRotation.yLock.space == Space.Self) lockRotation.yLock.defaut = transform.localEulerAngles.y;
		if (lockRotation.yLock.space == Space.World) lockRotation.yLock.defaut = transform.eulerAngles.y;
		
		if (lockRotation.zLock.space == Space.Self) lockRotation.zLock.defaut = transform.localEulerAngles.z;
		if (lockRotation.zLock.space == Space.World) lockRotation.zLock.defaut = transform.eulerAngles.z;
		
		
		lockScale.xLock.defaut = transform.localScale.x;
		lockScale.yLock.defaut = transform.localScale.y;
		lockScale.zLock.defaut = transform.localScale.z;
	}
	
	public virtual void Update (){
		if (update) ApplyLock();
	}
	
	public virtual void LateUpdate (){
		if (lateUpdate) ApplyLock();
	}
	
	public virtual void FixedUpdate (){
		if (fixedUpdate) ApplyLock();
	}
	
	/// <summary>
	/// Each locked axis is written back on its own, with the other components read fresh, so
	/// unlocked axes keep their current values.
	/// </summary>
	public virtual void ApplyLock (){
		if (lockPosition.xLock.enableLock){
			if (lockPosition.xLock.space == Space.Self){
				var position = transform.localPosition;
				position.x = lockPosition.xLock.defaut;
				transform.localPosition = position;
			}
			
			if (lockPosition.xLock.space == Space.World){
				var position = transform.position;
				position.x = lockPosition.xLock.defaut;
				transform.position = position;
			}
		}
		
		if (lockPosition.yLock.enableLock){
			if (lockPosition.yLock.space == Space.Self){
				var position = transform.localPosition;
				position.y = lockPosition.yLock.defaut;
				transform.localPosition = position;
			}
			
			if (lockPosition.yLock.space == Space.World){
				var position = transform.position;
				position.y = lockPosition.yLock.defaut;
				transform.position = position;
			}
		}
		
		
		if (lockPosition.zLock.enableLock){
			if (lockPosition.zLock.space == Space.Self){
				var position = transform.localPosition;
				position.z = lockPosition.zLock.defaut;
				transform.localPosition = position;
			}
			
			if (lockPosition.zLock.space == Space.World){
				var position = transform.position;
				position.z = lockPosition.zLock.defaut;
				transform.position = position;
			}
		}
		
		
		if (lockRotation.xLock.enableLock){
			if (lockRotation.xLock.space == Space.Self){
				var eulerAngles = transform.localEulerAngles;
				eulerAngles.x = lockRotation.xLock.defaut;
				transform.localEulerAngles = eulerAngles;
			}
			
			// World rotation locks write eulerAngles, which include the parent's rotation.
			if (lockRotation.xLock.space == Space.World){
				var eulerAngles = transform.eulerAngles;
				eulerAngles.x = lockRotation.xLock.defaut;
				transform.eulerAngles = eulerAngles;
			}
		}
		
		
		if (lockRotation.yLock.enableLock){
			if (lockRotation.yLock.space == Space.Self){
				var eulerAngles = transform.localEulerAngles;
				eulerAngles.y = lockRotation.yLock.defaut;
				transform.localEulerAngles = eulerAngles;
			}
			
			if (lockRotation.yLock.space == Space.World){
				var eulerAngles = transform.eulerAngles;
				eulerAngles.y = lockRotation.yLock.defaut;
				transform.eulerAngles = eulerAngles;
			}
		}
		
		if (lockRotation.zLock.enableLock){
			if (lockRotation.zLock.space == Space.Self){
				var eulerAngles = transform.localEulerAngles;
				eulerAngles.z = lockRotation.zLock.defaut;
				transform.localEulerAngles = eulerAngles;
			}
			
			if (lockRotation.zLock.space == Space.World){
				var eulerAngles = transform.eulerAngles;
				eulerAngles.z = lockRotation.zLock.defaut;
				transform.eulerAngles = eulerAngles;
			}
		}
		
		
		// Scale locks always use localScale, so a parent's scale still changes the world size.
		if (lockScale.xLock.enableLock){
			var x = lockScale.xLock.defaut;
			var localScale = transform.localScale;
			localScale.x = x;
			transform.localScale = localScale;
		}
		
		if (lockScale.yLock.enableLock){
			var y = lockScale.yLock.defaut;
			var localScale = transform.localScale;
			localScale.y = y;
			transform.localScale = localScale;
		}
		
		if (lockScale.zLock.enableLock){
			var z = lockScale.zLock.defaut;
			var localScale = transform.localScale;
			localScale.z = z;
			transform.localScale = localScale;
		}
	}
}
