/*
 * Drives a group of child fish in 2D as a shoal. Each LateUpdate it moves a shared center toward a
 * target that NewShoalTarget cycles around a box set by shoalMinX/shoalMaxX and top/bottom, then
 * places each fish's target on a grid offset from that center. Fish are steered by periodic swim
 * impulses, with velocity and angle integrated by hand and separate gravity above and below the
 * water level. Rigidbodies from FindObjectsOfType, or from the parent's WaterWaves when the list
 * is still null, both push the shoal target onward and make nearby fish flee. MakeSplash fires on
 * water crossings, and GatherFish must fill the fish array before any of this runs.
 */
using UnityEngine;

[System.Serializable]
public class Shoal : MonoBehaviour 
{
// vars
public Fish[] fish;
public Vector3 shoalCenter = Vector3.zero;
public Vector3 shoalCenterTarget = Vector3.zero;
/// <summary>
/// Only ever 1 or -1; NewShoalTarget sets it when leaving the middle so the next edge target is on
/// the opposite side.
/// </summary>
private int shoalDir = 1;
public float shoalSpeed = 0;
public float shoalMaxX = 0;
public float shoalMinX = 0;
public float top = 0;
public float bottom = 0;
public float waterLevel = 0;
public Vector2 shoalSeparationMin = new Vector2(0.8f,0.3f);
public Vector2 shoalSeparationMax = new Vector2(1.5f,0.8f);
private Vector2 shoalSeparation = Vector2.zero;
public float shoalWaveSize = 0.2f;
public Vector2 shoalWaveAmplitude = new Vector2(1,1);
/// <summary>
/// True once shoalCenter is within shoalCenterDistCheck of the target; the next LateUpdate then
/// picks a new target.
/// </summary>
private bool shoalReachTarget = false;
[System.NonSerialized]
public static float  waterLevelOffset= -0.30f;

float nextShoalThreatCheck = 0;
public float shoalThreatCheckEverySeconds = 0.5f;
public float threatRadius = 2;

public float swimForceDuration = 0.2f;
public float swimEverySeconds = 0.8f;
public float swimEverySecondsFast = 0.2f;
public float swimRandomize = 0.4f;
public float swimForce = 1.0f;
public float fishDrag = 0.5f;
public float fishAngleDrag = 2;

public AnimationClip fishIdleAnimation;
public AnimationClip fishSwimAnimation ;
public float fishAngleSpeed = 1;
public float spineBend = 3;
public float fishLittleJumpSpeed = 5;
public Rigidbody[] rigidbodyList;
public float getAwayRadius = 1;
public float useYOffset = 1;

public float fishAirGravity = 10f;
public float fishWaterGravity = 0.1f;
public float maxAngleSpeed = 3;
public float fishCollisionRadius = 0.5f;
public GameObject splashPrefab ;
public WaterWaves waterWavesScript;
public float splashSize = 0.1f;
public float minSplashSize = 0.3f;


public float    shoalCenterDistCheck      = 0.3f;

public virtual void Start()
{
	// The target is chosen first and the center snapped onto it, and the reached flag lets the
	// first LateUpdate pick the next target at once.
	NewShoalTarget();
	shoalCenter = shoalCenterTarget;
	shoalReachTarget = true;
	GatherFish();
	if(transform.parent != null)
		waterWavesScript = transform.parent.gameObject.GetComponent(typeof(WaterWaves)) as WaterWaves;
	GetRigidbodyList();
}


public virtual void LateUpdate()
{
int mask = 1 << 10; //water layer
	// Reconnects lazily to the parent's WaterWaves; its rigidbody list is used only while ours is
	// still null, and Start normally fills it already.
	if(waterWavesScript==null && transform.parent != null)
		waterWavesScript = transform.parent.gameObject.GetComponent(typeof(WaterWaves)) as WaterWaves;
	if(waterWavesScript!=null && rigidbodyList == null)
		rigidbodyList = waterWavesScript.rigidbodyList;
	if(fish == null)
		GatherFish();
	if(fish == null)
		return;

	if(shoalReachTarget)
		NewShoalTarget();

	// The center moves at most shoalSpeed*deltaTime per frame and never overshoots the target.
	shoalCenter = Vector3.MoveTowards(shoalCenter,shoalCenterTarget,Time.deltaTime*shoalSpeed );
	if((shoalCenter - shoalCenterTarget).magnitude>= shoalCenterDistCheck)
		shoalReachTarget = false;
	else
		shoalReachTarget = true;

	// Threat scan runs every shoalThreatCheckEverySeconds; each check uses the current target,
	// which may already have advanced within this same scan.
	if(Time.time > nextShoalThreatCheck)
	{
		nextShoalThreatCheck = Time.time + shoalThreatCheckEverySeconds;
		for(int n=0;n<rigidbodyList.Length; n++)
		{
			// A destroyed rigidbody leaves a null entry, which triggers a fresh scene-wide search.
			if(rigidbodyList[n] == null)
				GetRigidbodyList();
			else if(Vector3.Distance(rigidbodyList[n].position, shoalCenterTarget)<threatRadius )
				NewShoalTarget();
		}
	}
	if(waterWavesScript != null) 
	{
		waterLevel = waterWavesScript.waterLevel;
		splashPrefab = waterWavesScript.splashPrefab;
	}
	for(int e=0; e < fish.Length; e++)
	{
		fish[e].targetPos = shoalCenter;
		
		// Grid layout, for example with 10 fish: col = round(3.16) = 3, so fish 7 gets row 1 and
		// dep 2, offset by one x step and two y steps.
		int col = (int)Mathf.Round(Mathf.Sqrt((float)fish.Length));
		int row = e%col;
		int dep = (int)Mathf.Floor((float)(e/col));
		// Spacing swings between min and max with sin(Time.time), so the whole shoal expands and
		// contracts about every 6.3 seconds.
		shoalSeparation = Vector2.Lerp(shoalSeparationMin,shoalSeparationMax, (Mathf.Sin(Time.time)+1)*0.5f);
		fish[e].targetPos.x += row* shoalSeparation.x;
		fish[e].targetPos.y += dep* shoalSeparation.y;

		fish[e].targetPos.y += Mathf.Sin(fish[e].targetPos.x*shoalWaveAmplitude.x+fish[e].targetPos.y*shoalWaveAmplitude.y)*shoalWaveSize;
		
		// The previous flee state is kept so the swim timer resets only on the frame fleeing
		// starts.
		fish[e].wasSwimmingAway = fish[e].swimmingAway;
		fish[e].swimmingAway = false;
		// run away from stuff;
		for(int r=0; r<rigidbodyList.Length; r++)
		{	
			if(rigidbodyList[r]!=null && fish[e]!=null)
			{
				// Distance is in XY only, with the rigidbody raised by useYOffset.
				float dist = Vector2.Distance(new Vector2(rigidbodyList[r].position.x,rigidbodyList[r].position.y+useYOffset), new Vector2(fish[e].transform.position.x,fish[e].transform.position.y));
				if(dist < getAwayRadius)
				{
					// The flee point lies 1.5 times getAwayRadius from the rigidbody, on the
					// fish's side; a later rigidbody in range overwrites an earlier one.
					Vector3 away = rigidbodyList[r].position + (fish[e].transform.position - rigidbodyList[r].position).normalized * getAwayRadius*1.5f;
					Debug.DrawLine(fish[e].transform.position, away, Color.blue);
					away.z = fish[e].targetPos.z;
					fish[e].targetPos = away;
					fish[e].swimmingAway = true;
					// Time.time is fixed within a frame, so the swim check below fires on the next
					// frame rather than this one.
					if(!fish[e].wasSwimmingAway)
						fish[e].nextSwimTime = Time.time;
					Debug.DrawLine(fish[e].transform.position, away, Color.blue);
				}
			}
		}
		// swim
		if(Time.time > fish[e].nextSwimTime)
		{
			// With the defaults, a calm interval is 0.8 plus a value from -0.2 to 0.4, giving 0.6
			// to 1.2 seconds.
			fish[e].lastSwimTime = Time.time;
			if(fish[e].swimmingAway )
				fish[e].nextSwimTime = Time.time + swimEverySecondsFast ;
			else
				fish[e].nextSwimTime = Time.time + swimEverySeconds + Random.Range(-swimRandomize*0.5f,swimRandomize);
			// Vertical offset is scaled by 0.3 so fish aim mostly sideways; Rad2Deg converts
			// radians to degrees.
			fish[e].angleTarget = Mathf.Atan2((fish[e].targetPos.y - fish[e].transform.position.y)*0.3f, (fish[e].targetPos.x - fish[e].transform.position.x)) * Mathf.Rad2Deg;
		}
		
		// move
		if(Time.time >= fish[e].lastSwimTime && Time.time < fish[e].lastSwimTime + swimForceDuration) 
		{
			fish[e].velocity += (Vector2)(new Vector3(Mathf.Cos(fish[e].angle*Mathf.Deg2Rad),Mathf.Sin(fish[e].angle*Mathf.Deg2Rad),0) * swimForce*Time.deltaTime); 		
			fish[e].angleSpeed += Mathf.DeltaAngle(fish[e].angle, fish[e].angleTarget ) * fishAngleSpeed * Time.deltaTime;
		}
		
		// Drag applies only in water; in the air the fish keeps its momentum.
		if(fish[e].underwater)
			fish[e].velocity = Vector3.Lerp(fish[e].velocity, Vector3.zero, Time.deltaTime*fishDrag);
		
		fish[e].wasUnderwater = fish[e].underwater;
		if(fish[e].transform.position.y < waterLevel+ waterLevelOffset)
		{
			fish[e].velocity.y -= fishWaterGravity * Time.deltaTime;
			fish[e].underwater = true;
		}
		else
		{
			fish[e].velocity.y -= fishAirGravity * Time.deltaTime;
			fish[e].underwater = false;
		}
		
		// jump out of water
		if(!fish[e].underwater && fish[e].wasUnderwater)
		{
			fish[e].velocity.y = Random.Range(fishLittleJumpSpeed * 0.5f,fishLittleJumpSpeed);
			MakeSplash(e);
		}
		
		// splash in water
		if(fish[e].underwater && !fish[e].wasUnderwater)
			MakeSplash(e);
		
		fish[e].transform.position += (Vector3)(fish[e].velocity * Time.deltaTime);
		
		// Facing left (cos < 0) flips the y scale so the rotated fish is not drawn upside down.
		if(Mathf.Cos(fish[e].angle*Mathf.Deg2Rad)<0)
			fish[e].transform.localScale = new Vector3(fish[e].transform.localScale.x, - Mathf.Abs(fish[e].transform.localScale.y), fish[e].transform.localScale.z); 
		else
			fish[e].transform.localScale = new Vector3(fish[e].transform.localScale.x, Mathf.Abs(fish[e].transform.localScale.y), fish[e].transform.localScale.z);		
		
		// Rotation is reset and then reapplied from the full angle, so it stays absolute instead
		// of accumulating.
		fish[e].transform.rotation = Quaternion.identity;
		
		// angleSpeed is added once per frame, not scaled by deltaTime, after being clamped and
		// damped.
		fish[e].angleSpeed = Mathf.Clamp(fish[e].angleSpeed, -maxAngleSpeed , maxAngleSpeed);
		fish[e].angleSpeed = Mathf.Lerp(fish[e].angleSpeed, 0 , Time.deltaTime*fishAngleDrag);
		fish[e].angle += fish[e].angleSpeed;
		fish[e].transform.RotateAround(fish[e].transform.position,Vector3.forward,fish[e].angle);
		
		
		// Swim weight aims at clip length minus time since the last swim, clamped to 0 to 1; with
		// a 1 s clip and 0.5 s elapsed that gives 0.5. Idle takes the rest, so the two weights sum
		// to 1.
		fish[e].animation[fishSwimAnimation.name].weight = 
			Mathf.Lerp(fish[e].animation[fishSwimAnimation.name].weight,
			Mathf.Clamp01(fish[e].animation[fishSwimAnimation.name].length - (Time.time- fish[e].lastSwimTime)), Time.deltaTime*5);
		fish[e].animation[fishIdleAnimation.name].weight = 1-fish[e].animation[fishSwimAnimation.name].weight;
		
		// bend spine
		Vector3 euler = fish[e].body.localEulerAngles;
		euler.y = - fish[e].angleSpeed *spineBend;
		fish[e].body.localEulerAngles = euler;
		
		// bounce object
		Ray ray = new Ray(fish[e].transform.position, fish[e].velocity);
		RaycastHit hit = new RaycastHit();
		// The layer mask argument here is the bit for layer 10, the water layer.
		if(Physics.Raycast(ray, out hit, fishCollisionRadius,mask))
		{
			// On a water-layer hit within fishCollisionRadius, velocity becomes a unit push away
			// from the hit. It gets an upward kick of 1, or 1 to 3 in the air, and a sideways
			// nudge toward the middle of the x range.
			fish[e].velocity = (fish[e].transform.position - hit.point).normalized;
			float random = 1;
			float dirX = Mathf.Sign((shoalMinX + shoalMaxX)*0.5f - fish[e].transform.position.x);
			if(!fish[e].underwater)
				random = Random.Range(1f,3f);
			fish[e].velocity.y += random;
			fish[e].velocity.x += random*dirX*0.3f;
		}
		


		DebugUtility.DrawPoint(fish[e].targetPos,0.2f,Color.white);
		Debug.DrawLine(fish[e].transform.position, fish[e].targetPos, Color.gray);
 	}
}

public virtual void  NewShoalTarget ()
{
	// The cycle runs middle to right edge at mid height, then middle-bottom, then left edge at mid
	// height, then middle-top. Exact float equality works because x is only ever assigned these
	// exact values.
	if(shoalCenterTarget.x!=shoalMinX && shoalCenterTarget.x!=shoalMaxX)
	{
		if(shoalDir>0)
		{
			shoalCenterTarget.x = shoalMaxX;
			shoalCenterTarget.y = (top + bottom)*0.5f;
		}
		if(shoalDir<0)
		{
			shoalCenterTarget.x = shoalMinX;
			shoalCenterTarget.y = (top + bottom)*0.5f;
		}
	}
	else// shoalCenterTarget.x == shoalMinX || shoalCenterTarget.x == shoalMaxX
	{
		if(shoalCenterTarget.x == shoalMinX)
		{
			shoalCenterTarget.x = (shoalMinX + shoalMaxX)*0.5f;
			shoalCenterTarget.y = top;
			shoalDir = 1;
		}
		if(shoalCenterTarget.x == shoalMaxX)
		{
			shoalCenterTarget.x = (shoalMinX + shoalMaxX)*0.5f;
			shoalCenterTarget.y = bottom;
			shoalDir = -1;
		}
	}
}

public virtual void MakeSplash (int fishIndex)
{
	if(splashPrefab != null)
	{
		// The prefab needs a StayOnWater component when waterWavesScript is set, and an Animation
		// with a "Splash" clip.
		GameObject splash = (GameObject)Instantiate(splashPrefab,new Vector3(fish[fishIndex].transform.position.x, waterLevel, fish[fishIndex].transform.position.z+0.1f),Quaternion.identity);
		if(waterWavesScript != null) 
			(splash.GetComponent(typeof(StayOnWater)) as StayOnWater).SetLeftRightWaterObjects(waterWavesScript.waterWaves);
		// Scale grows with vertical speed: with |vy| = 4, splashSize 0.1 and min 0.3, it gives
		// (0.5, 0.7, 0.5).
		splash.transform.localScale = Vector3.one*minSplashSize + new Vector3(0.5f,1,0.5f)*Mathf.Abs(fish[fishIndex].velocity.y)*splashSize;
		splash.GetComponent<Animation>()["Splash"].speed = 1.5f; 
	}
}

	
public virtual void GatherFish ()
{
// Only direct children named "Fish…" with an Animation are collected, and the array is rebuilt
// from scratch.
UnityScript.Lang.Array fishList = new UnityScript.Lang.Array();
for(int n=0; n < transform.childCount; n++)
{
	if(!transform.GetChild(n).name.StartsWith("Fish"))
		continue;
	if(transform.GetChild(n).GetComponent<Animation>() == null)
		continue;

		
		Fish thisFish = new Fish();
		thisFish.transform = transform.GetChild(n);
		thisFish.animation = transform.GetChild(n).gameObject.GetComponent<Animation>();
		thisFish.animation[fishSwimAnimation.name].enabled = true;		
		thisFish.animation[fishIdleAnimation.name].enabled = true;		
		// A random start phase keeps the fish from swimming in lockstep.
		thisFish.animation[fishSwimAnimation.name].normalizedTime = Random.value;
		// Takes the first transform named "Body…", which may be the fish itself; if none matches,
		// body stays unset.
		foreach(Transform t in thisFish.transform.gameObject.GetComponentsInChildren<Transform>())
			if(t.name.StartsWith("Body"))
			{
				thisFish.body = t;
				break;
			}
		fishList.push(thisFish);
	}
	fish = fishList.ToBuiltin(typeof(Fish)) as Fish[];
}

public virtual void OnDrawGizmosSelected ()
{
	// Editor view of the box: left edge red, right blue, bottom green, top cyan, and the water
	// line in yellow inset 0.5 from each side.
	Gizmos.color = Color.red;
	Gizmos.DrawLine(new Vector3(shoalMinX,top,0), new Vector3(shoalMinX,bottom,0));
	Gizmos.color = Color.blue;
	Gizmos.DrawLine(new Vector3(shoalMaxX,top,0), new Vector3(shoalMaxX,bottom,0));
	Gizmos.color = Color.green;
	Gizmos.DrawLine(new Vector3(shoalMinX,bottom,0), new Vector3(shoalMaxX,bottom,0));
	Gizmos.color = Color.cyan;
	Gizmos.DrawLine(new Vector3(shoalMinX,top,0),new Vector3(shoalMaxX,top,0));
	Gizmos.color = Color.yellow;
	Gizmos.DrawLine(new Vector3(shoalMinX+0.5f,waterLevel,0),new Vector3(shoalMaxX-0.5f,waterLevel,0));
	Gizmos.color = Color.red;
	Gizmos.DrawSphere(shoalCenter, 0.1f);
	Gizmos.color = Color.yellow;
	Gizmos.DrawSphere(shoalCenterTarget, 0.05f);
}

public virtual void  GetRigidbodyList ()
{
	// FindObjectsOfType returns only active objects, so inactive rigidbodies are neither threats
	// nor flee sources.
	rigidbodyList = FindObjectsOfType<Rigidbody>();
}
}
