/*
 * Drives particles of a legacy emitter around a Rigidbody. Each particle starts with the body's
 * velocity. Afterwards it is damped and pulled toward the body's position by a force that weakens
 * with distance. The script drains each particle's energy itself and colors it with four curves
 * sampled at normalized age.
 */
using UnityEngine;

[System.Serializable]
public class ParticlesMagic : MonoBehaviour
{
	
	
	
    public ParticleEmitter particleComp;
    public Rigidbody rb;
    public float drag = 1;
    public float originGravityRange = 1;
    public float originGravityForce = 1;
	
    public AnimationCurve redCurve;
    public AnimationCurve greenCurve;
    public AnimationCurve blueCurve;
    public AnimationCurve alphaCurve;
	
	
	// Use this for initialization
	public void Start (){
        particleComp = GetComponent<ParticleEmitter>();
	}
	
	// Update is called once per frame
	public void Update (){
		
        Particle[] particles = particleComp.particles;
		
        for (int i = 0; i < particles.Length; i++)
        {
			
            // Equality holds only before this script has subtracted energy, so it marks a
            // particle's first frame.
            if (particles[i].energy == particles[i].startEnergy)
                particles[i].velocity = rb.velocity;
            else
            {
                particles[i].velocity = Vector3.Lerp(particles[i].velocity, Vector3.zero, Time.deltaTime * drag);
                float originDistance = Vector3.Distance(rb.transform.position, particles[i].position);
                // The pull scales linearly from full strength at zero distance to none at
                // originGravityRange. With range 1 and distance 0.25 it is 0.75 of
                // originGravityForce, added once per frame.
                particles[i].velocity = particles[i].velocity + (rb.transform.position - particles[i].position).normalized * originGravityForce * (Mathf.Max(0, originGravityRange - originDistance) / originGravityRange);
            }
			
            particles[i].energy -= Time.deltaTime;
            particles[i].position = particles[i].position + particles[i].velocity * Time.deltaTime;
			
            // Normalized age from 0 to 1: startEnergy 2 and energy 0.5 give 0.75.
            float value = (particles[i].startEnergy - particles[i].energy) / particles[i].startEnergy;
            particles[i].color = new Color(redCurve.Evaluate(value), greenCurve.Evaluate(value), blueCurve.Evaluate(value), alphaCurve.Evaluate(value));
        }
		
        particleComp.particles = particles;
	}
}
