/*
 * Hands a door name to a SpeakBal_Key when the player enters a box placed around this object.
 * Every getTimer tick it refreshes its references to the player and the SpeakBal_Key. Each frame
 * it tests the player against bounds, offset by this object's position.
 */
using UnityEngine;

[System.Serializable]
public class SpeakBal_Key_SetName : MonoBehaviour 
{
	[Header("----------------------Input-----------------")]
	public Bounds bounds;
	public string doorName;

	[Header("---------------------Values-----------------")]
	public string playerTag = "Player";
	public GameObject player;
	
	public ToggleBoolean playerInside;
	
	public SpeakBal_Key speakBal;
	
	public Timer getTimer;
	
	public virtual void Start ()
	{
		// A zero interval defaults to 2 seconds.
		if(getTimer.every == 0) getTimer.every = 2;
	}

	public virtual void GetSpeakBal ()
	{
		speakBal = FindObjectOfType(typeof(SpeakBal_Key)) as SpeakBal_Key;
	}
	
	public virtual void GetPlayer ()
	{
		player = GameObject.FindGameObjectWithTag(playerTag);
	}
	
	public virtual void Update ()
	{
		getTimer.Update();
		
		if(getTimer.current)
		{
			GetSpeakBal();
			
			GetPlayer();
		}
		
		playerInside.current = false;
		
		if(player != null) 
		{
			Vector3 backupCenter = bounds.center;
			
			// bounds.center is stored as a local offset. It is shifted to world space just for the
			// test and then restored, so the serialized value does not drift.
			bounds.center += transform.position;
			
			if(bounds.Contains(player.transform.position)) playerInside.current = true;
			
			bounds.center = backupCenter;
		}
		
		// The name is written only on the entering edge, before this frame's playerInside.Update()
		// runs.
		if(playerInside.toggledTrue && speakBal != null)
		{
			speakBal.doorName = doorName;
		}
		
		playerInside.Update();
	}
	
	public virtual void OnDrawGizmosSelected ()
	{
	}
}
