/*
 * Damages every living Health within radius of a center point each frame and knocks its body
 * outward. Each hit Health is then ignored for disableDuration seconds through SpikeDamageDisable
 * entries. The Health list is refreshed whenever getTimer reports current.
 */
using System;
using UnityEngine;

/// <summary>
/// Records one Health and the Time.time after which it can be hit again.
/// </summary>
[Serializable]
public class SpikeDamageDisable {
	public Health health;
	public float disableUntil;
	
	public SpikeDamageDisable(Health useHealth, float setTime){
		health = useHealth;
		disableUntil = setTime;
	}
}

[Serializable] public class SpikesDamage : MonoBehaviour {

	[Header("--------------------------Input-------------------")]
	public Vector3 center;
	public bool centerIsPos;
	public float radius;
	
	[Space(30)]
	public Health[] targets;
	public Rigidbody[] targetsRB;
	public float rbVelocityOut;
	public float rbVelBiasSides;
	public float damage;
	public bool explode;
	public float disableDuration;
	public bool onlyFallingDamage;
	
	[Space(30)]
	public GameObject impactPrefab;
	public bool impactOnTarget;
	
	
	[Space(30)]
	public AudioSource[] damageSounds;

	
	[Space(30)]
	public bool debug = true;
	
	[Header("------------------------Values------------------")]
	public UnityScript.Lang.Array disableList;
	public UnityScript.Lang.Array removeAtID;
	public Timer getTimer;
	
	
	public virtual void SpikesDamage_ChangeRange (float newRange) {
		//-------Change the range------
		radius = newRange;
		
	}

	public virtual void Start () {
		GetTargets();
		
		disableList = new UnityScript.Lang.Array();
		removeAtID = new UnityScript.Lang.Array();
		
		// Guards against an unset timer interval by defaulting it to 4.
		if(getTimer.every == 0) getTimer.every = 4;
	}

	public virtual void Update () {
		getTimer.Update();
		if(getTimer.current) GetTargets();
		UpdateSpikes();
	}
	
	public virtual void UpdateSpikes () {
		var useCenter = center;
		// With centerIsPos set, center is a local offset from this transform.
		if(centerIsPos) useCenter = transform.TransformPoint(center);
		
		SpikeDamageDisable tempDisable;
		for(int i = 0; i < targets.Length; i ++){
			if(targets[i] == null) continue;
			if(targets[i].health <= 0) continue;
			
			// When onlyFallingDamage is set, targets with a body are hit only while falling faster
			// than 1 unit per second.
			if(onlyFallingDamage && targetsRB[i] != null) if(targetsRB[i].velocity.y >= -1) continue;
			
			var runThis = true;
			// A target still in disableList is skipped, so each hit is followed by a cooldown.
			for(int v = 0; v < disableList.length; v ++){
				tempDisable = disableList[v] as SpikeDamageDisable;
				if(targets[i] == tempDisable.health) runThis = false;
			}
			if(!runThis) continue;
			
			if(Vector3.Distance(useCenter, targets[i].transform.position) < radius){
				//---RB---
				Rigidbody targetRB = null; if(targets[i].transform.parent != null) targetRB = targets[i].transform.parent.GetComponentInChildren<Rigidbody>();
				Hurt targetHurt = null; if(targets[i].transform.parent != null) targetHurt = targets[i].transform.parent.GetComponentInChildren<Hurt>();
				
				// The body's velocity is replaced with a speed of rbVelocityOut pointing away from
				// the center.
				if(targetRB != null) targetRB.velocity = (targetRB.transform.position - useCenter).normalized * rbVelocityOut;
				if(targetRB != null) {
					// Sideways x is blended toward full rbVelocityOut in its own direction: x 2,
					// rbVelocityOut 10 and rbVelBiasSides 0.5 give Lerp(2, 10, 0.5) = 6.
					var setSides = Mathf.Lerp(targetRB.velocity.x, rbVelocityOut * Mathf.Sign(targetRB.velocity.x), rbVelBiasSides);
					Vector3 tempVelocity = targetRB.velocity;
					tempVelocity.x = setSides;
					targetRB.velocity = tempVelocity;
				}
				
				if(targetHurt != null && targets[i].health > 0) targetHurt.hurt.current = true;
				
				if(damageSounds != null && damageSounds.Length > 0) damageSounds[(int)Mathf.Floor(UnityEngine.Random.value * damageSounds.Length)].Play();
				
				if(impactPrefab != null){
					var ParticleTemp = Instantiate(impactPrefab) as GameObject;
					if(impactOnTarget) ParticleTemp.transform.position = targets[i].transform.position;
					else ParticleTemp.transform.position = useCenter;
				}
				
				targets[i].health -= damage;
				
				// With explode set, a target dropping below 1 health is flagged for destruction
				// after 0.15 seconds.
				if(explode && targets[i].health < 1){
					targets[i].fakeDestroy = true;
					targets[i].destroyOnDeath = true;
					
					targets[i].delayDestroy = true;
					targets[i].delayDestroyDuration = 0.15f;
				}
				
				tempDisable = new SpikeDamageDisable(targets[i], Time.time + disableDuration);
				disableList.Push(tempDisable);
			}
		}
		
		
		removeAtID.Clear();
		// Expired indices are gathered in ascending order and then removed from the end, so a
		// removal never shifts an index still waiting: [1, 3] removes 3, then 1.
		for(int id = 0; id < disableList.length; id ++){
			tempDisable = disableList[id] as SpikeDamageDisable;
			if(Time.time > tempDisable.disableUntil) removeAtID.Push(id);
		}
		
		for(int id2 = removeAtID.length - 1; id2 >= 0; id2 --){
			disableList.RemoveAt((int)removeAtID[id2]);
		}
	}
	
	public virtual void GetTargets () {
		targets = FindObjectsOfType<Health>();
		
		targetsRB = new Rigidbody[targets.Length];
		for(int bg2 = 0; bg2 < targets.Length; bg2 ++){
			// Only the parent's own Rigidbody is stored here, for the falling check. The knockback
			// instead looks through the parent's children.
			if(targets[bg2].transform.parent != null) targetsRB[bg2] = targets[bg2].transform.parent.GetComponent<Rigidbody>();
		}
	}
	
	public virtual void OnDrawGizmosSelected () {
	}

}
