/*
 * Pulls the camera toward fixed positions inside room regions and smooths the result. Each room
 * gets an influence from the character point's distance to its camera position or range center. A
 * room that contains the point, or is forced, blends the target between the parent's position and
 * its camera position by that influence, and requests zoom. Update does nothing while
 * FollowCharacter has X locked. The final target is clamped to FollowCharacter's minX..maxX before
 * smoothing.
 */
using UnityEngine;

[System.Serializable]
public class CameraRoom{
	[HeaderAttribute("----------------Input----------------------")]
	public Bounds bounds;
	public bool forceRoom;
	public Transform useMovingTarget;
	public bool useMovingT_AvgPos;
	public Vector3 cameraPosition;
	public bool useRangeCenter;
	public Vector3 rangeCenter;
	public float range;
	
	public bool ignoreX;
	public bool ignoreY;
	
	public float addZoom;
	public int priority;
	public bool disable;
	[HeaderAttribute("----------------Values----------------------")]
	public float influence;
	public float characterPointDistance;
}

[System.Serializable]
public class StayInRoom : MonoBehaviour {

	public CameraRoom[] rooms;
	public bool debug;
	
	/// <summary>
	/// This point is given in the character's local space and converted to world space each Update;
	/// both distances and containment tests use it.
	/// </summary>
	public Vector3 characterLocalPoint;	//look for main character
	public Vector3 characterGlobalPoint;

	public Vector3SmoothDamp cameraPosition;
	public float inDoorSmoothTime = 0.2f;
	public float inDoorTransitionSpeed = 0.1f;
	
	public int currentRoom = 0;

	public ToggleBoolean inDoors;
	
	public FollowCharacter followChar;
	
	public virtual void  Start (){
		cameraPosition.current = transform.position;
		followChar = transform.parent.GetComponent(typeof(FollowCharacter)) as FollowCharacter;
		
	}
	
	public virtual void  Update (){
	
		if(followChar.lockX)
			return;
		cameraPosition.target = transform.parent.position;
		
		if(followChar.character != null)
			characterGlobalPoint = followChar.character.TransformPoint(characterLocalPoint);
		
		// -1 means no room matched this frame.
		currentRoom = -1;
		int actualPriority = 0;
		for(int z = 0; z < rooms.Length; z++){
			
			// Once a room matches, later rooms with lower priority are skipped, and a later match
			// of equal or higher priority overwrites the target. Rooms with negative priority are
			// never used.
			if(rooms[z].priority < actualPriority || rooms[z].disable)
				continue;
			
			if(rooms[z].useMovingTarget != null){
				
				if(rooms[z].useMovingT_AvgPos)
					rooms[z].cameraPosition = (rooms[z].useMovingTarget.position + characterGlobalPoint) * 0.5f;
				else
					rooms[z].cameraPosition = rooms[z].useMovingTarget.position;
			}
			
			
			if(rooms[z].useRangeCenter)
				rooms[z].characterPointDistance = Vector3.Distance(characterGlobalPoint, rooms[z].rangeCenter);
			else
				rooms[z].characterPointDistance = Vector3.Distance(characterGlobalPoint, rooms[z].cameraPosition);
				
			// Influence falls linearly from 1 at the point to 0 at the range; for example, range
			// 10 and distance 4 give 0.6.
			rooms[z].influence = Mathf.Max(0.0f, (rooms[z].range - rooms[z].characterPointDistance)) / rooms[z].range;

			
			if(rooms[z].bounds.Contains(characterGlobalPoint) || rooms[z].forceRoom){
				currentRoom = z;
				actualPriority = rooms[z].priority;
				
				if(rooms[z].ignoreX){
					
				}else
					cameraPosition.target.x = Mathf.Lerp(transform.parent.position.x, rooms[z].cameraPosition.x, rooms[z].influence);
					
				if(rooms[z].ignoreY){
						
				}else
					cameraPosition.target.y = Mathf.Lerp(transform.parent.position.y, rooms[z].cameraPosition.y, rooms[z].influence);
					
				// Every matched room requests zoom with priority 1, and SetAddZoom accepts equal
				// priority, so the last matched room's zoom wins among these calls.
				followChar.SetAddZoom(rooms[z].addZoom * rooms[z].influence, 1);
			}
		}
			
		if(currentRoom == -1)
			inDoors.current = false;
		else
			inDoors.current = true;
				
		inDoors.Update();
		
		// Outside any room, the smooth time decays toward zero, so the camera closes in on the
		// parent's position faster.
		if(!inDoors.current)
			cameraPosition.time = Mathf.MoveTowards(cameraPosition.time, 0, Time.deltaTime * inDoorTransitionSpeed);
			
		// Entering a room resets the smooth time to inDoorSmoothTime.
		if(inDoors.toggledTrue)
			cameraPosition.time = cameraPosition.time = inDoorSmoothTime;
		
		cameraPosition.target.x = Mathf.Clamp(cameraPosition.target.x, followChar.minX, followChar.maxX);
		
		cameraPosition.SmoothDamp();
		
		transform.position = cameraPosition.current;
	}
	
	public virtual void  OnDrawGizmosSelected (){}
}
