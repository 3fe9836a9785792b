/*
 * Locks the follow camera's X and raises its height target when the followed character drops below
 * a floor inside one of several box regions. A region's values can be shifted by a transform's
 * position. Update adds that offset, runs the checks, and restores the stored values, so the
 * offset never accumulates. Regions tied to a disabled KillZone are skipped. A region stays active
 * while the character is inside it, or while X is locked, until the character leaves its
 * horizontal span by more than followAgainXOffset.
 */
using UnityEngine;

[System.Serializable]
public class CameraYLimitBound{
	public bool centerOnTransform;
	public Transform transformCenter;
	public Bounds bounds;
	public float maxY;
	public float minY;
	public bool active;
	public bool useCameraValues;
	public float cameraMaxY;
	public float cameraMinY;
	public KillZone boundToKillZone;
}

[System.Serializable]
public class CameraYLimitBounds : MonoBehaviour {

	public bool autoGetComponents = true;
	public FollowCharacter followCharacter;
	public float followAgainXOffset = 1.5f;
	public CameraYLimitBound[] limitBounds;
	public bool debug;
	
	public virtual void  Start () {
		if(autoGetComponents)
			followCharacter = GetComponent(typeof(FollowCharacter)) as FollowCharacter;

	}
	
	public virtual void  Update () {
	
		for(int z = 0; z < limitBounds.Length; z++){
			
			if(limitBounds[z].boundToKillZone != null && !limitBounds[z].boundToKillZone.enabled)
				continue;
				
			if(followCharacter.character == null)
				continue;
				

			// These values are saved so the transform offset added below can be undone at the end
			// of this iteration.
			Vector3 localBoundsCenter = limitBounds[z].bounds.center;
			float localMaxY = limitBounds[z].maxY;
			float localMinY = limitBounds[z].minY;
			
			float localCamMaxY = limitBounds[z].cameraMaxY;
			float localCamMinY = limitBounds[z].cameraMinY;
			
			if(limitBounds[z].centerOnTransform && limitBounds[z].transformCenter != null){
				limitBounds[z].bounds.center = limitBounds[z].bounds.center + limitBounds[z].transformCenter.position;
				limitBounds[z].maxY = limitBounds[z].maxY + limitBounds[z].transformCenter.position.y;
				limitBounds[z].minY = limitBounds[z].minY + limitBounds[z].transformCenter.position.y;
				limitBounds[z].cameraMaxY = limitBounds[z].cameraMaxY + limitBounds[z].transformCenter.position.y;
				limitBounds[z].cameraMinY = limitBounds[z].cameraMinY + limitBounds[z].transformCenter.position.y;
			}

			// Outside the box, a region is cleared only if X is not locked, so a region that
			// locked the camera holds it until the horizontal exit test below.
			if(limitBounds[z].bounds.Contains(followCharacter.character.position))
				limitBounds[z].active = true;
			else if(!followCharacter.lockX)
				limitBounds[z].active = false;
			
			if(limitBounds[z].active){
				if(followCharacter.character.position.y < limitBounds[z].minY){
					followCharacter.lockX = true;
					followCharacter.lockXPos = limitBounds[z].bounds.center.x;
					
					float camY;
					if(limitBounds[z].useCameraValues)
						camY = limitBounds[z].cameraMinY;
					else
						camY = limitBounds[z].minY;
						
					// This only raises the height target and never lowers it.
					if(followCharacter.heightTarget < camY)
						followCharacter.heightTarget = camY;
					
				}

				// Example: with center x 10, extents x 4 and offset 1.5, the lock is released when
				// the character is beyond x 15.5 or below x 4.5.
				if(followCharacter.character.position.x > limitBounds[z].bounds.center.x + limitBounds[z].bounds.extents.x + followAgainXOffset || followCharacter.character.position.x < limitBounds[z].bounds.center.x - limitBounds[z].bounds.extents.x - followAgainXOffset){
					limitBounds[z].active = false;
					followCharacter.lockX = false;	
				}

			}
			
			limitBounds[z].bounds.center = localBoundsCenter;
			limitBounds[z].maxY = localMaxY;
			limitBounds[z].minY = localMinY;
			limitBounds[z].cameraMaxY = localCamMaxY;
			limitBounds[z].cameraMinY = localCamMinY;
			
		}
	}

	public virtual void  OnDrawGizmosSelected (){}

}
