/*
 * Spins the object about the world Z axis at an angular velocity that decays toward zero by drag.
 * Reset, called from Start, can pick a random start speed and add a random initial turn about the
 * local Y axis before restoring the speed.
 */
using UnityEngine;

[System.Serializable]
public class ParticleAngularVelocity : MonoBehaviour
{
	
    public bool randomizeInitalRotation;
    public float randomizeInitalRotationValue;

    public bool setRandom;
    public Vector2 randomize;

    public float startAngularVelocity;
    public float angularVelocity;
	
    public float drag;
	

	// Use this for initialization
	public void Start () {
        Reset();

	}
	
	// Update is called once per frame
	public void Update () {
		
        transform.RotateAround(transform.position, Vector3.forward, angularVelocity * Time.deltaTime);
        // Damping by fraction deltaTime times drag each frame, so the spin slows smoothly without
        // reversing while that product stays at or below 1.
        angularVelocity = Mathf.Lerp(angularVelocity, 0, Time.deltaTime * drag);

	}

    public void Reset(){

        if (setRandom)
            startAngularVelocity = Random.Range(randomize.x, randomize.y);
		
        if (randomizeInitalRotation)
            transform.rotation = transform.rotation * Quaternion.AngleAxis(Random.Range(-randomizeInitalRotationValue * 0.5f, randomizeInitalRotationValue * 0.5f), Vector3.up);
		

        angularVelocity = startAngularVelocity;
    }
}
