using UnityEngine;

[System.Serializable] public class RandomStartRotation : MonoBehaviour {

	public Vector2 xRange, yRange, zRange;
	// Use this for initialization
	void Start () {
		// Each Vector2 holds a min in x and a max in y; the rotation adds to whatever rotation the
		// object already has.
		transform.Rotate(Random.Range(xRange.x, xRange.y), Random.Range(yRange.x, yRange.y), Random.Range(zRange.x, zRange.y));
	}
	// Update is called once per frame
	void LateUpdate () {
	}
}
