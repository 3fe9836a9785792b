/*
 * Spawns particlePrefab at the mouse position in the world, once per left click or on every frame
 * the right button is held, using the main camera's z coordinate as depth.
 */
using UnityEngine;

[System.Serializable] public class ScreenParticleCreateTest : MonoBehaviour {

	public GameObject particlePrefab;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButton(1)) {
			Vector3 spawnPos = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, Camera.main.transform.position.z));
			GameObject newParticle = (GameObject)Instantiate(particlePrefab, spawnPos, Quaternion.identity);
		}
	}
}
