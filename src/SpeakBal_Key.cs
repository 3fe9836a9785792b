using UnityEngine;

[System.Serializable]
public class SpeakBal_Key : MonoBehaviour 
{
	public Transform character;
	public string playerTag = "Player";

	public OpenDoor door;
	public Timer getDoorTimer;

	public SideDetection sideDetection;
	public ControllerInput controller;
	
	public string doorName = "Castle Door";

	public SpeakBaloonAnimate baloonAnimate;

	public virtual void Start ()
	{
		baloonAnimate = GetComponent(typeof(SpeakBaloonAnimate)) 
			as SpeakBaloonAnimate; //Get our baloon animate component
		
		GetDoor();
		
		// Falls back to searching for the nearest door every 3 seconds when no interval is set.
		if(getDoorTimer.every == 0) getDoorTimer.every = 3;
	}

	public virtual void GetPlayer ()
	{
		GameObject player = GameObject.FindGameObjectWithTag(playerTag);
		
		if(player != null)
		{
			character = player.transform;
			
			sideDetection = character.GetComponentInChildren(typeof(SideDetection)) as SideDetection;
			controller = character.GetComponentInChildren(typeof(ControllerInput)) as ControllerInput;
		}
	}

	/// <summary>
	/// Linear search for the nearest OpenDoor; with no doors it comes out null.
	/// </summary>
	public virtual void GetDoor ()
	{
		OpenDoor[] doors = FindObjectsOfType<OpenDoor>();
		OpenDoor door = null;
		
		float distance = 0;
		
		for(int lengthI = 0; lengthI < doors.Length; lengthI++)
		{
			if(door == null)
			{
				door = doors[lengthI];
				distance = Vector3.Distance(transform.position, door.transform.position);
			}
			else
			{
				float currentDistance = Vector3.Distance(transform.position, doors[lengthI].transform.position);
				
				if(currentDistance < distance)
				{
					door = doors[lengthI];
					distance = currentDistance;
				}
			}
		}
		
		this.door = door;
	}
	
	public virtual void Update ()
	{
		getDoorTimer.Update();
		if(getDoorTimer.current) GetDoor();
		
		if(character == null) GetPlayer();
			
		//Enable script if all is in the correct order
		bool activate = false;
			
		// sideDetection must be found along with the character, because it is read here without a
		// check.
		if(character != null && door != null && sideDetection.hitsLeft != null //Were' going to be getting variables...
	   	   && door.requiresKey //Door requires a key to open
		   && door.openArea.Contains(character.position)) //We are in the range to open the door
		   	{
			  	//Check if we are pressing the left hit to the wall
				for(int lengthI = 0; lengthI < sideDetection.hitsLeft.Length; lengthI++)
				{
					// Activation matches the hit object by name, and SpeakBal_Key_SetName can
					// change doorName while the game runs.
					if(sideDetection.hitsLeft[lengthI].transform.name == doorName)
					{	
						activate = true;
					}
				}
				
				//Check right sors
				for(int lengthI = 0; lengthI < sideDetection.hitsRight.Length; lengthI++)
				{
					if(sideDetection.hitsRight[lengthI].transform.name == doorName)
					{	
						activate = true;
					}
				}
				
		   	}
		   	
		if(activate)
		{
			baloonAnimate.playEnabled = true;
		}
		else
		{
			baloonAnimate.playEnabled = false;
		}
	}
}
