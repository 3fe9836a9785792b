/*
 * Fires a projectile when the shoot toggle turns true, either set directly or by the fuse turning
 * off. With a feed assigned, a shot needs and consumes a loaded cannonball. Each shot plays a
 * sound, spawns the ammo at shootBone or at this object, pushes it forward and adds a scaled fire
 * burst.
 */
using System;
using UnityEngine;

[Serializable]
public class ShootFireball : MonoBehaviour{

	public ToggleBoolean shoot;
	public GameObject ammoPrefab;
	
	public Transform shootBone;
	public float shootForce = 10;
	public GameObject fireBurstPrefab;
	public float fireBurstScale = 1.7f;
	public AudioSource shootSound;
	
	public Fuse fuse;

	[Space(30)]
	public FeedCannonBall feed;


	public virtual void Start () {
	}
	
	public virtual void Update () {
		if(fuse != null && fuse.fuseOn.toggledFalse) shoot.current = true;
		
		shoot.Update();
		if(shoot.toggledTrue){
			// Clearing current re-arms the toggle so a later request can fire again.
			shoot.current = false;
			
			if(feed == null || (feed != null && feed.cannonBallFed.current)){
				if(feed != null) feed.cannonBallFed.current = false;
				
				if(shootSound != null) shootSound.Play();
				
				if(ammoPrefab != null){
					var tempObj = Instantiate(ammoPrefab);
					if(shootBone != null) tempObj.transform.position = shootBone.position;
					else tempObj.transform.position = transform.position;
					var tempRb = tempObj.GetComponentInChildren<Rigidbody>();
					// The force follows this object's forward axis, not shootBone's.
					tempRb.AddForce(transform.forward * shootForce);
					
					
					if(fireBurstPrefab != null && shootBone != null){
						var tempFBO = Instantiate(fireBurstPrefab) as GameObject;
						tempFBO.transform.position = shootBone.position;
						tempFBO.transform.parent = shootBone;
						tempFBO.transform.localScale = Vector3.one * fireBurstScale;
					}
				}
			}
		}
	}

}
