/*
 * Drives a jar that, once its lid is held open past a delay, fades in, shakes, switches to boss
 * music, pulls tagged enemies toward itself and spawns particles that fall in and are absorbed.
 * Update handles the toggle chain lidOn, then enableMagic, then dragonDead and flyAway, while
 * FixedUpdate applies the forces. Each ToggleBoolean has its current value set first and its
 * Update called after, and only then are its edge flags read. Once dragonDead turns on, the magic
 * stops being enabled, the music fades, the particles are cleared and, after flyAwayDelay, the jar
 * is lifted away.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class EvilJar_Magic : MonoBehaviour
{

	public PickUpRigidbody pRB;
	public Rigidbody rb;
	public StopFrictionDrag sFric;

	public AlphaControl alphaCtrl;
	public FloatLerp alpha;

	public SetFrameBounds scare;
	public StayInRoomArea lockCam;
	
	public ToggleBoolean lidOn;
	public float effectDelay = 1.0f;
	public ToggleBoolean enableMagic;

	public TriggerMusic triggerMusic;
	public AudioClip jarMusic;

	public GameObject enemyParticlePrefab;
	public Timer emitEnemyTimer;
	public int part_Layer = 21;

	public float partStartDist = 20.0f;
	public float partDrag = 3.0f;
	public float absorbDist = 0.3f;

	public Array particles;
	public int maxParticles = 5;

	public float pSideForce = 10.0f;
	public float pGravForce = 15;
	public float pGravForceAdd = 5.0f;
	
	public int pRendQueue = 3001;
	
	public Rigidbody[] enemyRBs;
	public string enemyTag = "Enemy";

	public AnimationCurve enemyDragInCurve;
	public float enemyDragInForce;
	public AnimationCurve enemyDragInTimeCurve;

	public ToggleBoolean dragonDead;
	public AudioSource dragonDeadScream;
	public Shakiness cameraShakiness;
	public float minShake = 0.3f;
	public float maxShake = 0.7f;
	
	public ToggleBoolean flyAway;
	public float flyAwayDelay = 2.0f;
	
	public SquashPhysics squash;
	public AnimationCurve squashAnim;
	public AnimationCurve squashAnimFlyAway;
	public AnimationCurve flyAwayVel;
	public GameObject flyEffect;
	public float fadeOutMusicSpd = 0.2f;
	
	public AudioSource flyAudio;
	public float flyAudioDelay;
	public bool playedFlyAwayAudio;

	public void GetEnemyRBs()
	{
		// Collects every Rigidbody whose GameObject carries enemyTag. It runs only when the magic
		// turns on, so enemies created later are not pulled in.
		Rigidbody[] enemyRBs_Any = FindObjectsOfType<Rigidbody>();
		var enemyRBs_Array = new Array();
		for(int i = 0; i < enemyRBs_Any.Length; ++i) if(enemyRBs_Any[i].gameObject.tag == enemyTag) enemyRBs_Array.Add(enemyRBs_Any[i]);
		enemyRBs = (Rigidbody[])(enemyRBs_Array.ToBuiltin(typeof(Rigidbody)));
	}

	public void Start()
	{
		// These lookups assume the jar has a parent whose children hold the pickup, squash,
		// rigidbody and friction components.
		pRB = (PickUpRigidbody)(transform.parent).GetComponentInChildren(typeof(PickUpRigidbody));
		alphaCtrl = (AlphaControl)GetComponent(typeof(AlphaControl));
		scare = (SetFrameBounds)GetComponentInChildren(typeof(SetFrameBounds));
		lockCam = (StayInRoomArea)GetComponentInChildren(typeof(StayInRoomArea));
		squash = (SquashPhysics)transform.parent.GetComponentInChildren(typeof(SquashPhysics));
		triggerMusic = (TriggerMusic)FindObjectOfType(typeof(TriggerMusic));

		particles = new Array();

		// The shake component is read only when the main camera has a parent; otherwise
		// cameraShakiness keeps its Inspector value.
		if(Camera.main.transform.parent != null) cameraShakiness = (Shakiness)Camera.main.transform.parent.GetComponent(typeof(Shakiness));

		rb = ((Rigidbody)transform.parent.GetComponentInChildren(typeof(Rigidbody)));
		sFric = ((StopFrictionDrag)transform.parent.GetComponentInChildren(typeof(StopFrictionDrag)));
	}

	public void FixedUpdate()
	{
		if(enableMagic.current)
		{
			for(int i = 0; i < enemyRBs.Length; ++i)
			{
				// An enemy destroyed since the list was built compares equal to null in Unity, so
				// it is skipped.
				if(enemyRBs[i] == null)
				{
					continue;
				}
				Vector3 dragVector = transform.position - enemyRBs[i].transform.position;
				// The force points at the jar and is scaled by distance, by time since the magic
				// started and by enemyDragInForce. For example, an enemy 4 units away with curve
				// values 0.5 and 1 and a force of 10 gets a 5-unit pull toward the jar.
				dragVector = dragVector.normalized * enemyDragInCurve.Evaluate(dragVector.magnitude) * enemyDragInTimeCurve.Evaluate(Time.time - enableMagic.toggledTrueTime) * enemyDragInForce;
				enemyRBs[i].AddForce(dragVector);
			}
		}

		if(flyAway.current)
		{
			flyEffect.SetActive(true);
			float f = flyAwayVel.Evaluate(Time.time - flyAway.toggledTrueTime);
			// Only the vertical velocity follows the curve; the horizontal motion is kept.
			rb.velocity = new Vector3(rb.velocity.x, f, rb.velocity.z);
		}
	}

	public void Update()
	{
		//dragonDead death beginning scream
		dragonDead.Update();
		if(dragonDead.toggledTrue) dragonDeadScream.Play();
		
		//dragonDead squash offset, and fade out music
		if(dragonDead.current)
		{
			squash.addSquash = squashAnim.Evaluate(Time.time - dragonDead.toggledTrueTime);
			// The volume drops by fadeOutMusicSpd per second, so at 0.2 a full volume of 1 reaches
			// 0 in 5 seconds.
			triggerMusic.desiredMusicVolume = Mathf.MoveTowards(triggerMusic.desiredMusicVolume, 0, Time.deltaTime*fadeOutMusicSpd);
		}


		//flyAway
		flyAway.current = dragonDead.current && Time.time > dragonDead.toggledTrueTime + flyAwayDelay;
		flyAway.Update();
		
		//flyAway squash offset
		if(flyAway.current)
		{
			// This runs after the death squash, so once flyAway is on, its curve overrides the
			// earlier value each frame.
			squash.addSquash = squashAnimFlyAway.Evaluate(Time.time - flyAway.toggledTrueTime);
			if(!playedFlyAwayAudio && Time.time > flyAway.toggledTrueTime + flyAudioDelay)
			{
				playedFlyAwayAudio = true;
				flyAudio.Play();
			}
		}

		// enableMagic is set to on after the animation lid opening plays and a delay occurs
		lidOn.current = pRB.isPickingUp;
		lidOn.Update();
		if(lidOn.toggledTrue)
		{
			triggerMusic.music.clip = jarMusic;
			triggerMusic.forceBossMusic = true;
		}
		// This is the only place in this class that sets enableMagic on, and a dead dragon blocks
		// it.
		if(lidOn.current && Time.time > lidOn.toggledTrueTime+effectDelay && !dragonDead.current) enableMagic.current = true;
		
		//effects when enableMagic is toggled
		enableMagic.Update();
		if(enableMagic.toggledTrue)
		{
			lockCam.room.disable = false;
			scare.enabled = true;
			alpha.target = 1.0f;
			((ShakeRB)transform.parent.GetComponent(typeof(ShakeRB))).enabled = true; // shake jars effects start
			// The enemy list is rebuilt on each rising edge of the magic.
			GetEnemyRBs();
		}
		if(enableMagic.toggledFalse)
		{
			alpha.target = 0;
			((ShakeRB)transform.parent.GetComponent(typeof(ShakeRB))).enabled = false; // shake jars effects stop
		}
		alpha.Lerp();
		alphaCtrl.mainAlpha = alpha.current;
		

		// enemies are spawned at regualar intervals while the magic is active
		if(enableMagic.current && particles.length < 5)
		{
			emitEnemyTimer.Update();
			if(emitEnemyTimer.current)
			{
				GameObject p = (GameObject)GameObject.Instantiate(enemyParticlePrefab);
				p.layer = part_Layer;
				JarParticle jp = (JarParticle)p.GetComponent(typeof(JarParticle));
				jp.sideForce = pSideForce;
				jp.gravForce = pGravForce;
				jp.gravForceAdd = pGravForceAdd;
				jp.sqrRootGravForce = true;

				float angle = Random.value*Mathf.PI*2;
				// The spawn point lies on a circle of radius partStartDist in the XY plane around
				// the jar; an angle of π/2 with the default of 20 places it 20 units above.
				p.transform.position = transform.position + new Vector3(Mathf.Cos(angle), Mathf.Sin(angle), 0) * partStartDist;
				Rigidbody r = (Rigidbody)p.GetComponent(typeof(Rigidbody));
				r.drag = partDrag;

				particles.Push(p.transform);
				RenderQueue rq = ((RenderQueue)p.GetComponent(typeof(RenderQueue)));
				rq.queue = pRendQueue;
			}
		}


		// removes particles
		if(!RuntimeServices.EqualityOperator(particles, null))
		for(int i = particles.length-1; i >= 0; --i)
		{
			object item = particles[i];
			// Entries are coerced to Transform through the Boo runtime when they are stored as
			// another type.
			if(!(item is Transform)) item = RuntimeServices.Coerce(item, typeof(Transform));
			Transform t = (Transform)item;
			float dist = Vector3.Distance(t.position, transform.position);

			// Once the dragon is dead, every remaining particle is removed on the same frame,
			// whatever its distance.
			if(dist < absorbDist || dragonDead.current)
			{
				Destroy(t.gameObject);
				particles.RemoveAt(i);
				cameraShakiness.multiplier = Random.Range(minShake, maxShake);
			}
		}


	}
}
