using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


[System.Serializable]
public class Unparent : MonoBehaviour
{
	
	
	public bool waitForEndOfFrame = false ;
	
	
	void Start ()
	{
		if(!waitForEndOfFrame)
		transform.parent = null;
		else
		StartCoroutine(UnparentEOF());
	}
	
	
	
	/// <summary>
	/// Coroutine version that detaches at end of frame; Start runs it when waitForEndOfFrame is set.
	/// </summary>
	public virtual IEnumerator  UnparentEOF ()
	{
		yield return new WaitForEndOfFrame();
		transform.parent = null;
	}
	
	
}
