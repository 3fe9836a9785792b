/*
 * Keeps child renderers hidden for the first hideForSeconds of play. After that, it shows them
 * only while the "Screen Spiral" offset differs from openOffset. On each level load it reparents
 * itself to the main camera and finds the spiral again.
 */
using UnityEngine;

[System.Serializable]
public class LoadingText : MonoBehaviour {
	
	public Parent parentScript;
	
	public ScreenSpiral spiral;
	public Renderer[] renderers;
	public float hideForSeconds = 2;
	
	public void Start () {
		parentScript = GetComponent (typeof (Parent)) as Parent;
		
		GameObject spiralGo = GameObject.Find ("Screen Spiral");
		if (spiralGo != null)
			spiral = spiralGo.GetComponent (typeof (ScreenSpiral)) as ScreenSpiral;
		
		renderers = GetComponentsInChildren <Renderer> () as Renderer[];
	}

	public void Update () {
		// Time.time counts from the start of the game, not from a level load, so the first hide
		// applies only once.
		if (Time.time > hideForSeconds) {
			
			// With no spiral found, the renderers keep their last state.
			if (spiral != null) {
				if (spiral.offsetMaterial.offset.x == spiral.openOffset) {
					for (int i = 0; i < renderers.Length; i++)
						renderers[i].enabled = false;
				} else {
					for (int i = 0; i < renderers.Length; i++)
						renderers[i].enabled = true;
				}
			}
			
		} else {
			for (int i = 0; i < renderers.Length; i++)
				renderers[i].enabled = false;
		}
	}

	public void OnLevelWasLoaded () {
		if (parentScript == null)
			parentScript = GetComponent (typeof (Parent)) as Parent;
		
		parentScript.SetParent (Camera.main.transform, false);
		
		GameObject spiralGo = GameObject.Find ("Screen Spiral");
		if (spiralGo != null)
			spiral = spiralGo.GetComponent (typeof (ScreenSpiral)) as ScreenSpiral;
	}
}
