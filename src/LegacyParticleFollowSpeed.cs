/*
 * Runs every frame, in edit mode too, turning each legacy particle so its rotation in degrees
 * points along its XY velocity.
 */
using UnityEngine;

[System.Serializable]
[ExecuteInEditMode]
public class LegacyParticleFollowSpeed : MonoBehaviour
{



    public ParticleEmitter particleComp;


	// Use this for initialization
	public void Start ()
	{
        particleComp = GetComponent<ParticleEmitter>();
	}




	// Update is called once per frame
	public void Update ()
	{
        Particle[] particles = particleComp.particles;
        for (int i = 0; i < particles.Length; i++)
            particles[i].rotation = Mathf.Atan2(particles[i].velocity.y, particles[i].velocity.x) * Mathf.Rad2Deg;
        particleComp.particles = particles;
	}
}
