/*
 * Spawns the fireball and wings prefabs at this position when the global values report them with a
 * value of 1. It then destroys its own GameObject in the same Start, so it acts once.
 */
using UnityEngine;
using System;

[Serializable]
public class StartingPowerup : MonoBehaviour
{
	public GameObject fireballPrefab;

	public GameObject wingsPrefab;

	public HoldGlobalValues globalValues;

	public string globalValuesName = "Hold Global Values";

	public virtual void Start()
	{
		// GameObject.Find only finds active objects by name; if none is found nothing spawns, but
		// this object is still destroyed.
		GameObject gameObject = GameObject.Find(globalValuesName);
		if (gameObject != null)
		{
			globalValues = (HoldGlobalValues)gameObject.GetComponent(typeof(HoldGlobalValues));
		}
		if (globalValues != null)
		{
			if (globalValues.hasFireball == 1)
			{
				GameObject obj = (GameObject)UnityEngine.Object.Instantiate(fireballPrefab, base.transform.position, Quaternion.identity);
			}
			if (globalValues.hasWings == 1)
			{
				GameObject obj2 = (GameObject)UnityEngine.Object.Instantiate(wingsPrefab, base.transform.position, Quaternion.identity);
			}
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}
}
