/*
 * Each Update adds extra friction and run force to every SideMovement whose position, relative to
 * this object, lies inside bounds; SideMovement clears both after its next physics step.
 */
using UnityEngine;

[System.Serializable]
public class SideMovement_StairAddFriction : MonoBehaviour {
	

	public Bounds bounds; // Use as Trigger
	public SideMovement[] sideMovs;
	public float addFric = 10f;
	public float addRunForce = 120f;
			
	public virtual void GetSideMovs () {
	sideMovs = FindObjectsOfType<SideMovement>();
	}


	public virtual void Start () {
		GetSideMovs();
	}

	public virtual void Update () {
		for (int i = 0; i < sideMovs.Length; i++) {
			if (sideMovs[i] == null) continue;
			// The box is only offset by this position, not rotated or scaled.
			if (bounds.Contains(sideMovs[i].transform.position - transform.position)) {
				sideMovs[i].stairAddFriction += addFric;
				sideMovs[i].maxRunForce_StairAdd += addRunForce;
			}
		}

	}
	
	
	public virtual void OnDrawGizmosSelected () {
	
	}
}
