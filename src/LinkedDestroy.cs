/*
 * Destroys its own GameObject once otherObject is destroyed or unset.
 */
using UnityEngine;

[System.Serializable]
public class LinkedDestroy : MonoBehaviour
{
	public GameObject otherObject;
	
	public virtual void Start (){
	}
	
	public virtual void Update (){
		if (otherObject == null) Destroy(gameObject);
	}
}
