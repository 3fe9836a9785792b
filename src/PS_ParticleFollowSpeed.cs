/*
 * Each frame, copies the live particles out of the system, turns each one to face its direction of
 * travel in the XY plane, and writes them back.
 */
using UnityEngine;

[System.Serializable] public class PS_ParticleFollowSpeed : MonoBehaviour {

	public ParticleSystem ps;
	public ParticleSystem.Particle[] particles;
	// Use this for initialization
	void Start () {
		if (ps == null) ps = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		
		if (particles == null || particles.Length < ps.maxParticles)
			particles = new ParticleSystem.Particle[ps.maxParticles];
		
		int particleAmount = ps.GetParticles(particles);
		
		for (int i=0; i < particleAmount; i++) {
			// Velocity (0, 1) gives Atan2 of 90 degrees.
			particles[i].rotation = Mathf.Atan2(particles[i].velocity.y, particles[i].velocity.x) * Mathf.Rad2Deg;
		}
		
		ps.SetParticles(particles, particleAmount);
	}
}
