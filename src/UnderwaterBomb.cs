/*
 * A bomb whose sensitivity works as a fuse: motion faster than min and any collision contact wear
 * it down. When it drops below zero the bomb explodes once, pushing every Rigidbody, damaging
 * Health within explosionRadius and loosening its chain joints. Start reads components from the
 * parent, so the bomb needs a parent.
 */
using UnityEngine;

[System.Serializable]
public class UnderwaterBomb : MonoBehaviour
{
	public Rigidbody rb;
	public float sensitivity = 1;
	public float movementSensitivity = 2;
	public float touchSensitivity = 3;
	public float min = 0.1f;
	public VColorGroupAlpha alpha;
	public bool explode;
	public GameObject[] explodePrefabs;
	public AudioSource explodeSound;
	public float explosionRadius = 4;
	public float explosionForce = 2000;
	public float upMod = 1;
	public float damage = 150;
	public float hurtDamage = 30;
	public ConstantForce cForce;
	public Vector3 setConstantForce;
	public SpringJoint[] sj;
	public float chainRandomize = 0.4f;
	public Collider[] disableCols;
	
	public virtual void Start()
	{
		rb = GetComponent<Rigidbody>();
		alpha = transform.parent.GetComponentInChildren<VColorGroupAlpha>();
		cForce = GetComponent<ConstantForce>();
		sj = transform.parent.GetComponentsInChildren<SpringJoint>();
	}
	
	public virtual void Update()
	{
		// At speed 2 with movementSensitivity 2 and deltaTime 0.02, 0.08 is removed per frame, so
		// a sensitivity of 1 runs out on about the 13th frame.
		if(rb.velocity.magnitude > min)
			sensitivity -= rb.velocity.magnitude*Time.deltaTime*movementSensitivity;
		float dist;
		if(sensitivity < 0 && explode == false)
		{
			alpha.setAlphaGroups[0].alpha = 0;
			for(var i = 0; i < explodePrefabs.Length; i++)
			{
				var g = Instantiate(explodePrefabs[i]) as GameObject;
				g.transform.position = transform.position;
			}
			var outwards = GameObject.FindObjectsOfType<Rigidbody>();
			for(var i = 0; i < outwards.Length; i++)
				outwards[i].AddExplosionForce(explosionForce, transform.position, explosionRadius, upMod);
			
			if(explodeSound != null)
				explodeSound.Play();
			
			var healths = GameObject.FindObjectsOfType<Health>();
			for(var i = 0; i < healths.Length; i++)
			{
				dist = Vector3.Distance(transform.position, healths[i].transform.position);
				if(dist < explosionRadius)
				{
					// Damage falls off linearly. At distance 1 within a radius of 4 the factor is
					// 0.75, so damage 150 removes 112.5; that is above hurtDamage 30, so Hurt is
					// also set.
					var per = 1-dist/explosionRadius;
					var div = damage*per;
					healths[i].health -= div;
					if(div > hurtDamage)
						if(healths[i].transform.parent != null)
						{
							var hurt = healths[i].transform.parent.GetComponentInChildren<Hurt>();
							if(hurt != null)
								hurt.hurt.current = true;
						}
				}
			}
			
			foreach(var col in disableCols)
				col.enabled = false;
			
			cForce.force = setConstantForce;
			
			for(var i = 0; i < sj.Length; i++)
			{
				// Auto-configuration is turned off so each connected anchor keeps its random
				// offset of up to chainRandomize on y and then on x.
				sj[i].autoConfigureConnectedAnchor = false;
				var anchor = sj[i].connectedAnchor;
				anchor.y = anchor.y + Random.Range(-chainRandomize, chainRandomize);
				sj[i].connectedAnchor = anchor;
				anchor = sj[i].connectedAnchor;
				anchor.x = anchor.x + Random.Range(-chainRandomize, chainRandomize);
				sj[i].connectedAnchor = anchor;
			}
			
			explode = true;
		}
	}
	
	public virtual void OnCollisionStay (Collision col)
	{
		if(col.contacts.Length > 0)
			sensitivity -= touchSensitivity*Time.deltaTime;
	}
}
