/*
 * Each frame, rewrites every listed renderer's _TintColor to its stored colour times
 * globalMultiplier, so one value scales all glows together.
 */
using UnityEngine;

[System.Serializable]
public class GlowObject {

	public Renderer renderer;
	public Color color;

}

[System.Serializable]
public class GlowMultiplier : MonoBehaviour {

	public GlowObject[] glowObjects;
	public float globalMultiplier = 1;

	public void Update () {
	
		for(int i=0 ; i<glowObjects.Length ; i++){
			
			glowObjects[i].renderer.material.SetColor("_TintColor", glowObjects[i].color*globalMultiplier);
			
		}
	}

}
