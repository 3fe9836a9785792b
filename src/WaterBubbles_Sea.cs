/*
 * Moves a bubble emitter through a Follow component so that it runs ahead of the player's motion,
 * and shapes its particles by water and player speed. The player comes from Follow's target when
 * one is set, otherwise from a tag search on getTimer, which also refreshes waterAreas. Each frame
 * the offset is nudged by velocity, eased back and clamped. Emission is on only while the player
 * is underwater, and particles lose lifetime outside water or as the player moves faster.
 */
using System;
using UnityEngine;

[Serializable]
public class WaterBubbles_Sea : MonoBehaviour
{
	public GameObject player;
	public bool getPlayerFromFollowComp;
	public Rigidbody playerRB;
	public UnderWater playerUnderwater;
	public string playerTag;
	public Timer getTimer;
	[Space(30)]
	public Follow follow;
	public Vector3 offsetMul;
	public Bounds maxOffset;
	public float comeBackSpeed;
	[Space(30f)]
	public ParticleSystem particleSyst;
	public ParticleSystem.Particle[] particles;
	public AnimationCurve particles_rateByRBVel;
	public float particles_ReduceLifetimeByRBVel;
	[Space(30f)]
	public WaterArea[] waterAreas;
	public WaterBubbles_Sea()
	{
		this.getPlayerFromFollowComp = true;
		this.playerTag = "Player";
		this.offsetMul = new Vector2(5f, 2f);
		this.comeBackSpeed = 3;
		this.particles_ReduceLifetimeByRBVel = 0.5f;
	}
	
	public virtual void Start()
	{
		this.follow = (Follow)this.GetComponent(typeof(Follow));
		this.particleSyst = (ParticleSystem)this.GetComponent(typeof(ParticleSystem));
	}
	
	public virtual void GetPlayer()
	{
		this.player = GameObject.FindGameObjectWithTag(this.playerTag);
		this.GetPlayerComps();
	}
	
	public virtual void GetPlayerComps()
	{
		if (!(this.player == null))
		{
			this.playerRB = (Rigidbody)this.player.GetComponent(typeof(Rigidbody));
			this.playerUnderwater = (UnderWater)this.player.GetComponentInChildren(typeof(UnderWater));
		}
	}
	
	public virtual void GetWaterAreas()
	{
		this.waterAreas = UnityEngine.Object.FindObjectsOfType<WaterArea>();
	}
	
	public virtual void Update()
	{
		if (this.getPlayerFromFollowComp && this.player == null && !(this.follow == null) && !(this.follow.target == null))
		{
			this.player = this.follow.target.gameObject;
			this.GetPlayerComps();
		}
		this.getTimer.Update();
		if (this.getTimer.current)
		{
			if (this.player == null)
			{
				this.GetPlayer();
			}
			this.GetWaterAreas();
		}
		if (!(this.playerRB == null) && !(this.follow == null))
		{
			// The offset grows with player velocity: an x speed of 4, a frame time of 0.02 and
			// offsetMul.x 5 add 0.4 this frame, before MoveTowards takes back up to comeBackSpeed
			// times the frame time.
			this.follow.offset.x = this.follow.offset.x + this.playerRB.velocity.x * Time.deltaTime * this.offsetMul.x;
			this.follow.offset.y = this.follow.offset.y + this.playerRB.velocity.y * Time.deltaTime * this.offsetMul.y;
			this.follow.offset = Vector3.MoveTowards(this.follow.offset, Vector3.zero, Time.deltaTime * this.comeBackSpeed);
			// ClosestPoint keeps the offset inside the maxOffset box and leaves it unchanged when
			// it is already inside.
			this.follow.offset = this.maxOffset.ClosestPoint(this.follow.offset);
			if (this.playerUnderwater.isUnderwater.current)
			{
				ParticleSystem.EmissionModule emission = this.particleSyst.emission;
				emission.enabled = true;
				ParticleSystem.MinMaxCurve rate = this.particleSyst.emission.rate;
				// The emission rate comes from the curve evaluated at the distance between this
				// emitter and the player.
				rate.constantMax = this.particles_rateByRBVel.Evaluate(Vector3.Distance(this.transform.position, this.player.transform.position));
				ParticleSystem.EmissionModule emission2 = this.particleSyst.emission;
				emission2.rate = rate;
			}
			else
			{
				ParticleSystem.EmissionModule emission3 = this.particleSyst.emission;
				emission3.enabled = false;
			}
			// The buffer is grown to maxParticles so that GetParticles can copy every live
			// particle; only the returned count is written back.
			if (this.particles == null || this.particles.Length < this.particleSyst.maxParticles)
			{
				this.particles = new ParticleSystem.Particle[this.particleSyst.maxParticles];
			}
			int count = this.particleSyst.GetParticles(this.particles);
			for (int i = 0; i < this.particles.Length; i++)
			{
				if (!this.playerUnderwater.CheckPointForWater(this.particles[i].position))
				{
					this.particles[i].lifetime = 0;
				}
				// Lifetime is cut in proportion to the player's speed, so bubbles vanish sooner
				// while the player moves fast.
				this.particles[i].lifetime -= Time.deltaTime * this.playerRB.velocity.magnitude * this.particles_ReduceLifetimeByRBVel;
			}
			this.particleSyst.SetParticles(this.particles, count);
		}
		return;
	}
}
