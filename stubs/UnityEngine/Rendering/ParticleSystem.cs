// Stand-in for the Unity engine's ParticleSystem (Shuriken) with its EmissionModule, MinMaxCurve
// and Particle. Nothing is drawn and there are no modules beyond emission, no shapes, curves,
// sub-emitters, bursts or duration. The system keeps its particles as plain state (positions in
// world space). It plays from the start (as with Unity's playOnAwake); Play starts it again.
// Each frame, while the object is active, the stand-in's loop ages the particles (lifetime runs
// down by the frame time, position moves by velocity times that time, those with no lifetime
// left are removed); then, while playing with emission enabled, it spawns emission.rate.constantMax
// particles per second (10 by default) at the transform's position, moving along the transform's
// forward at 5 units per second with a lifetime of 5 seconds (Unity's defaults), never more than
// maxParticles (1000) alive. The emission module is a handle on its system, as in Unity: setting
// enabled or rate on a copy of it changes the system. GetParticles/SetParticles copy particles
// out and in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ParticleSystem : Component, IEngineTick
    {
        const float StartLifetime = 5f;
        const float StartSpeed = 5f;

        List<Particle> live = new List<Particle>();
        bool playing = true;
        bool emissionEnabled = true;
        float emissionRate = 10f;
        float emissionCarry;

        public struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float lifetime { get; set; }
            public float rotation { get; set; }
        }

        public struct MinMaxCurve
        {
            public float constantMax { get; set; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled
            {
                get { return system.emissionEnabled; }
                set { system.emissionEnabled = value; }
            }

            public MinMaxCurve rate
            {
                get { return new MinMaxCurve { constantMax = system.emissionRate }; }
                set { system.emissionRate = value.constantMax; }
            }
        }

        public int maxParticles { get; set; } = 1000;
        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { playing = true; }

        public int GetParticles(Particle[] particles)
        {
            if (particles == null) return 0;
            int n = Math.Min(particles.Length, live.Count);
            live.CopyTo(0, particles, 0, n);
            return n;
        }

        public void SetParticles(Particle[] particles, int size)
        {
            live = new List<Particle>();
            if (particles == null) return;
            int n = Math.Min(Math.Min(size, particles.Length), maxParticles);
            for (int i = 0; i < n; i++) live.Add(particles[i]);
        }

        void IEngineTick.EngineTick(float dt)
        {
            var kept = new List<Particle>(live.Count);
            foreach (Particle p in live)
            {
                Particle q = p;
                q.lifetime -= dt;
                if (q.lifetime <= 0f) continue;
                q.position += q.velocity * dt;
                kept.Add(q);
            }
            live = kept;

            if (!playing || !emissionEnabled) { emissionCarry = 0f; return; }
            emissionCarry += Math.Max(0f, emissionRate) * dt;
            int count = (int)emissionCarry;
            emissionCarry -= count;
            Vector3 at = transform.position, velocity = transform.forward * StartSpeed;
            for (int i = 0; i < count && live.Count < maxParticles; i++)
                live.Add(new Particle { position = at, velocity = velocity, lifetime = StartLifetime });
        }

        // A copy made by Instantiate starts without particles.
        internal override void OnCloned()
        {
            live = new List<Particle>();
            emissionCarry = 0f;
        }
    }
}
