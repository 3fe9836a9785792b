/*
 * Keeps the object's height on the straight line between two water points that bracket it in x,
 * plus offset; SetLeftRightWaterObjects picks the nearest points on each side from a list.
 */
using UnityEngine;

[System.Serializable] public class StayOnWater : MonoBehaviour {

	public Transform leftWater;
	public Transform rightWater;
	public float offset;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (leftWater != null && rightWater != null) {
			
			// Left at (0, 1), right at (10, 3), x 2.5 gives t 0.25 and y 1.5; Lerp clamps t
			// outside the pair.
			float lerpY = Mathf.Lerp(leftWater.position.y, rightWater.position.y, (transform.position.x - leftWater.position.x) / (rightWater.position.x - leftWater.position.x));
			
			Vector3 newPosition = transform.position;
			newPosition.y = lerpY;
			transform.position = newPosition;
			newPosition = transform.position;
			newPosition.y += offset;
			transform.position = newPosition;
			
			// Blue marks the left point, red the right, each from 4 units above.
			DebugUtility.DrawArrow(leftWater.position + (Vector3.up * 4), -Vector3.up * 4, Color.blue);
			DebugUtility.DrawArrow(rightWater.position + (Vector3.up * 4), -Vector3.up * 4, Color.red);
		}
	}
	
	/// <summary>
	/// Existing assignments stay unless a closer object is found; objects at exactly the object's x
	/// are never chosen.
	/// </summary>
	public void SetLeftRightWaterObjects (Transform[] waterObjects) {
		for(int i = 0; i < waterObjects.Length; i++) {
			if (leftWater == null)
				if(waterObjects[i].position.x < transform.position.x)
					leftWater = waterObjects[i];
			
			if (rightWater == null)
				if(waterObjects[i].position.x > transform.position.x)
					rightWater = waterObjects[i];
			
			if(waterObjects[i].position.x < transform.position.x)
				if (transform.position.x - waterObjects[i].position.x < transform.position.x - leftWater.position.x)
					leftWater = waterObjects[i];
			
			if(waterObjects[i].position.x > transform.position.x)
				if (waterObjects[i].position.x - transform.position.x < rightWater.position.x - transform.position.x)
					rightWater = waterObjects[i];
		}
	}
}
