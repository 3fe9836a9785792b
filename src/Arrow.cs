/*
 * Moves an arrow each physics step under gravity along a 2D velocity and raycasts one step ahead
 * to find hits. On a hit it either bounces away spinning or sticks, and may follow the hit
 * object's transform or nearest bone and damage a Health found there. A stuck arrow shakes along
 * arrowHitShake. It is knocked loose after forceBounceDelay, when its target is gone, or when that
 * target's health drops to zero with fakeDestroy set. Bouncing also activates the TimedDestroy, if
 * there is one.
 */
using UnityEngine;

[System.Serializable]
public class Arrow : MonoBehaviour
{
	public Vector2 velocity;
	public float angle;
	public float gravity;
	public float damage = 20;
	
	public VColorGroupAlpha vertexAlpha;
	
	public string[] inPlaceTags;
	public float bounceChance = 0.3f;
	public float forceBounceDelay = 2;
	public bool stuck;
	public bool inPlace;
	public Quaternion stuckRot;
	public float stuckAngleRandom = 6;
	public Transform stuckObj;
	public ArrowHitManager arrowHitMng;
	public Vector3 stuckLocalPos;
	public float stuckTime;
	public float sink = 0.2f;
	public int stuckObjXScaleSign;
	
	public Quaternion defaultRot;
	public AnimationCurve arrowHitShake;
	public Transform handle;
	public string handleString = "Arrow Handle";
	public float handleAngle;
	public float stuckHandleAngle;
	public VelocityVolume arrowLoopSound;
	public PlayRandomSound hitSound;
	
	public ToggleBoolean bounce;
	public float bounceSpinVelRnd = 360;
	public Vector2 bounceVelRnd = new Vector2(1,5);
	public float bounceSpinVel;
	
	public Renderer rend;
	
	public Vector3 arrowCenter;
	
	public TimedDestroy td;
	
	public virtual void Start (){
		vertexAlpha = GetComponent<VColorGroupAlpha>();
		
		arrowLoopSound = GetComponentInChildren<VelocityVolume>();
		hitSound = GetComponent<PlayRandomSound>();
		defaultRot = transform.rotation;
		
		rend = GetComponent<Renderer>();
		
		td = GetComponent<TimedDestroy>();
	}

