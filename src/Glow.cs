/*
 * Drives one legacy particle per GlowItem in the scene, so each glow is drawn as a long-lived
 * particle at the item's position. SetGlowItems gathers every GlowItem and sizes the emitter's
 * particle array to match. Each LateUpdate then copies position, size and ambient-tinted color
 * from item i to particle i, and can also take color from the item's bound renderer material.
 * Items inside any GlowFadeOutArea ease toward transparent black unless they fade manually; other
 * items ease back to their start color. GlowItem.Start asks this controller to rebuild, which
 * keeps the index pairing between items and particles in step.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(ParticleRenderer))]
[RequireComponent(typeof(ParticleEmitter))]
public class Glow : MonoBehaviour
{
	/// <summary>
	/// Paired by index with the emitter's particles: particle i renders glowItems[i].
	/// </summary>
	public GlowItem[] glowItems;
	public ParticleEmitter pEmitter;
	public Particle[] particleArray;
	public int particleCount;
	public GlowFadeOutArea[] glowFadeOutAreas;
	/// <summary>
	/// Multiplied by Time.deltaTime to give the Lerp factor; at 10 with a 0.016 s frame, each frame
	/// closes about 16% of the gap to the target color.
	/// </summary>
	public float fadeSpeed = 10.0f;
	public Transform player;
	public string playerTag = "Player";
	public bool debug;

    public virtual void Start()
	{
		pEmitter = GetComponent<ParticleEmitter>();
		SetGlowItems();
		GetPlayer();
	}
	
	public virtual void GetPlayer()
	{
		var go = GameObject.FindGameObjectWithTag(playerTag);
		if(go != null)
        {
            player = go.transform;
        }
	}
	
	/// <summary>
	/// Runs after every Update, so particles are placed at this frame's final GlowItem positions.
	/// </summary>
	public virtual void LateUpdate()
	{
		if(player == null) GetPlayer();
		UpdateParticles();
	}
	
	public virtual void UpdateParticles()
    {
		if(pEmitter == null) pEmitter = GetComponent<ParticleEmitter>();
		// Edits made to this array reach the emitter only through the assignment at the end of
		// this method.
		particleArray = pEmitter.particles;
		for(var i = 0; i < particleArray.Length; i++)
		{
			// A missing item triggers a full rebuild, which replaces both arrays and then calls
			// back into this method.
			if(i >= particleArray.Length || i >= glowItems.Length ||  glowItems[i] == null || Boo.Lang.Runtime.RuntimeServices.EqualityOperator(particleArray[i], null))
			{
				SetGlowItems();
			}
		}
		for(var i = 0; i < particleArray.Length; i++)
		{
			if
			(
				i < glowItems.Length && 
				i < particleArray.Length &&
				Boo.Lang.Runtime.RuntimeServices.EqualityOperator(particleArray[i], null) == false &&
				glowItems[i] != null
			)
			{
				particleArray[i].position = glowItems[i].transform.position;
				particleArray[i].size = glowItems[i].size;
				// Color times Color multiplies each channel, alpha included: a glow of (1,1,1,1)
				// under ambient (0.2,0.2,0.2,1) shows as 0.2 grey.
				particleArray[i].color = glowItems[i].color * RenderSettings.ambientLight;
				
				if(glowItems[i].boundRenderer != null)
				{
					var col = new Color();
					// The material is read only when one of the three options needs its color;
					// otherwise col stays all zero and is not used.
					if(glowItems[i].matchAlpha || glowItems[i].matchRGB || glowItems[i].lerpRendColor)
						col = glowItems[i].boundRenderer.material.GetColor(glowItems[i].propertyName);
					
					if(glowItems[i].matchRGB)
					{
                        // Overwrites the item's start RGB, so the fade-back at the end of this
                        // loop heads toward the renderer's tint.
                        glowItems[i].startColor.r = col.r;
						glowItems[i].startColor.g = col.g;
						glowItems[i].startColor.b = col.b;
					}

					if(glowItems[i].matchAlpha)
					{
						var matchAlpha = col.a * glowItems[i].matchAlphaMultiply;
						var tempCol = particleArray[i].color;
						tempCol.a = matchAlpha;
						particleArray[i].color = tempCol;
					}

					if(glowItems[i].lerpRendColor)
					{
						// The material alpha is the blend weight: start r 0.2 and material r 1.0
						// at alpha 0.5 give 0.6.
						var colR = Mathf.Lerp(glowItems[i].startColor.r, col.r, col.a);
						var tempCol = particleArray[i].color;
						tempCol.r = colR;
						particleArray[i].color = tempCol;
						
						var colG = Mathf.Lerp(glowItems[i].startColor.g, col.g, col.a);
						tempCol = particleArray[i].color;
						tempCol.g = colG;
						particleArray[i].color = tempCol;
						
						var colB = Mathf.Lerp(glowItems[i].startColor.b, col.b, col.a);
						tempCol = particleArray[i].color;
						tempCol.b = colB;
						particleArray[i].color = tempCol;
					}

                    // if we are bound and our renderer is not active, then make this glow black (off)
                    if (glowItems[i].boundToRenderer && glowItems[i].boundRenderer.enabled == false)
                        particleArray[i].color = new Color(0, 0, 0);
                }
				// Infinite energy stops the legacy particle from ageing out between frames.
				particleArray[i].energy = Mathf.Infinity;

				var isInFadeArea = false;
				if(Boo.Lang.Runtime.RuntimeServices.EqualityOperator(glowFadeOutAreas, null) == false)
				{
					for(var j = 0; j < glowFadeOutAreas.Length; j++)
					{
						// One containing area is enough to start the fade, so the search stops at
						// the first hit.
						if(glowFadeOutAreas[j].Contains(particleArray[i].position))
						{
							isInFadeArea = true;
							break;
						}
					}
				}

				// With manualFade set, the item always eases back to startColor, even inside a
				// fade area.
				if(!glowItems[i].manualFade && isInFadeArea != false)
				{
					// The faded color reaches the particle only on the next frame, because the
					// particle color was set earlier in this block.
					glowItems[i].color = Color.Lerp(glowItems[i].color, new Color(0, 0, 0, 0), Time.deltaTime * fadeSpeed);
				}
				else
				{
					glowItems[i].color = Color.Lerp(glowItems[i].color, glowItems[i].startColor, Time.deltaTime * fadeSpeed);
				}
			}
		}
		pEmitter.particles = particleArray;
		particleCount = pEmitter.particles.Length;
	}
	
	/// <summary>
	/// Collects every active GlowItem, gives each one particle with infinite energy, pushes that
	/// array to the emitter and then fills it in through UpdateParticles.
	/// </summary>
	public virtual void SetGlowItems()
    {
		glowItems = FindObjectsOfType<GlowItem>();
		particleArray = new Particle[glowItems.Length];
		for(var i = 0; i < particleArray.Length; i++)
		{
			particleArray[i].energy = Mathf.Infinity;
		}
		GetComponent<ParticleEmitter>().particles = particleArray;
		UpdateParticles();
	}
	
	public virtual void OnDrawGizmosSelected(){}
    public virtual void Main(){}
}
