/*
 * Keeps this object alive across scene loads. After each later load, it destroys one same-named
 * object, so the loaded scene's own copy doesn't duplicate the survivor.
 */
using System;
using UnityEngine;

[Serializable]
public class PreserveAfterSceneChange : MonoBehaviour
{
	public bool recentlyCreated;
	public bool deleteCopy;
	public PreserveAfterSceneChange()
	{
		recentlyCreated = true;
		deleteCopy = true;
	}
	public virtual void Start()
	{
		UnityEngine.Object.DontDestroyOnLoad(gameObject);
	}
	public virtual void Update()
	{
		recentlyCreated = false;
	}
	public virtual void OnLevelWasLoaded()
	{
		if (!recentlyCreated && deleteCopy)
		{
			var name = gameObject.name;
			// Renaming first stops GameObject.Find from returning this object itself.
			gameObject.name = "Temp name";
			var copy = GameObject.Find(name);
			if (copy != null)
			{
				Destroy(copy);
			}
			gameObject.name = name;
		}
	}
	public virtual void Main()
	{
		return;
	}
}
