/*
 * Reloads the active scene from scratch, by its name, on the frame that key is first pressed.
 */
using System;
using UnityEngine;

[Serializable]
public class ResetLevel : MonoBehaviour
{
	public KeyCode key;
	public ResetLevel()
	{
	}
	public virtual void Start()
	{
	}
	public virtual void Update()
	{
		if (Input.GetKeyDown(key))
			UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}
	public virtual void Main()
	{
		return;
	}
}
