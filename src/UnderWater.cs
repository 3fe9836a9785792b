/*
 * Applies water effects to one character while its isUnderwater toggle is on; WaterArea writes
 * that flag each frame. Start finds the rigidbody, face UV groups, renderer, pickup, jump and
 * input components through the parent and builds a depth-to-pitch curve. On entering or leaving
 * water Update changes face frames, audio volume and vertical speed; while under, it measures
 * depth below the entry height, can re-probe the surface through the WaterArea list, and blends
 * renderer and prop colours. FixedUpdate adds the buoyancy push and a jump-out push near the
 * surface.
 */
using System;
using UnityEngine;
using UnityScript;
using Object = UnityEngine.Object;

[Serializable]
public class UnderWater : MonoBehaviour
{
	[Space(60)]
	public Rigidbody rb;
	
	public UVFrameGroups frameGroups;
	
	public Renderer rend;
	
	public UnityScript.Lang.Array propRends;
	
	public PickableRigidbody pickable;
	
	public JumpSwim jumpSwim;
	
	public ControllerInput input;
	
	[Space(60)]
	public float pushForce = 5;
	
	[Space(10)]
	public bool usePushForceCurve;
	
	public float pushForceCurveMultiplier = 1.0f;
	
	public AnimationCurve pushForceCurve;
	
	[Space(10)]
	public float waterInSlowDown = 0.4f;
	
	public float waterOutJumpOut = 2.5f;
	
	public float waterDrag = 2;
	
	public float waterAngularDrag = 1;
	
	public bool emitBubbles = true;
	
	public bool makeWaves = true;
	
	public bool makeSplashes = true;
	
	public float noSplahUntil;
	
	public float outOfWaterForce = 10;
	
	public float outOfWaterDeepness = 0.5f;
	
	public float disableJumpDuration = 0.4f;
	
	[Space(30)]
	public AudioSource underwaterAudio;
	
	public float highPitch = 1.3f;
	
	public float lowPitch = 0.8f;
	
	public float maxDeepness = 4;
	
	public bool dynamicWaterSurfaceCheck;
	
	public float surfaceCheckOffset = 0.1f;
	
	[Space(30)]
	public bool changeColor;
	
	public Color originalColor;
	
	public Color waterColor;
	
	public bool dontChangeWaterColor;
	
	public float blendColorDuration = 1;
	
	public float blendSpeed = 5;
	
	public string colorProp = "_Color";
	
	[Space(30)]
	public bool testRB = true;
	
	[Space(60)]
	public ToggleBoolean isUnderwater;
	
	public float deepness;
	
	public float sinkHeight;
	
	public AnimationCurve underwaterPitchCurve;
	
	public float getWaterAreas_LastTime;
	
	public float disableGetWaterAreasDuration = 5;
	
	public WaterArea[] waterAreas;
	
	public Timer getTimer;
	
	[Space(30)]
	public bool loadPlayerSeaBubblesEffect;
	
	public GameObject player_SeaParticlesPrefab;
	
	public GameObject player_SeaParticles;
	
	public float disableSeaPart_Delay = 4;
	
	[Space(30)]
	public bool hideProps;
	
	public bool unhideProps;
	
	public virtual void Start()
	{
		if ( loadPlayerSeaBubblesEffect && player_SeaParticlesPrefab == null )
		{
			// The effect is instantiated once here and afterwards only switched on and off; it
			// stays null if the prefab can't be loaded.
			player_SeaParticlesPrefab = (GameObject)Resources.Load("Prefabs/Misc/Sea Particles",typeof(GameObject));
			if ( player_SeaParticlesPrefab != null )
			{
				player_SeaParticles = (GameObject)Instantiate(player_SeaParticlesPrefab);
			}
		}

		// Components are looked up on the parent and its children; without a parent only the
		// renderer falls back to this object.
		if ( transform.parent != null )
		{
			if ( testRB )
			{
				rb = transform.parent.GetComponent<Rigidbody>();
			}
			
			frameGroups = transform.parent.GetComponentInChildren<UVFrameGroups>();
			
			if ( rend==null )
			{
				rend = transform.parent.GetComponentInChildren<Renderer>();
			}
			
			pickable = transform.parent.GetComponentInChildren<PickableRigidbody>();
			
			jumpSwim = transform.parent.GetComponentInChildren<JumpSwim>();
			
			input = transform.parent.GetComponentInChildren<ControllerInput>();
		}

		if ( rend == null )
		{
			rend = GetComponent<Renderer>();
		}

		// Pitch runs from highPitch at depth 0 to lowPitch at maxDeepness, so deeper water sounds
		// lower.
		underwaterPitchCurve = new AnimationCurve();
		underwaterPitchCurve.AddKey(0,highPitch);
		underwaterPitchCurve.AddKey(maxDeepness,lowPitch);
		
		GetWaterAreas();

		// The starting colour is captured once so leaving water can blend back to it.
		if ( changeColor )
		{
			if ( rend.material.HasProperty(colorProp) )
			{
				originalColor = rend.material.GetColor(colorProp);
			}
			else if ( transform.parent != null )
			{
				print(transform.parent.name+" Underwater script: Doesn't have color property: "+colorProp);
			}
		}
		
		// Delays the first timed refresh of water areas by 0.1 s, since they were just fetched
		// above.
		getTimer.next = Time.time + 0.1f;
	}