	public virtual void FixedUpdate (){
		bounce.Update();
		// When the bounce toggle turns true, the arrow is freed and thrown with random spin and
		// velocity. With bounceVelRnd (1,5), x is in [-1,1] and y is in [0,5].
		if (bounce.toggledTrue){
			stuck = false;
			bounceSpinVel = Random.Range(-bounceSpinVelRnd, bounceSpinVelRnd);
			velocity = new Vector2(Random.Range(-bounceVelRnd.x, bounceVelRnd.x), Random.Range(0, bounceVelRnd.y));
			if (td != null) td.activate = true;
		}
		if (!stuck){
			velocity.y += gravity * Time.deltaTime;
			
			if (!bounce.current){
				// The rotation is rebuilt from defaultRot each step, so angles never accumulate.
				transform.rotation = defaultRot;
				angle = Mathf.Atan2(-velocity.y, velocity.x)*Mathf.Rad2Deg;
				transform.RotateAround(transform.position, Vector3.forward, angle);
			}
			else {
				// While bouncing, the arrow spins about arrowCenter at bounceSpinVel degrees per
				// second instead of facing its travel.
				transform.RotateAround(transform.TransformPoint(arrowCenter), Vector3.forward, bounceSpinVel*Time.deltaTime);
			}
			var position = transform.position;
			// velocity.x is applied negated, so positive x moves the arrow toward negative world
			// x.
			position.x = transform.position.x-velocity.x*Time.deltaTime;
			transform.position = position;
			position = transform.position;
			position.y = transform.position.y+velocity.y*Time.deltaTime;
			transform.position = position;
			
			// The ray follows the actual travel direction for one step's distance, so speed 30 at
			// 0.02 s checks 0.6 units. Bouncing arrows skip the test.
			Ray ray = new Ray(transform.position, new Vector3(-velocity.x, velocity.y, 0));
			RaycastHit hit;
			if (!bounce.current && Physics.Raycast(ray, out hit, velocity.magnitude*Time.deltaTime)){
				hitSound.PlaySound();
				
				// A hit bounces with probability bounceChance. Otherwise the arrow sticks at the
				// hit point, tilted randomly within plus or minus stuckAngleRandom degrees.
				if (Random.value < bounceChance) bounce.current = true; else {
					
					inPlace = false;
					
					for (var i = 0; i < inPlaceTags.Length; i++){
						if (hit.collider.tag == inPlaceTags[i]){
							inPlace = true;
							break;
						}
					}
					stuck = true;
					stuckTime = Time.time;
					transform.position = hit.point;
					transform.RotateAround(transform.position, Vector3.forward, Random.Range(-stuckAngleRandom, stuckAngleRandom));
					stuckRot = transform.rotation;
					
					if (vertexAlpha != null) vertexAlpha.setAlphaGroups[0].alpha = 0;
					
					if (!inPlace){
						// With no ArrowHitManager the arrow follows the collider's transform. With
						// one, it follows the closest bone and is pushed sink units further along
						// its travel. The x-scale sign is saved for Swapped.
						arrowHitMng = hit.collider.gameObject.GetComponent<ArrowHitManager>();
						if (arrowHitMng == null){
							stuckObj = hit.collider.transform;
							stuckObjXScaleSign = (int)Mathf.Sign(stuckObj.localScale.x);
						}
						else {
							stuckObj = arrowHitMng.GetClosestBone(transform.position);
							stuckObjXScaleSign = (int)Mathf.Sign(arrowHitMng.transform.localScale.x);
							transform.position += new Vector3(-velocity.x, velocity.y, 0).normalized*sink;
						}
						
						stuckLocalPos = stuckObj.InverseTransformPoint(transform.position);
						
						// The handle is reused if stuckObj already has one. Its angle around
						// stuckObj at impact becomes the rotation reference.
						handle = stuckObj.Find(handleString);
						if (handle == null){
							handle = new GameObject(handleString).transform;
							handle.position = transform.position;
							handle.parent = stuckObj;
						}
						
						stuckHandleAngle = Mathf.Atan2(-stuckObj.position.y+handle.position.y, -handle.position.x+stuckObj.position.x)*Mathf.Rad2Deg;
					}
					
					// Damage goes to a Health on the collider or its children, unless a Crouch
					// there reports a dodge. In that case the arrow keeps flying.
					Health health = hit.collider.gameObject.GetComponentInChildren<Health>();
					if (health != null) {
						Crouch crouch = hit.collider.gameObject.GetComponentInChildren<Crouch>();
						bool dodge = false;
						if (crouch != null) dodge = crouch.IsDodging();
						
						if (!dodge){
							health.health -= damage;
							if (health.health <= 0 && health.fakeDestroy) bounce.current = true;
						}
						else {
							stuck = false;
						}
					}
				}
			}
		}
		else {
			// If it stuck at time 10 with forceBounceDelay 2, the arrow is knocked loose after
			// time 12.
			if (Time.time > stuckTime+forceBounceDelay) bounce.current = true;
			
			if (arrowLoopSound != null) arrowLoopSound.volumeMultiplier = 0;
			transform.rotation = stuckRot;
			var deltaAngle = arrowHitShake.Evaluate(Time.time-stuckTime);
			if (inPlace) transform.RotateAround(transform.position, Vector3.forward, deltaAngle);
			else if (stuckObj != null) {
				handleAngle = Mathf.Atan2(-stuckObj.position.y+handle.position.y, -handle.position.x+stuckObj.position.x)*Mathf.Rad2Deg;
				transform.position = stuckObj.TransformPoint(stuckLocalPos);
				
				// The handle's angle change since impact turns the arrow with its object. An
				// impact angle of 30 and a current angle of 50 give -20.
				var diff = Mathf.DeltaAngle(handleAngle, stuckHandleAngle);
				
				angle = deltaAngle+diff;
				
				if (Swapped()) angle += 180;
				
				
				transform.RotateAround(transform.position, Vector3.forward, angle);
			}
			else bounce.current = true;
		}
	}
	
	/// <summary>
	/// Compares the followed object's current x-scale sign with the one saved at impact, reading it
	/// from the manager's transform when one was hit.
	/// </summary>
	public virtual bool Swapped (){
		int xSign;
		if (arrowHitMng == null) xSign = (int)Mathf.Sign(stuckObj.localScale.x);
		else xSign = (int)Mathf.Sign(arrowHitMng.transform.localScale.x);
		return xSign != stuckObjXScaleSign ? true : false;
	}
	
	public virtual void OnDrawGizmosSelected (){
	}
}
