/*
 * Runs a hanging nest that can drop, break and release bees. Each frame, Update zeroes the joint's
 * drive springs and dampers once health falls below healthDropPoint, so the nest is no longer held
 * in place. The first time the child grounded flag turns true, the nest breaks once: the collider
 * is reshaped, the break clip replaces the spit and idle clips, and impact and honey splashes are
 * spawned. Until then, spitBeeTimer requests a spit whenever fewer than desiredBeeCount live bees
 * exist. A spit plays the clip at once and spawns the bee spitDelay seconds later, and destroyed
 * bees are pruned from beeArray so the count stays current.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class BeeNest : MonoBehaviour {

	
	public bool				drop;
	
	public Animation		anim;
	public AnimationClip	idleAnim;

	public ConfigurableJoint	configurableJoint;

	public Health 		health;
	/// <summary>
	/// Health threshold below which the joint drives are released.
	/// </summary>
	public float 		healthDropPoint = 1800;
	
	public p			isGrounded;

	public bool				breakNest;
	public AnimationClip	breakAnimationClip;
	public GameObject		impactPrefab;
	
	
	public bool				spitBee;
	public float			lastSpitBeeTime;
	public AnimationClip	spitBeeAnimationClip;
	
	public bool				createNewBee;
	
	public GameObject		beePrefab;
	public GameObject		honeySplashPrefab;
	
	public Vector2			honeyStartSpeed;
	
	public float			spitDelay = 0;
	public Vector3			spitLocalPosition;
	public Vector3			startingBeeVelocity;
	
	/// <summary>
	/// Bees spawned by this nest; destroyed entries are removed at the end of each Update.
	/// </summary>
	public Array			beeArray;
	public int				desiredBeeCount = 3;
	
	public Timer			spitBeeTimer;
	public AudioSource[]	spitBeeSound;
	
	public bool				debug;
	
	public BeeNestBreakHoneySplash[]	breakHoneySplashes;

	public MeshRenderer		branch;
	
	public SetActiveManager actManager;

	public virtual void NoBranch () {
		branch.enabled = false;
	}

	public virtual void Start () {
		anim = GetComponent<Animation>();

		configurableJoint = GetComponent( typeof( ConfigurableJoint ) ) as ConfigurableJoint;

		health = GetComponentInChildren ( typeof( Health ) ) as Health;
		
		isGrounded = GetComponentInChildren ( typeof( p ) ) as p;

		actManager = FindObjectOfType( typeof( SetActiveManager ) ) as SetActiveManager;

		beeArray = new Array();
	}
	
	public virtual void Update () {
		
		// Stays true on every frame while health is below the threshold, so the drives are zeroed
		// again on each of those frames.
		if( health.health < healthDropPoint) {
			drop = true;
		}
		
		// drop is public, so setting it directly releases the nest the same way the health check
		// does. JointDrive is a struct, so each drive is copied, edited and assigned back.
		if (drop) {
			drop = false;
			
			JointDrive xDrive = configurableJoint.xDrive;
			xDrive.positionSpring = 0;
			xDrive.positionDamper = 0;
			configurableJoint.xDrive = xDrive;
			JointDrive yDrive = configurableJoint.yDrive;
			yDrive.positionSpring = 0;
			yDrive.positionDamper = 0;
			configurableJoint.yDrive = yDrive;
			JointDrive angularYZDrive = configurableJoint.angularYZDrive;
			angularYZDrive.positionSpring = 0;
			angularYZDrive.positionDamper = 0;
			configurableJoint.angularYZDrive = angularYZDrive;
		}
		
		// breakNest latches, so this block runs a single time, and it also stops any further spit
		// requests.
		if (!breakNest && isGrounded.isGrounded) {
			breakNest = true;
			CapsuleCollider col = GetComponent( typeof( CapsuleCollider ) ) as CapsuleCollider;
			
            // Direction 0 lays the capsule along its local X axis, centred on the origin, with
            // radius 0.3.
            col.direction = 0;
            
            col.center = Vector3.zero;
            
            col.radius = 0.3F;
            
            anim[breakAnimationClip.name].enabled = true;
            anim[breakAnimationClip.name].speed = 1;
            anim[breakAnimationClip.name].weight = 1;
            
            // The random value is truncated to an index; with three sounds and a value of 0.5 the
            // product is 1.5, giving index 1.
            spitBeeSound[ (int) (Random.value * spitBeeSound.Length) ].Play();
            
            anim[spitBeeAnimationClip.name].weight = 0;
            anim[spitBeeAnimationClip.name].enabled = false;
            anim[idleAnim.name].weight = 0;
            anim[idleAnim.name].enabled = false;
            
            GameObject impact = Instantiate(impactPrefab, transform.position, Quaternion.identity) as GameObject;
            
            // Each breakHoneySplashes entry supplies a local spawn point and a particle start
            // speed for one splash.
            for(int i = 0; i < breakHoneySplashes.Length; i++) {
	            GameObject splash = (GameObject) Instantiate(honeySplashPrefab);
	            splash.transform.position = transform.TransformPoint(breakHoneySplashes[i].startLocalPosition);
	            (splash.GetComponent( typeof( ParticleSpeed ) ) as ParticleSpeed).startSpeed = breakHoneySplashes[i].startSpeed;
            }
        }
        
		if (spitBee) {
			spitBee = false;
			lastSpitBeeTime = Time.time;
			
            anim[spitBeeAnimationClip.name].enabled = true;
            // Layer 2 places the spit clip above lower layers, and time 0 restarts it on every
            // spit.
            anim[spitBeeAnimationClip.name].layer = 2;
            anim[spitBeeAnimationClip.name].time = 0;
            anim[spitBeeAnimationClip.name].weight = 1;
			
            createNewBee = true;
        }
        
        // With spitDelay 0.5 and a spit at time 10, the bee spawns on the first frame after time
        // 10.5.
        if (createNewBee && Time.time > lastSpitBeeTime + spitDelay) {
            createNewBee = false;
           
            spitBeeSound[ (int) (Random.value * spitBeeSound.Length) ].Play();
           
            GameObject bee = Instantiate(beePrefab, transform.TransformPoint(spitLocalPosition), Quaternion.identity) as GameObject;
            bee.GetComponent<Rigidbody>().velocity = startingBeeVelocity;
            
            GameObject splash = Instantiate(honeySplashPrefab, transform.TransformPoint(spitLocalPosition), Quaternion.identity) as GameObject;
            (splash.GetComponent( typeof( ParticleSpeed ) ) as ParticleSpeed).startSpeed = honeyStartSpeed;

            // These refreshes run after Instantiate, so the new bee already exists in the scene
            // when they are called.
            MeleeAttack[] meleeAttackArray = FindObjectsOfType<MeleeAttack>();
            for (var i=0; i<meleeAttackArray.Length; i++) {
                meleeAttackArray[i].GetAllEnemies();
            }
            
            CatFollowOrder[] catFollowArray = FindObjectsOfType<CatFollowOrder>();
            for (var i2 = 0; i2 < catFollowArray.Length; i2++) {
                catFollowArray[i2].GetAllEnemies();
            }

            // actManager is null when Start found no SetActiveManager, and registration is then
            // skipped.
            if (actManager) {
	            actManager.RegisterObj(bee);
            }

            beeArray.Add(bee);
        }
        
        spitBeeTimer.Update();

        // With desiredBeeCount 3 and two live bees, a spit is requested. The count is taken before
        // this frame's pruning.
        if (!breakNest && spitBeeTimer.current && beeArray.length < desiredBeeCount) {
            spitBee = true;
        }
        
        // Iterates backwards so RemoveAt does not shift entries that are still to be visited.
        // Destroyed Unity objects compare equal to null.
        for(var i1 = beeArray.length - 1; i1 >= 0; i1-- /* descending for loop with removal of indexes */) {
        	GameObject objBee = beeArray[i1] as GameObject;
        	
        	if ( objBee == null ) {
	        	beeArray.RemoveAt(i1);
        	}
        }
	}

	public virtual void OnDrawGizmosSelected () {
		if (debug) {
			DebugUtility.DrawPoint( 	transform.TransformPoint(spitLocalPosition)	, 0.2F, Color.white);
			for( var i = 0; i < breakHoneySplashes.Length; i ++ ) {
				DebugUtility.DrawPoint( transform.TransformPoint(	breakHoneySplashes[i].startLocalPosition), 0.1F, Color.yellow);
				// The arrow length is a fifth of the splash start speed.
				DebugUtility.DrawArrow( transform.TransformPoint( breakHoneySplashes[i].startLocalPosition), breakHoneySplashes[i].startSpeed / 5,Color.yellow);
			}
		}
	}

	public virtual void Main () {}
}
