// Stand-in for the Unity engine's legacy particles: Particle, ParticleEmitter and
// ParticleRenderer. Nothing is drawn and there is no particle animator, no ellipsoid or mesh
// shape, no random or local velocity and no one-shot mode. An emitter keeps its particles as
// plain state (positions in world space). Each frame, while the object is active, the stand-in's
// loop ages them: every particle's energy runs down by the frame time and it moves by its
// velocity times that time; those with no energy left are removed. Then, while emit is on, new
// particles are spawned at the transform's position, still, white, with no rotation, at a rate
// drawn each frame between minEmission and maxEmission per second, with an energy drawn between
// minEnergy and maxEnergy and a size between minSize and maxSize. Emit adds one particle as
// given. The particles property gives and takes copies; the array set may be of any length.
// ParticleRenderer is a Renderer and nothing more.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Particle
    {
        public Vector3 position { get; set; }
        public Vector3 velocity { get; set; }
        public float energy { get; set; }
        public float startEnergy { get; set; }
        public float size { get; set; }
        public float rotation { get; set; }
        public Color color { get; set; }
    }

    public class ParticleEmitter : Component, IEngineTick
    {
        List<Particle> live = new List<Particle>();
        float emissionCarry;

        public bool emit { get; set; } = true;
        public float minEmission { get; set; } = 50f;
        public float maxEmission { get; set; } = 50f;
        public float minEnergy { get; set; } = 3f;
        public float maxEnergy { get; set; } = 3f;
        public float minSize { get; set; } = 0.1f;
        public float maxSize { get; set; } = 0.1f;

        public Particle[] particles
        {
            get { return live.ToArray(); }
            set { live = new List<Particle>(value ?? new Particle[0]); }
        }

        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color)
        {
            live.Add(new Particle { position = pos, velocity = velocity, size = size, energy = energy, startEnergy = energy, color = color });
        }

        void IEngineTick.EngineTick(float dt)
        {
            var kept = new List<Particle>(live.Count);
            foreach (Particle p in live)
            {
                Particle q = p;
                q.energy -= dt;
                if (q.energy <= 0f) continue;
                q.position += q.velocity * dt;
                kept.Add(q);
            }
            live = kept;

            if (!emit) { emissionCarry = 0f; return; }
            emissionCarry += Random.Range(minEmission, maxEmission) * dt;
            int count = (int)emissionCarry;
            emissionCarry -= count;
            Vector3 at = transform.position;
            for (int i = 0; i < count; i++)
            {
                float energy = Random.Range(minEnergy, maxEnergy);
                live.Add(new Particle
                {
                    position = at,
                    velocity = Vector3.zero,
                    energy = energy,
                    startEnergy = energy,
                    size = Random.Range(minSize, maxSize),
                    color = Color.white,
                });
            }
        }

        // A copy made by Instantiate starts without particles.
        internal override void OnCloned()
        {
            live = new List<Particle>();
            emissionCarry = 0f;
        }
    }

    public class ParticleRenderer : Renderer { }
}
