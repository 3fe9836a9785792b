/*
 * Releases seeds from a dandelion as its stem sways. Each frame after the first second of play,
 * the rate of change of a GrassFlow's rotation offset (found on this object or a child) builds up
 * a rip force. Each time that force passes seedStrength, one seed particle is emitted and the
 * remaining-seed count drops. The remaining fraction then picks which of three child head models
 * faces forward through SetFrame. Start must find the children named Dandelion Full, Half and
 * Quarter before Update or SetFrame can run.
 */
using UnityEngine;

public class Dandelion : MonoBehaviour {
	GrassFlow grassFlow;
	/// <summary>
	/// Absolute change of the GrassFlow rotation offset per second, recomputed every Update.
	/// </summary>
	float rotationSpeed;
	float previousRotation;

	public float releaseSpeed;
	public float totalSeeds;
	
	public float seedStrength;
	public float maxRipForce;

	float seedsLeft;
	/// <summary>
	/// Grows while rotationSpeed exceeds releaseSpeed and falls by one per second. It is kept
	/// within 0 to maxRipForce and reset to zero whenever a seed is released.
	/// </summary>
	float ripSeedForce;
     
	int seedFrame;

	public Vector2[] frameOffset;

	Transform DandelionFull;
	Transform DandelionHalf;
	Transform DandelionQuarter;

	public float emitRadius;

	public GameObject dandelionSeedParticleObject;

	public float seedSize;

	public Dandelion()
	{
		totalSeeds = 20;
		seedStrength = 50;
		maxRipForce = 200;
		emitRadius = 0.1f;
		seedSize = 0.3f;
	}

	/// <summary>
	/// Static, so it is shared by every dandelion; SetFrame only handles frames 0 to 3.
	/// </summary>
	public static float totalFrames = 4;	

	// Use this for initialization
	void Start () {
		grassFlow = (GrassFlow)GetComponentInChildren(typeof(GrassFlow));	
		seedsLeft = totalSeeds;	
		// Starting at totalFrames means seedFrame differs from the first computed target, so the
		// first active Update calls SetFrame.
		seedFrame = (int)totalFrames;
		Transform[] children = GetComponentsInChildren<Transform>() as Transform[];
		foreach (Transform child in children)
		{
			if(child.name.StartsWith("Dandelion Full"))
				DandelionFull= child;	

			if(child.name.StartsWith("Dandelion Half"))
				DandelionHalf= child;

			if(child.name.StartsWith("Dandelion Quarter"))
				DandelionQuarter= child;

		}

		if(DandelionFull==null)
		{
			Debug.DrawRay(transform.position, Vector3.up* 20, Color.red);
			Debug.Break();
		}

		DandelionHalf.position = DandelionFull.position;
		DandelionQuarter.position = DandelionFull.position;

		SetFrame(4);
	}
	
	// Update is called once per frame
	void Update () {
		// Nothing happens during the first second of play time.
		if(Time.time>=1)
		{
			// For example, an offset change of 0.5 over a 0.02 second frame gives a speed of 25.
			rotationSpeed = Mathf.Abs(grassFlow.GetCurrentRotation() - previousRotation) / Time.deltaTime;
			previousRotation = grassFlow.GetCurrentRotation();
		
			Color pivoColor = new Color();
			if(rotationSpeed < releaseSpeed)
				pivoColor = Color.gray;
			else
				pivoColor = Color.green;
			DebugUtility.DrawArrow(transform.position + Vector3.up*0.5f, -Vector3.right*0.5f, pivoColor);


			// With seedStrength 50 and a steady speed of 100, the force grows by about 99 per
			// second after decay, so one seed leaves roughly every half second.
			if(rotationSpeed>releaseSpeed)
				ripSeedForce += rotationSpeed * Time.deltaTime;

			if(ripSeedForce>seedStrength && seedsLeft > 0)
			{
				ripSeedForce = 0;
				seedsLeft --;
				// The spawn sphere shrinks as seeds run out. The energy of 6 matches
				// DandelionSeeds, which fades alpha as energy/6, so a new seed starts fully
				// opaque.
				dandelionSeedParticleObject.GetComponent<ParticleEmitter>().Emit( DandelionFull.position + Random.insideUnitSphere * emitRadius * (seedsLeft/totalSeeds) ,Vector3.zero, seedSize,6,Color.white);
				Particle[] particles = dandelionSeedParticleObject.GetComponent<ParticleEmitter>().particles;
				// The last entry in the array is treated as the seed just emitted and given a
				// random spin, then the array is written back.
				particles[particles.Length-1].rotation = Random.value * 360;
				dandelionSeedParticleObject.GetComponent<ParticleEmitter>().particles = particles;

			}

			// With 20 seeds: 20 left gives 3; 13 gives 1.95, rounded up to 2; 6 gives 0.9, rounded
			// up to 1; 0 gives 0.
			float targetFrame = (seedsLeft / totalSeeds) * (totalFrames-1);
			if(seedFrame != targetFrame)
			{
				seedFrame = Mathf.CeilToInt(targetFrame);
				SetFrame(seedFrame);
			}


			ripSeedForce -= Time.deltaTime;
			ripSeedForce = Mathf.Clamp(ripSeedForce, 0, maxRipForce);
		}
	}

	/// <summary>
	/// Shows one head model by zeroing its local rotation and flips the others 180 degrees about Z.
	/// Frame 0 flips all three, and any value outside 0 to 3 changes nothing.
	/// </summary>
	public void SetFrame(int frame)
	{
		switch(frame)
		{
		 case 3:
				DandelionFull.localEulerAngles = new Vector3(0,0,0);
				DandelionHalf.localEulerAngles = new Vector3(0,0,180);
				DandelionQuarter.localEulerAngles = new Vector3(0,0,180);
			break;
		case 2:
				DandelionFull.localEulerAngles = new Vector3(0,0,180);
				DandelionHalf.localEulerAngles = new Vector3(0,0,0);
				DandelionQuarter.localEulerAngles = new Vector3(0,0,180);
			break; 
		case 1:
				DandelionFull.localEulerAngles = new Vector3(0,0,180);
				DandelionHalf.localEulerAngles = new Vector3(0,0,180);
				DandelionQuarter.localEulerAngles = new Vector3(0,0,0);
			break; 
		case 0:
				DandelionFull.localEulerAngles = new Vector3(0,0,180);
				DandelionHalf.localEulerAngles = new Vector3(0,0,180);
				DandelionQuarter.localEulerAngles = new Vector3(0,0,180);
			break;


		}
	}

	public void  OnDrawGizmos ()
	{
	}
		
}
