/*
 * Forces the side of every Ride whose position, measured relative to this object, lies inside
 * bounds to setSide. The Ride list is refreshed from the scene on getTimer, with an interval of 6
 * by default. The override applies every frame while enableOnTrigger is absent or its stepped flag
 * is set.
 */
using UnityEngine;

[System.Serializable]
public class RideChangeSideBounds : MonoBehaviour {

	public int setSide;
	public Bounds bounds;

	public Ride[] rides;

	public Timer getTimer;

	public Trigger enableOnTrigger;
	
	public virtual void Start (){
		if (getTimer.every == 0) getTimer.every = 6;
	}
	
	public virtual void Update (){
		getTimer.Update();
		if (getTimer.current) GetRides();
		
		if (enableOnTrigger == null || (enableOnTrigger !=  null && enableOnTrigger.stepped.current)){
			for (int i = 0; i < rides.Length; i++){
				if (bounds.Contains(rides [i].transform.position - transform.position)){
					rides[i].side = setSide;	
				}
			}
		}
	}

	public virtual void GetRides (){
		rides = UnityEngine.Object.FindObjectsOfType<Ride>();
	}

	public virtual void OnDrawGizmosSelected (){
	}
}
