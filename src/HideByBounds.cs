/*
 * Each frame, enables a group's renderers only while the character's position lies inside at least
 * one of that group's world-space boxes, and disables them otherwise. Groups are checked
 * independently.
 */
using UnityEngine;

[System.Serializable]
public class HideBounds {

	public Bounds[] bounds;
	public Renderer[] hideRenderer;
	public bool hasCharacter;

}

[System.Serializable]
public class HideByBounds : MonoBehaviour {

	public bool debug;

	public HideBounds[] hideGroup;

	public Transform character;


	public void Start () {}

	public void Update () {

		for(int i=0 ; i<hideGroup.Length ; i++) {
			
			// The flag is reset every frame, so a group with no boxes, or none containing the
			// character, ends up hidden.
			hideGroup[i].hasCharacter = false;
			for(int b=0 ; b<hideGroup[i].bounds.Length ; b++) {
				
				if(hideGroup[i].bounds[b].Contains(character.position))
					hideGroup[i].hasCharacter = true;
				
			}

			//ENABLE OR DISABLE NOW...
			if(hideGroup[i].hasCharacter == false) {
				
				for(int r=0 ; r<hideGroup[i].hideRenderer.Length ; r++){

					hideGroup[i].hideRenderer[r].enabled = false;
					
				}
				
			} else {
				
				for(int r=0 ; r<hideGroup[i].hideRenderer.Length ; r++){

					hideGroup[i].hideRenderer[r].enabled = true;

				}
				
			}

		}

	}

	public void OnDrawGizmosSelected () {}

}
