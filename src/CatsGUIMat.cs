/*
 * Runs once. It gives catGUImat to the first renderer on the Cats object or its children, then
 * destroys its own GameObject.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;
using Array = System.Array;

[System.Serializable]
public class CatsGUIMat : MonoBehaviour
{
	public Material catGUImat;

	public virtual void Start ()
	{
		Cats cats = FindObjectOfType<Cats>();
		if(cats != null)
		{
			Renderer g = cats.gameObject.GetComponentInChildren<Renderer>();
			if(g != null)
				g.material = catGUImat;
		}
		Destroy(gameObject);
	}
}
