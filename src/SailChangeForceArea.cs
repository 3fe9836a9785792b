/*
 * Refreshes the list of all Sailboats on a timer (6 seconds by default). Every frame it overrides
 * sailForce, and sets sailSpeed to the force's x, for boats inside the area.
 */
using UnityEngine;

[System.Serializable]
public class SailChangeForceArea : MonoBehaviour {
	
	public Bounds affectOnArea;
	public Vector3 newSailForce;
	public Sailboat[] boats;


	
	public Timer getTimer;

	public virtual void Start ()
	{
		if(getTimer.every == 0)
			getTimer.every = 6;
	}

	public virtual void GetBoats () 
	{
		boats = FindObjectsOfType<Sailboat>();
	}
	
	public virtual void Update () 
	{
		getTimer.Update();
		if(getTimer.current)
			GetBoats();

		if(boats != null)
		{
			for (int i = 0; i < boats.Length; i++) 
			{
				if(boats[i] == null)
					continue;

				// The box is tested against each boat's offset from this object, so it moves with
				// the object.
				if(affectOnArea.Contains(boats[i].transform.position - transform.position))
				{
					boats[i].sailForce = newSailForce;
					boats[i].sailSpeed = newSailForce.x;
				}
			}
		}
	}
	
	public virtual void OnDrawGizmosSelected ()
	{
	}
}
