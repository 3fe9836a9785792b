/*
 * Wall trap that fires arrows from every shooter while the tagged player stands in targetBounds.
 * The player is searched for on getTimer only until it is found, and a negative x scale flips
 * velocity.x once in Start.
 */
using UnityEngine;

[System.Serializable]
public class WallShootArrow : MonoBehaviour
{
	public GameObject player;
	public string playerTag = "Player";
	public Timer getTimer;
	public ToggleBoolean playerInside;
	public Bounds targetBounds;
	public Transform[] arrowShooters;
	public GameObject arrowPrefab;
	public float[] arrowShootersNextArrow;
	public float arrowDelayOffset = 0.1f;
	public float arrowShootInterval = 3;
	public Vector2 velocity;
	public Vector2 velocityRND;
	
	public virtual void Start ()
	{
		if(transform.localScale.x < 0)
			velocity.x = -velocity.x;
		if(getTimer.every == 0)
			getTimer.every = 3;
		arrowShootersNextArrow = new float[arrowShooters.Length];
	}
	
	public virtual void Update()
	{
		getTimer.Update();
		if(getTimer.current && player == null)
			GetPlayer();
		var originalCenter = targetBounds.center;
		// targetBounds.center is stored in local space. It is moved to world space for the test
		// and then restored; the size is not transformed.
		targetBounds.center = transform.TransformPoint(targetBounds.center);
		if(player != null && targetBounds.Contains(player.transform.position))
			playerInside.current = true;
		else
			playerInside.current = false;
		targetBounds.center = originalCenter;
		playerInside.Update();
		// On entry, shooter i is scheduled at i*arrowDelayOffset, for example 0, 0.1 and 0.2 s for
		// three shooters. Each then refires every arrowShootInterval while the player stays
		// inside.
		if(playerInside.toggledTrue)
			for(var i = 0; i < arrowShootersNextArrow.Length; i++)
				arrowShootersNextArrow[i] = Time.time + i*arrowDelayOffset;
		if(playerInside.current)
			for(var i = 0; i < arrowShootersNextArrow.Length; i++)
				if(Time.time > arrowShootersNextArrow[i])
				{
					arrowShootersNextArrow[i] = Time.time + arrowShootInterval;
					var clone = Instantiate(arrowPrefab) as GameObject;
					clone.transform.position = arrowShooters[i].position;
					var arrow = clone.GetComponent<Arrow>();
					// Velocity and spread are turned by the wall's rotation. x is negated for the
					// arrow, and the spread adds up to plus or minus the turned velocityRND on
					// each axis.
					var transformVelocity = transform.TransformDirection(new Vector3(velocity.x, velocity.y, 0));
					var velocityRNDVector = transform.TransformDirection(new Vector3(velocityRND.x, velocityRND.y, 0));
					arrow.velocity = new Vector2(-transformVelocity.x, transformVelocity.y);
					arrow.velocity.x = arrow.velocity.x + Random.Range(-velocityRNDVector.x, velocityRNDVector.x);
					arrow.velocity.y = arrow.velocity.y + Random.Range(-velocityRNDVector.y, velocityRNDVector.y);
					arrowShooters[i].GetComponent<AudioSource>().Play();
				}
	}
	
	public virtual void GetPlayer ()
	{
		player = GameObject.FindGameObjectWithTag(playerTag);
	}
	
	public virtual void OnDrawGizmosSelected ()
	{
		
	}
}