	public virtual void Update()
	{
		// One-shot switches: each runs once and clears itself.
		if ( hideProps )
		{
			hideProps = false;
			HideProps();
		}
		
		if ( unhideProps )
		{
			unhideProps = false;
			UnhideProps();
		}
		
		getTimer.Update();
		if ( getTimer.current )
		{
			GetWaterAreas();
		}
		
		// Updated before the edge checks so toggledTrue and toggledFalse reflect the latest value
		// written to current.
		isUnderwater.Update();
		if ( rb == null && transform.parent != null && testRB )
		{
			rb = transform.parent.GetComponent<Rigidbody>();
		}
		if ( isUnderwater.toggledTrue )
		{
			if ( frameGroups != null )
			{
				frameGroups.SetFrame("Mouth","Hold Breath");
				frameGroups.SetFrame("Eyes","Worried");
				if ( underwaterAudio != null )
				{
					underwaterAudio.volume = 1;
				}
			}
			// The entry height serves as the surface level: deepness is this height minus the
			// current y.
			sinkHeight = transform.position.y;
			// Only downward speed is damped on entry; e.g. -10 with waterInSlowDown 0.4 becomes
			// -4.
			if ( rb != null && rb.velocity.y < 0 )
			{
				Vector3 vel = rb.velocity;
				vel.y = rb.velocity.y * waterInSlowDown;
				rb.velocity = vel;
			}
			if ( jumpSwim != null )
			{
				jumpSwim.disableJumpUntil = Time.time + disableJumpDuration;
			}
			if ( player_SeaParticles != null )
			{
				player_SeaParticles.SetActive(true);
			}
		}
		if ( isUnderwater.toggledFalse )
		{
			if ( frameGroups != null )
			{
				frameGroups.SetFrame("Mouth","Closed");
				frameGroups.SetFrame("Eyes","Open");
				if ( underwaterAudio != null )
				{
					underwaterAudio.volume = 0;
				}
			}
			// Only upward speed is boosted on exit; e.g. 3 with waterOutJumpOut 2.5 becomes 7.5.
			if ( rb != null && rb.velocity.y > 0 )
			{
				Vector3 vel = rb.velocity;
				vel.y = rb.velocity.y * waterOutJumpOut;
				rb.velocity = vel;
			}
			if ( testRB && rb == null )
			{
				if ( transform.parent != null )
				{
					rb = transform.parent.GetComponent<Rigidbody>();
				}
				else
				{
					rb = transform.GetComponent<Rigidbody>();
				}
			}
		}
		if ( isUnderwater.current )
		{
			deepness = sinkHeight - transform.position.y;
			// Moves the surface estimate one surfaceCheckOffset step per frame, up while the point
			// just above is still water and down while the estimate itself is dry, so it follows a
			// changing water level.
			if ( dynamicWaterSurfaceCheck )
			{
				if ( CheckPointForWater(new Vector3(transform.position.x,sinkHeight+surfaceCheckOffset,transform.position.z)) )
				{
					sinkHeight += surfaceCheckOffset;
				}
				else if ( !CheckPointForWater(new Vector3(transform.position.x,sinkHeight,transform.position.z)) )
				{
					sinkHeight -= surfaceCheckOffset;
				}
			}
			if ( underwaterAudio != null )
			{
				underwaterAudio.pitch = underwaterPitchCurve.Evaluate(deepness);
			}
		}
		else
		{
			// The bubble effect stays active for disableSeaPart_Delay seconds after leaving water.
			if ( player_SeaParticles != null && Time.time > isUnderwater.toggledFalseTime + disableSeaPart_Delay )
			{
				player_SeaParticles.SetActive(false);
			}
			deepness = 0;
		}

		if ( changeColor )
		{
			if ( rend == null && transform.parent != null )
			{
				rend = transform.parent.GetComponentInChildren<Renderer>();
			}
			if ( rend != null )
			{
				if ( rend.material.HasProperty(colorProp) )
				{
					Color c = new Color();
					if ( isUnderwater.current )
					{
						// Lerping by deltaTime * blendSpeed eases toward the target; at 60 fps
						// with blendSpeed 5 about 8% of the remaining difference closes each
						// frame.
						c = Color.Lerp(rend.material.GetColor(colorProp),waterColor,Time.deltaTime * blendSpeed);
						rend.material.SetColor(colorProp,c);
						PropSetCol(c);
					}
					// The blend back runs only for blendColorDuration seconds after leaving water;
					// after that the material is no longer written.
					if ( !isUnderwater.current && Time.time < isUnderwater.toggledFalseTime + blendColorDuration )
					{
						c = Color.Lerp(rend.material.GetColor(colorProp),originalColor,Time.deltaTime * blendSpeed);
						rend.material.SetColor(colorProp,c);
						PropSetCol(c);
					}
				}
				else if ( transform.parent != null )
				{
					print(transform.parent.name+" Underwater script: Doesn't have color property: "+colorProp+" on "+rend.transform.name+". Disabling color change.");
					// Turning changeColor off keeps this check and message from repeating every
					// frame.
					changeColor = false;
				}
			}
		}
	}

