/*
 * Shows one of two gauges: SetRideGauge(true) activates rideGauge and hides catsGauge, and false
 * does the reverse. Start applies true when enableOnStart is set.
 */
using UnityEngine;

[System.Serializable]
public class RideGauge : MonoBehaviour 
{
	public bool enableOnStart;

	public GameObject rideGauge;
	public GameObject catsGauge;
	public virtual void Start ()
	{
		if(enableOnStart) SetRideGauge(true);
	}
	
	public virtual void SetRideGauge (bool setState)
	{
		rideGauge.SetActive(setState);
		catsGauge.SetActive(!setState);
	}

	public virtual void Update ()
	{
	}
}
