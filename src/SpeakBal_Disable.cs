/*
 * Keeps the balloon silent during and one second after picking, unless the parent is caged.
 */
using UnityEngine;

[System.Serializable]
public class SpeakBal_Disable : MonoBehaviour 
{
	//Declares
	public SpeakBaloonAnimate speakBal;

	public PickableRigidbody pickable;

	public Caged caged;

	public virtual void Start ()
	{
		speakBal = GetComponent(typeof(SpeakBaloonAnimate)) 
			as SpeakBaloonAnimate; //Get our baloon animate component

		caged = transform.parent.GetComponent<Caged>();
	}

	public virtual void Update ()
	{
		if(pickable != null && pickable.beingPicked.current) //Cat gets picked
		{
			// A missing Caged component counts as not caged.
			bool caged = false;

			if(this.caged != null) caged = this.caged.isCaged;

			//Disable for 1s
			if(!caged) speakBal.disableUntil = Time.time + 1;
		}
	}
}