	public virtual void HideProps()
	{
		if ( propRends != null )
		{
			for ( int i = 0; i < propRends.length; i++ )
			{
				Renderer ren = (Renderer)propRends[i];
				ren.gameObject.SetActive(false);
			}
		}
	}

	public virtual void UnhideProps()
	{
		if ( propRends != null )
		{
			for ( int i = 0; i < propRends.length; i++ )
			{
				Renderer ren = (Renderer)propRends[i];
				ren.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Props added here are hidden, shown and tinted together with the character; the list is
	/// created on first use.
	/// </summary>
	public virtual void AddPropRend( Renderer rend )
	{
		if ( propRends == null )
		{
			propRends = new UnityScript.Lang.Array();
		}
		propRends.Add(rend);
	}

	public virtual void PropSetCol( Color col )
	{
		if ( propRends != null )
		{
			for ( int i = 0; i < propRends.length; i++ )
			{
				Renderer ren = (Renderer)propRends[i];
				if ( ren != null )
				{
					// Tints the main material colour, not colorProp, and skips entries that are
					// null or destroyed.
					ren.material.color = col;
				}
			}
		}
	}

	/// <summary>
	/// True if any known WaterArea contains the point; false when the list is empty or not yet
	/// fetched.
	/// </summary>
	public virtual bool CheckPointForWater( Vector3 point )
	{
		if ( waterAreas != null )
		{
			for ( int i = 0; i < waterAreas.Length; i++ )
			{
				if ( waterAreas[i].IsPointInWater(point) )
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Refreshes the scene-wide WaterArea list and has each area refresh its own UnderWater list at
	/// the end of the frame.
	/// </summary>
	public virtual void GetWaterAreas()
	{
		waterAreas = FindObjectsOfType<WaterArea>();
		for ( int i = 0; i < waterAreas.Length; i++ )
		{
			StartCoroutine(waterAreas[i].GetUnderWaterObjs());
		}
	}

	public virtual void FixedUpdate()
	{
		if ( isUnderwater.current && rb != null )
		{
			// Buoyancy is suspended while the character is being picked up.
			if ( pickable == null || !pickable.beingPicked.current )
			{
				float f = pushForce;
				if ( usePushForceCurve )
				{
					// With the curve on, the push depends on depth instead of the fixed pushForce.
					f = pushForceCurve.Evaluate(deepness) * pushForceCurveMultiplier;
				}
				rb.AddForce(Vector3.up * f);
			}
			if ( input != null && input.inputButtonB.down )
			{
				// The jump-out push works only near the surface, e.g. at a depth under 0.5 with
				// the default outOfWaterDeepness.
				if ( deepness < outOfWaterDeepness )
				{
					if ( pickable == null || !pickable.beingPicked.current )
					{
						rb.AddForce(new Vector3(0,outOfWaterForce,0));
					}
				}
			}
		}
	}
}
