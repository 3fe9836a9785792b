/*
 * Leaves bubble trails behind objects that have an UnderWater component, animating the bubbles
 * manually through a legacy ParticleEmitter whose automatic emission is turned off. rigidbodyList,
 * underWaterScript and lastBubblePos are parallel arrays that GetWaterObjects rebuilds together on
 * a timer, while waterAreas is refreshed on its own timer. Each frame a bubble is emitted for a
 * body once it has moved bubbleTrailSeparation since its last bubble. All particles are then aged,
 * drifted upward, faded, and hidden outside water.
 */
using System;
using UnityEngine;

[Serializable]
public class WaterBubbles_Trail : MonoBehaviour
{
	public ParticleEmitter bubbleEmit;
	public float bubbleTrailSeparation;
	public float bubbleBrightness;
	public Vector3[] lastBubblePos;
	public Rigidbody[] rigidbodyList;
	public UnderWater[] underWaterScript;
	public Timer waterAreasTimer;
	public WaterArea[] waterAreas;
	public Timer getWaterObjectsTimer;
	public WaterBubbles_Trail()
	{
		this.bubbleTrailSeparation = 0.3f;
		this.bubbleBrightness = 0.7f;
	}
	
	public virtual void Start()
	{
		this.GetWaterObjects();
		this.GetWaterAreas();
		this.bubbleEmit = (ParticleEmitter)this.GetComponent(typeof(ParticleEmitter));
		this.bubbleEmit.emit = false;
	}
	
	public virtual void Update()
	{
		this.waterAreasTimer.Update();
		if (this.waterAreasTimer.current)
		{
			this.GetWaterAreas();
		}
		this.getWaterObjectsTimer.Update();
		if (this.getWaterObjectsTimer.current)
		{
			this.GetWaterObjects();
		}
		for (int i = 0; i < this.rigidbodyList.Length; i++)
		{
			if (!(this.rigidbodyList[i] == null))
			{
				if (this.underWaterScript[i].emitBubbles)
				{
					// Bodies currently being picked up emit nothing, and a body without a pickable
					// reference is not blocked.
					if (!(this.underWaterScript[i].pickable != null) || !this.underWaterScript[i].pickable.beingPicked.current)
					{
						if (this.underWaterScript[i].isUnderwater.current && Vector3.Distance(this.lastBubblePos[i], this.rigidbodyList[i].position) > this.bubbleTrailSeparation)
						{
							Color white = Color.white;
							// Bubbles start transparent and fade in through the alpha step below.
							white.a = 0;
							this.bubbleEmit.Emit(this.rigidbodyList[i].position + Vector3.up * UnityEngine.Random.value, this.rigidbodyList[i].velocity, UnityEngine.Random.Range(0.5f, 1.2f), UnityEngine.Random.Range(2, 3), white);
							this.lastBubblePos[i] = this.rigidbodyList[i].position;
							Particle[] emitted = this.bubbleEmit.particles;
							// The newest particle is taken to be the last one in the array, and it
							// gets a random spin.
							emitted[emitted.Length - 1].rotation = UnityEngine.Random.value * 360f;
							this.bubbleEmit.particles = emitted;
						}
					}
				}
			}
		}
		Particle[] particles = this.bubbleEmit.particles;
		for (int j = 0; j < particles.Length; j++)
		{
			particles[j].energy -= Time.deltaTime;
			// Velocity eases quickly toward a slow upward drift, and position is then advanced
			// manually from it.
			particles[j].velocity = Vector3.Lerp(particles[j].velocity, Vector3.up * 0.2f, Time.deltaTime * 20f);
			particles[j].rotation += Mathf.Sin(Time.time + particles[j].position.x) * Time.deltaTime * 15f;
			particles[j].position += particles[j].velocity * Time.deltaTime;
			if (particles[j].energy > 1f)
			{
				float a = particles[j].color.a + Time.deltaTime;
				Color color = particles[j].color;
				color.a = a;
				particles[j].color = color;
			}
			else
			{
				// Below one unit of energy, alpha fades along with it: energy 0.5 gives 0.15.
				float a2 = particles[j].energy * 0.3f;
				Color color2 = particles[j].color;
				color2.a = a2;
				particles[j].color = color2;
			}
			// Alpha is capped by size: size 1 with bubbleBrightness 0.7 caps it near 0.7^2.5 ≈
			// 0.41, so small bubbles stay faint.
			float alpha = Mathf.Min(particles[j].color.a, Mathf.Pow(particles[j].size * this.bubbleBrightness, 2.5f));
			Color color3 = particles[j].color;
			color3.a = alpha;
			particles[j].color = color3;
			// Hides the particle when no water area holds the point.
			bool inWater = false;
			for (int k = 0; k < this.waterAreas.Length; k++)
			{
				if (this.waterAreas[k].IsPointInWater(particles[j].position))
				{
					inWater = true;
					break;
				}
			}
			if (!inWater)
			{
				Color color5 = particles[j].color;
				color5.a = 0;
				particles[j].color = color5;
			}
		}
		this.bubbleEmit.particles = particles;
		return;
	}
	
	public virtual void GetWaterAreas()
	{
		this.waterAreas = UnityEngine.Object.FindObjectsOfType<WaterArea>();
	}
	
	public virtual void GetWaterObjects()
	{
		this.underWaterScript = UnityEngine.Object.FindObjectsOfType<UnderWater>();
		this.rigidbodyList = new Rigidbody[this.underWaterScript.Length];
		for (int i = 0; i < this.underWaterScript.Length; i++)
		{
			// Objects without a parent keep a null entry, which Update skips.
			if (!(this.underWaterScript[i].transform.parent == null))
			{
				this.rigidbodyList[i] = (Rigidbody)this.underWaterScript[i].transform.parent.GetComponent(typeof(Rigidbody));
			}
		}
		this.lastBubblePos = new Vector3[this.rigidbodyList.Length];
	}
}
