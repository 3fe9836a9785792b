/*
 * This is a plain class, so its owner must call Update. Update smooth-damps obj toward the
 * position of tgt, and a zero time becomes 0.05.
 */
using UnityEngine;

[System.Serializable]
public class Inventory_ItemInstance
{
	public GameObject obj;
	
	public Vector3SmoothDamp pos;
	public Transform tgt;
	
	[Space(30)]
	public Quaternion defRot;
	public FloatSpring angleTilt;
	
	public virtual void Update () {
	
		if(tgt != null)
			pos.target = tgt.position;
		
		if(pos.time == 0)
			pos.time = 0.05f;
		
		pos.SmoothDamp();
		
		if(obj != null)
			obj.transform.position = pos.current;
	}
}
