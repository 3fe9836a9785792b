/*
 * On start, forces a collection, then allocates 2048 byte arrays of 2048 bytes each (4 MiB) and
 * drops them.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class GC : MonoBehaviour
{
	public virtual void Start()
	{
		System.GC.Collect();
		object[] cache = new object[2048];		
		for (int i = 0; i < 2048; ++i)
			cache[i] = new byte[2048];  		
		cache = null;
	}

	public virtual void Update ()
	{

	}
}
