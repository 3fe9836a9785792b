/*
 * Pushes one rigidbody toward a desired velocity while the tagged player is inside any of the
 * force boxes. The player and the nearest rigidbody are looked up on a timer. Update computes a
 * smoothed force, and FixedUpdate applies it.
 */
using UnityEngine;

[System.Serializable]
public class ApplyForceBounds : MonoBehaviour {
	
	public string playerTag = "Player";
	public GameObject player;
	public bool playerInBounds;
	public Timer getTimer;

	public bool useNearestRG;
	public bool useSearchBounds = true;
	public Bounds searchBounds;

	//target
	public Rigidbody targetRB;
	
	//values
	public Bounds[] forceBounds; 
	public Vector3 desiredVelocity;
	
	
	//options
	public bool useX = true;
	public bool useY;
	public bool useZ;
	public float forceMultiplier = 1;
	
	public Vector3Lerp force;
	
	
	//get objs
	public virtual void GetPlayer() {
		player = GameObject.FindGameObjectWithTag(playerTag);
	}

	public virtual void GetTargetRB()
	{
		// Finds the rigidbody nearest this object, optionally only among those inside
		// searchBounds. The box is offset to this object's position for the search, then restored
		// so the offset does not build up.
		Rigidbody[] rbs = FindObjectsOfType<Rigidbody>(); ;
		
		float dist = Mathf.Infinity;
		Vector3 searchBoundVec = searchBounds.center;
		searchBounds.center = searchBounds.center + transform.position;

		for (int i = 0; i < rbs.Length; i ++){
			if (useSearchBounds){
				if (!searchBounds.Contains(rbs[i].transform.position)) {
					continue;
				}
			}
			
			float val = Vector3.Distance(transform.position, rbs[i].transform.position);
			if (val < dist){
				dist = val;
				targetRB = rbs[i];
			}
			
		}
		searchBounds.center = searchBoundVec;
	}
	
	//STARTS
	public virtual void Start () {
		// A zero timer interval defaults to 2 seconds, and a zero lerp speed defaults to 15.
		if (getTimer.every == 0) getTimer.every = 2;
		if (force.speed == 0) force.speed = 15;
	}

	//UPDATES
	public virtual void Update () {
		
		//get things
		getTimer.Update();
		if (getTimer.current) {
			if (player == null) GetPlayer();
			if (targetRB == null) GetTargetRB();
		}
		
		playerInBounds = false;
		if (player != null && targetRB != null){
			
			
			for (int i = 0; i < forceBounds.Length; i ++){
				Vector3 centerOrig = forceBounds[i].center;
				// Each force box is relative to this object; its center is shifted only for the
				// test and then put back.
				forceBounds[i].center = forceBounds[i].center + transform.position;
				if (forceBounds[i].Contains(player.transform.position)) playerInBounds = true;
				forceBounds[i].center = centerOrig;
				if (playerInBounds) break;
			}
			if (playerInBounds){
				
				// The force is proportional to the velocity error. For example, desired (5,0,0)
				// against velocity (2,1,0) with multiplier 1 gives (3,-1,0), or (3,0,0) when only
				// useX is on.
				force.target = (desiredVelocity - targetRB.velocity) * forceMultiplier;
				
				// Disabled axes get no force: their target is zeroed before the lerp.
				if (!useX) force.target.x = 0;
				if (!useY) force.target.y = 0;
				if (!useZ) force.target.z = 0;
				
			}else  force.target = Vector3.zero;
		}
		
		// The lerp runs every frame, even when the player or body is missing. In that case the
		// target is left unchanged, so the force keeps heading toward its last target.
		force.Lerp();
		
	}

	//FixedUpdate for purpose
	public virtual void FixedUpdate () {
		// The force is applied in the physics step, using the smoothed value from the latest
		// Update.
		if (targetRB != null) targetRB.AddForce(force.current);
	}

	public virtual void OnDrawGizmosSelected()
	{

	}
}
