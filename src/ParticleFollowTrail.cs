using UnityEngine;

/// <summary>
/// Moves particles along the curve from TrailPosition so that every particle takes trailLength /
/// speed seconds to cross it.
/// </summary>
[System.Serializable]
public class ParticleFollowTrail : MonoBehaviour
{



    public TrailPosition trailPos;
    public ParticleEmitter pEmitter;
    public ParticleRenderer pRenderer;
    public float speed = 0.5f;
    public float rate = 1; //The number of particles emitted per second
    public float nextParticle;
    public bool show;

    public Color currentColor;
    public float blendSpeed = 7;
    public bool reverse;
	// Use this for initialization
	public void Start () {
        trailPos = GetComponent<TrailPosition>();
        pEmitter = GetComponent<ParticleEmitter>();
        pRenderer = GetComponent<ParticleRenderer>();
        SetStartParticles(pEmitter);
        // Example: trail length 4 and speed 0.5 give particles 8 seconds of life.
        pEmitter.maxEnergy = trailPos.GetTrailLength() / speed;
        pEmitter.minEnergy = pEmitter.maxEnergy;
        pEmitter.emit = false; //Don't emit particles by default. We'll emit them manually from code.
        NewParticle();
	
	}


    public void NewParticle(){
        pEmitter.Emit(transform.position, Vector3.zero,pEmitter.maxSize,pEmitter.maxEnergy,Color.white);
        // rate is particles per second; a rate of 0 divides by zero.
        nextParticle = Time.time + 1 / rate;

    }
    // Update is called once per frame
    public void Update()
    {
        if (show)
            currentColor = Color.Lerp(currentColor, new Color(1, 1, 1, 1), Time.deltaTime * blendSpeed);
        else
            currentColor = Color.Lerp(currentColor, new Color(1, 1, 1, 0), Time.deltaTime * blendSpeed);
        if (Time.time > nextParticle)
            NewParticle();
        pRenderer.material.color = currentColor;
        pEmitter.maxEnergy = trailPos.GetTrailLength() / speed;
        pEmitter.minEnergy = pEmitter.maxEnergy;
        pEmitter.maxEmission = rate;
        pEmitter.minEmission = pEmitter.maxEmission;
        Particle[] particles = pEmitter.particles;
        for (int i = 0; i < particles.Length; i++)
        {
            // The emitter drains each particle's life; remaining life maps to the position along
            // the curve.
            float value = particles[i].energy / particles[i].startEnergy;
            if (!reverse)
                value = 1 - value;
            // The value runs from 0 to 1 over a particle's life, so the curve is sampled by
            // progress rather than distance.
            particles[i].position = trailPos.GetCurvePos(value); //Use 1-v instead of v to go towards the player. More logical.
        }
        pEmitter.particles = particles;
	}


    /// <summary>
    /// Fills the trail at start with count = lifetime times rate particles, evenly spaced by age,
    /// so it doesn't appear empty at first.
    /// </summary>
    public void SetStartParticles(ParticleEmitter pEmitter){

        float trailLength = trailPos.GetTrailLength();
        float startEnergy = trailLength / speed;
        int count = (int)(startEnergy * rate);
    
        Particle[] particles = new Particle[count];
        for (int i = 0; i < count; i++)
        {
            particles[i].startEnergy = startEnergy;
            particles[i].energy = i * (startEnergy / count); //This will spread the particles evenly along the traillength and not group them at the end, 
            particles[i].size = pEmitter.maxSize;
            particles[i].color = Color.white;
            float val = 1 - particles[i].energy / particles[i].startEnergy;
            particles[i].position = trailPos.GetCurvePos(val); //This will curve the heat effect by using the curve we've centered above.

        }
        pEmitter.particles = particles;
    }
}
