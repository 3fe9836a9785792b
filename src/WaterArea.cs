/*
 * Marks characters as in or out of water: each Update checks every known UnderWater's position
 * against this area's AreaMesh or boxes and writes the result into its isUnderwater flag, also
 * setting its water colour and drag when it is inside this area. The UnderWater list is refreshed
 * by a coroutine at the end of the frame, at most once per frame across callers, because Update
 * clears gotUWObjs and the first coroutine to finish sets it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript;
using Object = UnityEngine.Object;

[Serializable]
public class WaterArea : MonoBehaviour
{
	[Header ("----------------------Input----------------------")]
	public Bounds[] bounds;
	
	public AreaMesh areaMesh;
	
	public bool centerBounds;
	
	[Space(30)]
	public bool setCharWaterColor;
	
	public Color charWaterColor;
	
	[Space(30)]
	public bool setWaterDrag;
	
	public float waterDrag;
	
	[Header ("----------------------Values----------------------")]
	public Timer getUnderWaterTimer;
	
	public UnderWater[] underWaters;
	
	public bool gotUWObjs;
	
	public virtual IEnumerator GetUnderWaterObjs()
	{
		yield return new WaitForEndOfFrame();
		if ( !gotUWObjs )
		{
			underWaters = FindObjectsOfType<UnderWater>();
		}
		gotUWObjs = true;
	}

	public virtual void Start()
	{
		areaMesh = GetComponentInChildren<AreaMesh>();
		StartCoroutine(GetUnderWaterObjs());
		getUnderWaterTimer.next = Time.time + 0.1f;
	}

	public virtual void Update()
	{
		gotUWObjs = false;
		getUnderWaterTimer.Update();
		if ( getUnderWaterTimer.current )
		{
			StartCoroutine(GetUnderWaterObjs());
		}
		if ( underWaters != null )
		{
			for ( int i = 0; i < underWaters.Length; i++ )
			{
				if ( underWaters[i] != null )
				{
					// Every area writes this flag, so it asks all areas through the UnderWater; only
					// this area's water gives its colour and drag.
					bool inThisArea = IsPointInWater(underWaters[i].transform.position);
					underWaters[i].isUnderwater.current = inThisArea || underWaters[i].CheckPointForWater(underWaters[i].transform.position);
					if ( inThisArea )
					{
						if ( setCharWaterColor && !underWaters[i].dontChangeWaterColor )
						{
							underWaters[i].waterColor = charWaterColor;
						}
						if ( setWaterDrag )
						{
							underWaters[i].waterDrag = waterDrag;
						}
					}
				}
			}
		}
	}

	public virtual bool IsPointInWater( Vector3 point )
	{
		// The mesh test is tried first; the boxes are checked only if it fails or no mesh was
		// found.
		if ( areaMesh != null && areaMesh.TestPoint(point) )
		{
			return true;
		}
		else
		{
			bool v = false;
			for ( int i = 0; i < bounds.Length; i++ )
			{
				Vector3 c = bounds[i].center;
				if ( centerBounds )
				{
					// With centerBounds the box centre is offset by this transform's position only
					// for the test and restored right after, so the stored bounds stay relative to
					// the object.
					bounds[i].center = bounds[i].center + transform.position;
				}
				if ( bounds[i].Contains(point) )
				{
					v = true;
				}
				bounds[i].center = c;
				if ( v )
				{
					return true;
				}
			}
		}
		return false;
	}

	public virtual void OnDrawGizmosSelected()
	{
	}
}
