/*
 * At start, appends this object's fade-out areas after those already on the first Glow found in
 * the scene. Each instance adds its own, and nothing happens without a Glow.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SetGlowFadeOutArea : MonoBehaviour
{
	public GlowFadeOutArea[] glowFadeOutAreas;
	public bool debug;
	public virtual void Start (){
		Glow g = FindObjectOfType<Glow>();
		if (g != null){
			var a = new List<GlowFadeOutArea>();
			if (g.glowFadeOutAreas != null){
				for (var i = 0; i < g.glowFadeOutAreas.Length; i++) a.Add(g.glowFadeOutAreas[i]);
			}
			for (var i = 0; i < glowFadeOutAreas.Length; i++) a.Add(glowFadeOutAreas[i]);
			g.glowFadeOutAreas = a.ToArray();
		}
	}
	
	public virtual void Update (){
	}
	
	public virtual void OnDrawGizmosSelected (){
	}
}
