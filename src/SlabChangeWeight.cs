/*
 * Sets the rigidbody's mass to newWeight when the slab first becomes stepped, and never restores
 * it.
 */
using UnityEngine;

[System.Serializable]
public class SlabChangeWeight : MonoBehaviour {
	
	public Trigger slab;
	public Rigidbody rb;
	public float newWeight;
	
	public virtual void Start () 
	{

	}
	
	public virtual void Update () 
	{
		if(slab.stepped.toggledTrue)
			rb.mass = newWeight;
	}
}
