/*
 * Mirrors whether this object is touching something into a ToggleBoolean. Collision callbacks set
 * its current value, and Update refreshes its edge flags each frame.
 */
using UnityEngine;
[System.Serializable]
public class CollisionControl : MonoBehaviour {
	public ToggleBoolean collision;
	public Collider col;
	public virtual void  Start (){
		col = GetComponent<Collider>();
	}
	public virtual void  Update (){
		collision.Update();
	}
	public virtual void  OnCollisionEnter ( Collision col   ){
		collision.current = true;
	}
	public virtual void  OnCollisionExit ( Collision col   ){
		collision.current = false;
	}
}
