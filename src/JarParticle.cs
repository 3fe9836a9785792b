/*
 * Moves a rigidbody particle by forces alone: it is pulled toward a point that drifts by
 * pointSpeed or follows an object tagged gravPointTag, plus a sideways push. With enableSpawn set,
 * after spawnDelay it heads for spawnLocation instead. On arriving or touching ground, it destroys
 * itself and has the prefab loader place enemy spawnEnemyPrefab, with an optional effect.
 */
using System;
using UnityEngine;

[Serializable]
public class JarParticle : MonoBehaviour
{
	public Rigidbody rb;

	public p isGrounded;

	[Space(40f)]
	public Vector3 gravitatePoint;

	public string gravPointTag = "Grav Point";

	public GameObject grabPointObj;

	public float gravForce;

	public float gravForceAdd;

	public bool sqrRootGravForce;

	public float sideForce;

	public Vector3 pointSpeed;

	public Vector3 startVel;

	[Space(40f)]
	public bool enableSpawn;

	public LoadPrefabByBounds enemySpawnPrefabLoader;

	public int spawnEnemyPrefab;

	public GameObject spawnEffectPrefab;

	public Vector3 offsetSpawnEffectPosition;

	public float spawnEffectSize = 1f;

	public Vector3 spawnLocation;

	public float spawnDelay;

	public float startTime;

	public bool goToSpawnLoc;

	public float towardSpawnForce = 10f;

	public float spawnDistTrigger = 0.3f;

	[Space(20f)]
	[Header("Spawn At global spawn location instead of particle position.")]
	public bool spawnAtGlobalSL;

	public virtual new void Start()
	{
		if (rb == null)
		{
			rb = (Rigidbody)GetComponent(typeof(Rigidbody));
		}
		if (isGrounded == null)
		{
			isGrounded = GetComponentInChildren<p>();
		}
		// gravitatePoint starts as an offset from the start position; a found tagged object
		// replaces it.
		gravitatePoint += transform.position;
		rb.velocity = startVel;
		startTime = Time.time;
		grabPointObj = GameObject.FindGameObjectWithTag(gravPointTag);
		if (grabPointObj != null)
		{
			gravitatePoint = grabPointObj.transform.position;
		}
	}

	public virtual new void Update()
	{
		if (enableSpawn)
		{
			if (!(Time.time <= startTime + spawnDelay))
			{
				goToSpawnLoc = true;
			}
		}
		if (goToSpawnLoc)
		{
			rb.AddForce((spawnLocation - transform.position).normalized * towardSpawnForce);
			if (Vector3.Distance(transform.position, spawnLocation) < spawnDistTrigger || isGrounded.isGrounded)
			{
				// Destroy takes effect at the end of the frame, so the spawn below still runs. The
				// enemy goes to spawnLocation when spawnAtGlobalSL is set, otherwise to where the
				// particle stopped.
				UnityEngine.Object.Destroy(gameObject);
				Vector3 val = default(Vector3);
				if (spawnAtGlobalSL)
				{
					val = spawnLocation;
				}
				else
				{
					val = transform.position;
				}
				if (enemySpawnPrefabLoader != null)
				{
					enemySpawnPrefabLoader.ForceLoadID(spawnEnemyPrefab);
					enemySpawnPrefabLoader.SetPosID(spawnEnemyPrefab, val);
				}
				if (spawnEffectPrefab != null)
				{
					GameObject gameObject = (GameObject)Instantiate(spawnEffectPrefab);
					gameObject.transform.position = val + offsetSpawnEffectPosition;
					gameObject.transform.localScale = gameObject.transform.localScale * spawnEffectSize;
				}
			}
			gravitatePoint = spawnLocation;
		}
		else
		{
			if (grabPointObj == null)
			{
				gravitatePoint += pointSpeed * Time.deltaTime;
			}
			else
			{
				gravitatePoint = grabPointObj.transform.position;
			}
			Vector3 val2 = gravitatePoint - transform.position;
			Vector3 val3 = val2 * gravForce;
			// The square-root option keeps the direction but compresses the strength, e.g.
			// magnitude 16 becomes 4.
			if (sqrRootGravForce)
			{
				val3 = val3.normalized * Mathf.Sqrt(val3.magnitude);
			}
			val3 += val3.normalized * gravForceAdd;
			rb.AddForce(val3);
			// The side force is perpendicular to the offset in the XY plane, e.g. offset (1,0)
			// pushes along (0,-1), which adds a swirl around the point.
			rb.AddForce(new Vector3(val2.y, 0f - val2.x, 0f).normalized * sideForce);
		}
	}

	public virtual new void OnDrawGizmosSelected()
	{
	}

	public virtual void Main()
	{
	}
}
