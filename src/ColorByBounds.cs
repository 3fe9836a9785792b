/*
 * Fades colors on groups of renderers depending on whether the tagged player stands inside any of
 * a group's bounds. Each frame, every enabled group moves its lerpValue toward 0 while the player
 * is inside and toward 1 while outside, at fadeSpeed per second. Each element then gets a color
 * between its inside and outside colors.
 */
using UnityEngine;

[System.Serializable]
public class ColorByBounds : MonoBehaviour {
	
	public string playerTag = "Player";
	public Transform character;
	public InDoorColorFog[] inDoorFogs;
	
	public float fadeSpeed = 0.4f;
	
	public bool debug;
	
	public virtual void  GetPlayer (){
		GameObject player = GameObject.FindGameObjectWithTag(playerTag);
		if(player) character = player.transform;
	}
	
	public virtual void  Start (){
		GetPlayer();
	}
	
	public virtual void  Update (){
		// Until a tagged object is found, no group is updated, and the search repeats every frame.
		if ( character == null ) GetPlayer();
		else
		{
			for (int i = 0 ; i < inDoorFogs.Length ; i++ )
			{
				if ( inDoorFogs[i].disableThisGroup ){
					continue;
				}
				float lerp = 1;
				inDoorFogs[i].hasCharacter = false;
				for (int d = 0 ; d < inDoorFogs[i].bounds.Length ; d++ )
				{
					if ( inDoorFogs[i].bounds[d].Contains( character.position ) )
					{
						lerp = 0;
						inDoorFogs[i].hasCharacter = true;
					}
					
				}
				
				// Once a group has settled at its target, the material writes are skipped.
				if ( inDoorFogs[i].lerpValue == 1 && lerp == 1 ) continue;
				if ( inDoorFogs[i].lerpValue == 0 && lerp == 0 ) continue;
				
				// With a fadeSpeed of 0.4, a full fade from 1 to 0 takes 2.5 seconds.
				inDoorFogs[i].lerpValue = Mathf.MoveTowards(inDoorFogs[i].lerpValue, lerp, Time.deltaTime * fadeSpeed);
				
				if ( inDoorFogs[i].lerpValue <= 0.99f && lerp == 1 ) lerp = 1;
				if ( inDoorFogs[i].lerpValue >= 0.01f && lerp == 0 ) lerp = 0;
				
				for (int e = 0 ; e < inDoorFogs[i].elements.Length ; e++ )
				{
					// A lerpValue of 0 gives hasCharacterColor, and a lerpValue of 1 gives
					// noCharacterColor.
					Color finalColor = Color.Lerp( inDoorFogs[i].elements[e].hasCharacterColor, inDoorFogs[i].elements[e].noCharacterColor, inDoorFogs[i].lerpValue );
					if ( inDoorFogs[i].elements[e].colorRenderer != null )
						inDoorFogs[i].elements[e].colorRenderer.material.SetColor( inDoorFogs[i].elements[e].propertyName, finalColor );
					
					for (int r = 0 ; r < inDoorFogs[i].elements[e].multipleRenderers.Length ; r++ )
					{
						inDoorFogs[i].elements[e].multipleRenderers[r].material.SetColor( inDoorFogs[i].elements[e].propertyName, finalColor );
					}
				}
				
			}
			
		}
	}
	
	
	
	public virtual void  OnDrawGizmosSelected (){
	}
}
