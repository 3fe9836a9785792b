/*
 * On start, finds the main camera's child named cBandsName and turns its cinematic bands on.
 * Update does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class EndScene_Control : MonoBehaviour
{
	[Space(20)]
	public CinematicBands cBands;
	public string cBandsName = "Cinematic Bands";
	public virtual void Start()
	{
		cBands = (CinematicBands)((Transform)Camera.main.transform.Find(cBandsName)).GetComponent(typeof(CinematicBands));
		cBands.show = true;
	}

	public virtual void Update()
	{
	}

	public virtual void Main()
	{
	}
}
