/*
 * Registers this object's room with the scene's StayInRoom at Start by rebuilding its rooms array
 * with the room appended. With center set, the bounds, camera position and range center are first
 * moved by this object's position. The room is left out when an existing room's bounds center
 * matches its center exactly.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class StayInRoomArea : MonoBehaviour {

	public CameraRoom room;
	public bool center;
	
	public virtual void  Start (){
		
		StayInRoom stayInRoom = FindObjectOfType(typeof(StayInRoom)) as StayInRoom;
		
		if(stayInRoom != null){
		
			Array arr = new Array();
		
			for(var z = 0; z < stayInRoom.rooms.Length; z++){
				arr.Push(stayInRoom.rooms[z]);
			}
			
			var newRoom = false;
			
			if(center){
				room.bounds.center += transform.position;
				room.cameraPosition += transform.position;
				room.rangeCenter += transform.position;
			}
			
			for(var z = 0; z < stayInRoom.rooms.Length; z++){
				var compareBounds = room.bounds;
				var compareBounds2 = stayInRoom.rooms[z].bounds;
				if(compareBounds.center == compareBounds2.center){
					newRoom = true;
					break;
				}
			}
			
			if(!newRoom)
				arr.Push(room);
				
			stayInRoom.rooms = arr.ToBuiltin(typeof(CameraRoom)) as CameraRoom[];
		
		}
	}

	public virtual void  OnDrawGizmosSelected (){}
}
