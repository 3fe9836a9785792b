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
	}
	
	
	
	/// <summary>
	/// Coroutine version that detaches at end of frame; nothing here starts it, so
	/// waitForEndOfFrame relies on someone else calling it.
	/// </summary>
	public virtual IEnumerator  UnparentEOF ()
	{
		yield return new WaitForEndOfFrame();
		transform.parent = null;
	}
	
	
}
