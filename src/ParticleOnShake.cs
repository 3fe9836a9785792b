/*
 * Starts the attached ParticleSystem when the object's speed, measured from position change per
 * frame, exceeds emitVelocity. After each start, further starts wait emitEvery seconds.
 */
using UnityEngine;

[System.Serializable]
public class ParticleOnShake : MonoBehaviour
{
	
	
	
    public bool playParticles;
    public Vector3 previousPosition;
    public Vector3 currentVelocity;
    public float emitVelocity;
    public float emitEvery;
    public float disableUntil;


	// Use this for initialization
	public void Start () {
	
	}
	
	// Update is called once per frame
	public void Update () {
	
        // On the first frame previousPosition holds its serialized value, so speed is measured
        // from that point.
        currentVelocity = (transform.position - previousPosition) / Time.deltaTime;
        previousPosition = transform.position;
		
        // Triggers only after disableUntil has passed, which spaces starts at least emitEvery
        // seconds apart.
        if (currentVelocity.magnitude > emitVelocity && !(Time.time <= disableUntil))
        {
            disableUntil = Time.time + emitEvery;
            playParticles = true;
        }
		
        if (playParticles)
        {
            playParticles = false;
            GetComponent<ParticleSystem>().Play();
        }
	}
}
