/*
 * Gives the object a random scale between minSize and maxSize, optionally relative to its current
 * scale, mirrors it on x by side, and can hold it there every frame.
 */
using UnityEngine;

[System.Serializable] public class RandomStartSize : MonoBehaviour {

	public Vector3 minSize 		= Vector3.one;
	public Vector3 maxSize 		= Vector3.one * 2;
	public Vector3 newScale;
	
	public int side				= 1;
	
	public bool relativeSize;
	public bool everyFrame;
	// Use this for initialization
	void Start () {
		Reset();
	}
	
	// Update is called once per frame
	void LateUpdate () {
		
		if (everyFrame) {
			
			transform.localScale = newScale;
			Vector3 flippedScale = transform.localScale;
			flippedScale.x *= side;
			transform.localScale = flippedScale;
		}
	}
	
	public void Reset () {
		
		// One random t serves all axes: min 1, max 2, t 0.5 gives 1.5 on each.
		if (relativeSize)
			newScale = Vector3.Scale(transform.localScale, Vector3.Lerp(minSize, maxSize, Random.value));
		else
			newScale = Vector3.Lerp(minSize, maxSize, Random.value);
		
		transform.localScale = newScale;
		Vector3 flippedScale = transform.localScale;
		flippedScale.x *= side;
		transform.localScale = flippedScale;
	}
}
