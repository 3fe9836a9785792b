/*
 * Turns on the sibling SpeakBaloonAnimate's playEnabled while the tagged player stands inside
 * bounds. It retries the tag lookup every frame until the player is found.
 */
using UnityEngine;

[System.Serializable]
public class SpeakBal_Bounds : MonoBehaviour 
{
	public SpeakBaloonAnimate baloonAnim;

	public Bounds bounds;
	
	public bool debug;
	
	public Transform player;
	public string playerTag = "Player";
	
	public virtual void Start ()
	{
		GetPlayer();
		
		baloonAnim = GetComponent(typeof(SpeakBaloonAnimate)) as SpeakBaloonAnimate;
	}
	
	public virtual void GetPlayer ()
	{
		GameObject player = GameObject.FindGameObjectWithTag(playerTag);
		
		if(player != null) this.player = player.transform;
	}

	public virtual void Update ()
	{
		if(player == null) GetPlayer();
		
		if(player == null) return;
		
		// Bounds here are in world space and are not offset by this object's position.
		if(bounds.Contains(player.position))
		{
			baloonAnim.playEnabled = true;
		}
		else
		{
			baloonAnim.playEnabled = false;
		}
	}
	
	public virtual void OnDrawGizmos ()
	{

	}
}
