/*
 * Times a rocket's launch and explosion on a Projectile and scales its flame shake by a curve over
 * time since shootTime. Start draws random launch and explosion delays. Update launches once
 * Time.time passes shootTriggerTime, explodes explodeAfterShootTriggerTime after the projectile's
 * shootTime, and spawns debris, smoke, sparks and a flash on the explosion edge. After launch it
 * also bends the horizontal speed away from avoidPoint. Setting reset re-arms everything with a
 * new launch time.
 */
using UnityEngine;

[System.Serializable]
public class Rocket : MonoBehaviour {
	
	public Projectile rocketProjectile;
	public Shakiness fireShakiness;
	public Vector3 defaultScale;
	public Vector3 defaultMaxScaleShake;
	public Vector3 defaultMinScaleShake;
	public AnimationCurve scaleFireOverTime;
	public float multiplyScaleCurve = 1;

	public bool shootSpeedRandomize;
	public Vector2 shootSpeedRandomizeValue;

	public bool readyToShoot;
	public Vector2 shootTriggerTimeRange;

	public float shootTriggerTime;
	public bool shotRocket;

	public Vector2 explodeAfterShootTriggerTimeRange;

	public float explodeAfterShootTriggerTime;
	public ToggleBoolean explode;
	public Renderer rocketRenderer;
	public float randomizeXStartSpeed;
	public bool reset;

	public GameObject pieces;
	public GameObject explosionSmoke;
	public GameObject sparksExplosion;
	public GameObject flash;
	public Color[] sparksColorList;

	public Transform avoidPoint;
	public Vector3 avoidPointDeltaPos;
	public float avoidPointCurrentDistance;
	public float avoidRange;
	public float avoidRangeCurve;
	public float avoidPower;
	public float currentAvoirPower;

	public AudioSource launchSound;
	public Vector2 launchSoundPitchRange = new Vector2(0.7f, 1);
	
	
	public virtual void Start () 
	{
		defaultScale = transform.localScale;
		
		defaultMaxScaleShake = fireShakiness.maxScale;
		defaultMinScaleShake = fireShakiness.minScale;

		// Start uses the drawn value as an absolute Time.time, while reset adds the current time
		// to it.
		shootTriggerTime = Random.Range(shootTriggerTimeRange.x, shootTriggerTimeRange.y);
		explodeAfterShootTriggerTime = Random.Range(explodeAfterShootTriggerTimeRange.x, explodeAfterShootTriggerTimeRange.y);

		if(shootSpeedRandomize)
			rocketProjectile.shootSpeed.y = Random.Range(shootSpeedRandomizeValue.x, shootSpeedRandomizeValue.y);
	}
	
	public virtual void Update () 
	{
		// Example: 0.5 seconds after shootTime with multiplyScaleCurve 2, the curve is sampled at
		// 1.
		float newScale = scaleFireOverTime.Evaluate((Time.time - rocketProjectile.shootTime) * multiplyScaleCurve);
		fireShakiness.defaultLocalScale = defaultScale * newScale;
		fireShakiness.maxScale = defaultMaxScaleShake * newScale;
		fireShakiness.minScale = defaultMinScaleShake * newScale;

		// Stays true every frame after the deadline. Only explode's toggledTrue edge spawns
		// effects, so they appear once.
		if(shotRocket && Time.time > rocketProjectile.shootTime + explodeAfterShootTriggerTime)
		{
			rocketProjectile.enabled = false;
			explode.current = true;
			rocketRenderer.enabled = false;
		}

		if(readyToShoot && ! shotRocket && Time.time > shootTriggerTime)
		{
			rocketProjectile.shoot = true;
			// Adds to the existing x speed, so the randomisation accumulates over repeated
			// launches.
			rocketProjectile.shootSpeed.x += Random.Range(-randomizeXStartSpeed, randomizeXStartSpeed);

			// Redrawn on each launch, so each reset cycle explodes after a new delay.
			explodeAfterShootTriggerTime = Random.Range(explodeAfterShootTriggerTimeRange.x, explodeAfterShootTriggerTimeRange.y);

			shotRocket = true;
			launchSound.pitch = Random.Range(launchSoundPitchRange.x, launchSoundPitchRange.y);
			launchSound.Play();
		}

		if(reset)
		{
			rocketRenderer.enabled = true;
			shotRocket = false;
			explode.current = false;
			rocketProjectile.enabled = true;
			shootTriggerTime = Time.time + Random.Range(shootTriggerTimeRange.x, shootTriggerTimeRange.y);
			rocketProjectile.reset = true;
			reset = false;
		}

		explode.Update();


		if(explode.toggledTrue)
		{
			GameObject spawnedPieces = (GameObject) Instantiate(pieces, transform.position, transform.rotation);
			PiecesExplosion pieceExplosion = ((PiecesExplosion) spawnedPieces.GetComponent(typeof(PiecesExplosion)));
			pieceExplosion.parentInertia = rocketProjectile.speed;
			GameObject spawnedSmoke = (GameObject) Instantiate(explosionSmoke, transform.position, Quaternion.identity);
			GameObject spawnedSparks = (GameObject) Instantiate(sparksExplosion, transform.position, Quaternion.identity);
			FWSparks fwSparks = ((FWSparks) spawnedSparks.GetComponent(typeof(FWSparks)));
			// Index is Round(value*(n-1)). With 4 colours a value of 0.5 gives Round(1.5)=2, and
			// the two end colours each get half the weight of the middle ones.
			fwSparks.endColor = sparksColorList[Mathf.RoundToInt(Random.value * (sparksColorList.Length-1))];

			//flash
			GameObject spawnedFlash = (GameObject) Instantiate(flash);
			spawnedFlash.transform.position = transform.position;
		}


		if(shotRocket)
		{
			avoidPointDeltaPos = transform.position - avoidPoint.position;
			// Applies only while the x speed's sign differs from the sign of the offset from
			// avoidPoint. Power = sign(dx)*(max(0,range-dist)/range)^curve*avoidPower*dt. For
			// example, range 10, distance 5 and curve 2 give 0.25*avoidPower*dt, and the push is
			// zero at or beyond range.
			if(Mathf.Sign(rocketProjectile.speed.x) != Mathf.Sign(avoidPointDeltaPos.x))
			{
				avoidPointCurrentDistance = avoidPointDeltaPos.magnitude;
				
				currentAvoirPower = Mathf.Sign(avoidPointDeltaPos.x) * Mathf.Pow(Mathf.Max(0, avoidRange - avoidPointCurrentDistance)/avoidRange, avoidRangeCurve) * avoidPower * Time.deltaTime;
				rocketProjectile.speed.x += currentAvoirPower;
			}
		}
	}
}
