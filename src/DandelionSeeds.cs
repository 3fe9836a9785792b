/*
 * Animates every particle of the attached emitter each frame. Each particle drifts left one unit
 * per second, rises by its remaining energy plus a sine bob, and sways its rotation. Its alpha
 * fades as energy/6, so a particle emitted with energy 6 starts opaque. Particle is a struct, so
 * each changed copy is stored back and the whole array is reassigned to the emitter.
 */
using UnityEngine;

public class DandelionSeeds : MonoBehaviour {
	
	void Update () {
		Particle[] particles = GetComponent<ParticleEmitter>().particles;

		for (int i=0; i < particles.Length; i++) {

			Particle p = particles[i];
			float newX = p.position.x - Time.deltaTime;

			p.position = new Vector3(newX,p.position.y,p.position.z);

			float newY = p.position.y + (p.energy + Mathf.Sin(Time.time * 2 + p.position.x)  ) * Time.deltaTime*0.1f;

			p.position = new Vector3(p.position.x,newY,p.position.z);

			p.rotation = p.rotation + 60* Mathf.Sin(Time.time *3 + p.position.x) * Time.deltaTime;

			Color fade = p.color;
			float colorAlpha = p.energy/6;
			fade.a = colorAlpha;
			p.color = fade;


			p.energy =	p.energy - Time.deltaTime;
			particles[i] = p;
		}
		GetComponent<ParticleEmitter>().particles = particles;



	}
}
