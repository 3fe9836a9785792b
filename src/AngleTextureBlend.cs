/*
 * Turns this object's in-plane rotation into four material blend values. Each quarter turn ramps
 * the next value, and the results are written to the renderer's material every frame.
 */
using UnityEngine;

[System.Serializable]
public class AngleTextureBlend : MonoBehaviour {

	public string lerp1 = "_Lerp1";
	public string lerp2 = "_Lerp2";
	public string lerp3 = "_Lerp3";
	public string lerp4 = "_Lerp4";
	
	public float lerp1val;
	public float lerp2val;
	public float lerp3val;
	public float lerp4val;

	public float angle;

	public Renderer rend;
	
	//STARTS
	public virtual void Start() {
		if (rend == null) rend = GetComponent<Renderer>();
	}

	//UPDATES
	public virtual void Update() {
		// This is the direction of the local right axis in the XY plane, in degrees. It is then
		// shifted from -180..180 into 0..360.
		angle = Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;
		
		if (angle < 0) {
            angle = angle + 360;
		}
		
		if (angle < 90) {
			lerp1val = 1;
			lerp2val = angle / 90;
			lerp3val = 0;
			lerp4val = 0;
		}
		
		// Here lerp1val is not assigned, and below 270 lerp2val is not assigned either, so they
		// keep their last values. For example, at 135 degrees lerp2 is 1, lerp3 is 0.5 and lerp4
		// is 0.
		if (angle >= 90 && angle < 180) {
			lerp2val = 1;
			lerp3val = (angle - 90) / 90;
			lerp4val = 0;
		}
		
		if (angle >= 180 && angle < 270) {
			lerp3val = 1;
			lerp4val = (angle - 180) / 90;
		}
		
		if (angle >= 270) {
			lerp1val = 1;
			lerp2val = 0;
			lerp3val = 0;
			lerp4val = 1 - (angle-270)/90;
		}
		
		rend.material.SetFloat(lerp1, lerp1val);
		rend.material.SetFloat(lerp2, lerp2val);
		rend.material.SetFloat(lerp3, lerp3val);
		rend.material.SetFloat(lerp4, lerp4val);
	}
}
