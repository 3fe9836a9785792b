/*
 * Pops this renderer in and out on a spring: it springs to its starting scale while inv reports
 * hasInvItem and to zero otherwise, and the renderer is hidden at an x scale of 0.1 or less. A
 * zero damp or spring force becomes 20 or 12.
 */
using UnityEngine;

[System.Serializable]
public class Inv_Excl : MonoBehaviour
{
	public Inventory inv;
	
	public Vector3 defScale;
	public Vector3Spring scale;
	
	public Renderer rend;

	// Use this for initialization
	public virtual void Start (){
	
		rend = GetComponent<Renderer>();
		defScale = transform.localScale;
		
		if(scale.damp == 0)
			scale.damp = 20;
		if(scale.springForce == 0)
			scale.springForce = 12;
	}
	
	// Update is called once per frame
	public virtual void Update (){
	
		if(inv != null && inv.hasInvItem)
			scale.target = defScale;
		else
			scale.target = Vector3.zero;
		
		scale.Spring();
		
		rend.enabled = scale.current.x > 0.1f;
		
		transform.localScale = scale.current;
	}
}
