/*
 * Pulls every particle of a legacy emitter toward a center point, damps it and moves it. Particles
 * inside destroyRadius lose energy at one unit per second from this script. The center follows
 * centerTransform when it is assigned and otherwise uses the serialized value.
 */
using UnityEngine;

[System.Serializable]
public class LegacyParticleSphereGrav : MonoBehaviour
{



    public ParticleEmitter particleComp;
    public Transform centerTransform;
    public Vector3 center;
    public float gravForce = 1;
    public float drag;
    public float destroyRadius = 0.3f;


	// Use this for initialization
	public void Start ()
	{
        particleComp = GetComponent<ParticleEmitter>() as ParticleEmitter;
	}




	// Update is called once per frame
	public void Update ()
	{
        if (centerTransform != null)
            center = centerTransform.position;
        Particle[] particles = particleComp.particles;
		
        for (int i = 0; i < particles.Length; i++)
        {
            // The direction is normalized, so the pull is gravForce per second whatever the
            // distance. A particle exactly at the center gets no pull.
            particles[i].velocity = particles[i].velocity + (center - (particles[i].position)).normalized * gravForce * Time.deltaTime;
            // Damping by fraction deltaTime times drag: drag 2 at 60 frames per second removes
            // about 3.3 percent of the speed per frame.
            particles[i].velocity = Vector3.Lerp(particles[i].velocity, Vector3.zero, Time.deltaTime * drag);
            // This script moves the particle itself, using the velocity just adjusted.
            particles[i].position = particles[i].position + particles[i].velocity * Time.deltaTime;
			
            if (Vector3.Distance(particles[i].position, center) < destroyRadius)
                particles[i].energy = particles[i].energy - Time.deltaTime;
        }
		
        particleComp.particles = particles;
	}
}
