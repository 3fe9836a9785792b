/*
 * Lifts a rigidbody back to a settle height, then brakes it to rest, all driven from Update as
 * raising, then slowing, then idle. A raise starts when a watched Health reaches zero, when a
 * trigger fired more than raiseBackDelay ago, or while a nearby pressure Trigger is stepped and
 * the object is below settle height. While raising, force is applied toward an upward speed and a
 * sound fades in. Crossing the height turns off gravity and switches to high drag until the body
 * nearly stops.
 */
using UnityEngine;

[System.Serializable]
public class RaiseBackObject : MonoBehaviour {
	
	public Rigidbody rb;
	public bool raiseBack;
	public float raiseBackSpeed = 1;
	public float forceMultiplier = 1000;
	public bool useInitialHeight = true;
	/// <summary>
	/// A world Y value, which defaults to the starting height when useInitialHeight is set.
	/// </summary>
	public float settleHeight;
	public p isGrounded;
	public bool slowDown;
	public float slowDownDrag = 100;
	public float defaultDrag;
	/// <summary>
	/// Cleared once it triggers a raise, so a death causes only one raise.
	/// </summary>
	public Health raiseBackOnDeath;
	public bool resetTrigger;

	public BoundsTriggerGravity trigger;
	public bool autoRaiseBack;
	public float raiseBackDelay;

	public bool raiseOnSlabPress;
	public Bounds getSlabBounds;
	public Trigger slabRaise;
	public Timer getTimer;
	public AudioSource raiseSound;
	public bool triggerCancelRaise;

	public GameObject land_CreatePrefab; 
	
	public virtual void GetSlab () 
	{
		// A zero-size box disables the search. Otherwise the first Trigger whose offset from this
		// object lies inside the box is kept.
		if(getSlabBounds.size.magnitude == 0)
			return;
		
		Trigger[] tempTriggerArraay = GameObject.FindObjectsOfType<Trigger>();
		
		for (int i = 0; i < tempTriggerArraay.Length; i++) 
		{
			if(getSlabBounds.Contains(tempTriggerArraay[i].transform.position - transform.position))
			{
				slabRaise = tempTriggerArraay[i];
				break;
			}
		}
	}
	
	public virtual void Start () 
	{
		if(useInitialHeight)
			settleHeight = transform.position.y;
		
		rb = GetComponent<Rigidbody>();
		isGrounded = GetComponentInChildren<p>();
		defaultDrag = rb.drag;
		// An unset interval defaults to 2, and the slab search repeats on each tick until a slab
		// is found.
		if(getTimer.every == 0)
			getTimer.every = 2;
	}
	
	public virtual void Update () 
	{
		getTimer.Update();
		if(getTimer.current && raiseOnSlabPress && slabRaise == null)
			GetSlab();
		
		if(raiseBack)
		{
			// Gravity stays off afterwards, so the object hangs at the height it reached.
			if(transform.position.y > settleHeight)
			{
				rb.useGravity = false;
				raiseBack = false;
				slowDown = true;
			}
		}
		
		if(slowDown)
		{
			// Drag stays at slowDownDrag until the speed is at most 0.0001, then it is restored
			// and the trigger is optionally re-armed.
			if(rb.velocity.magnitude > 0.0001f)
				rb.drag = slowDownDrag;
			else
			{
				rb.drag = defaultDrag;
				slowDown = false;
				if(resetTrigger && trigger != null)
					trigger.triggered = false;
			}
		}
		
		// Releasing the slab while the trigger is armed cancels raising and braking and gives
		// gravity back.
		if(triggerCancelRaise && trigger != null && trigger.triggered && slabRaise != null && ! slabRaise.stepped.current)
		{
			slowDown = false;
			rb.drag = defaultDrag;
			raiseBack = false;
			rb.useGravity = true;
		}
		
		if(raiseBack)
		{
			PhysicsUtility.ApplyForceForVelocity(rb, new Vector3(0, raiseBackSpeed, 0), forceMultiplier);
			// The sound fades in at rate 5 and out at rate 15, so it cuts off faster than it
			// starts.
			raiseSound.volume = Mathf.Lerp(raiseSound.volume, 1, Time.deltaTime * 5);
		}
		else
			raiseSound.volume = Mathf.Lerp(raiseSound.volume, 0, Time.deltaTime * 15);
		
		// The slab condition also requires the object to be below settleHeight, so standing on the
		// slab at the top does not restart the raise.
		if((raiseBackOnDeath != null && raiseBackOnDeath.health <= 0) || (! slowDown && autoRaiseBack && trigger.triggered && Time.time > trigger.lastTriggerTime + raiseBackDelay) || ((! slowDown && raiseOnSlabPress && slabRaise != null && slabRaise.stepped.current) && ! (transform.position.y >= settleHeight)) )
		{
			raiseBack = true;
			raiseBackOnDeath = null;
		}



		// Spawns the landing prefab only on the frame the child component's wasGrounded is false
		// and its isGrounded is true.
		if(! isGrounded.wasGrounded && isGrounded.isGrounded && land_CreatePrefab != null)
		{
			GameObject spawned = (GameObject) Instantiate(land_CreatePrefab);
			spawned.transform.position = transform.position;
		}
	}
	
	public virtual void OnDrawGizmosSelected () 
	{
	}
}
