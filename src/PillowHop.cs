/*
 * Plays the pillow animation when the tagged player lands inside the world-space landArea. The
 * player is looked up by tag at Start and again on each Update while missing. Each frame the
 * toggle is fed the isGrounded value read from prosperoIsGrounded. Its toggledTrue flag, together
 * with the player being inside landArea, starts pillowAnimation.
 */
using UnityEngine;

[System.Serializable]
public class PillowHop : MonoBehaviour
{
	
	public Transform prospero;
	public string playerTag = "Player";
	
	public p prosperoIsGrounded;
	public ToggleBoolean isGroundedToggle;
	
	public Bounds landArea;
	
	public bool debug = false;
	
	public PlayStillAnimation pillowAnimation;
	
	// Use this for initialization
	public virtual void Start ()
	{
		GetPlayer ();
	}

	// Find player
	public virtual void GetPlayer ()
	{	
		GameObject player = GameObject.FindGameObjectWithTag(playerTag);
		
		if (player != null)
		{
			prospero = player.transform;
			// If nothing has the tag, both references stay as they were and Update keeps retrying.
			prosperoIsGrounded = (p) prospero.GetComponentInChildren(typeof(p));
		}
	}

	public virtual void Update ()
	{	
		// Find player if he's not indexed.
		if (prospero == null)
		{
			GetPlayer ();
		}
		else
		{
			// The toggle is updated every frame, so toggledTrue reflects the latest isGrounded
			// value.
			isGroundedToggle.current = prosperoIsGrounded.isGrounded;
			isGroundedToggle.Update ();
			
			// Player hits pillow where he's falling.
			if (prospero != null && landArea.Contains (prospero.position) && isGroundedToggle.toggledTrue)
			{
				pillowAnimation.animationPlay.current = true;
			}
		}
	}	
	public virtual void OnDrawGizmosSelected()
	{
	}
	
}
