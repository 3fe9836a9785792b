/*
 * Destroys destroyObject, and then this component, when a tracked transform leaves or enters a
 * bounds region. The tracked transform is found by tag when usePlayer is set. With onBoundsEnter
 * off, leaving the bounds triggers the destroy; with it on, entering does.
 */
using UnityEngine;

public class DestroyOnBoundsExit : MonoBehaviour {
	public Transform masterTransform;
	public bool usePlayer;
	public string playerTag;
	public GameObject destroyObject;
	public Bounds bounds;
	public bool onBoundsEnter;
	public Transform useCenter;
	[Space(30)]
	public bool debug;

	public DestroyOnBoundsExit()
	{
		usePlayer = true;
		playerTag = "Player";
	}

	void Start ()
	{	
		if(usePlayer)
			GetPlayer();
	}

	public void GetPlayer()
	{
		GameObject player = GameObject.FindGameObjectWithTag(playerTag);
		if(player!=null)
				masterTransform = player.transform;
	}

	void Update ()
	{
		// If the tagged object is not found at first, the search repeats every frame until it is.
		if(masterTransform==null && usePlayer)
			GetPlayer();

		// The bounds are tested against the position relative to useCenter, or to the world origin
		// when useCenter is unset.
		Vector3 center = Vector3.zero;
		if(useCenter!=null)	
			center = useCenter.position;

		if(masterTransform != null)
		{
			// Example: bounds centered at zero with size 10, useCenter at (100,0,0), player at
			// (104,0,0). The relative position is (4,0,0), which is inside, so nothing is
			// destroyed.
			if(!onBoundsEnter && !bounds.Contains(masterTransform.position - center))
			{
				Destroy(destroyObject);
				// Only this component is removed, so the check never fires twice.
				Destroy(this);
			}

			if(onBoundsEnter &&  bounds.Contains(masterTransform.position - center))
			{
				Destroy(destroyObject);
				Destroy(this);
			}
		}
	}

	void OnDrawGizmosSelected()
	{
	}
}
