using UnityEngine;

/// <summary>
/// Turns on this object's Renderer after waitFrames LateUpdate calls. With the default of 2, it
/// becomes enabled on the third call and is set again on every later call.
/// </summary>
public class EnableRendererLate : MonoBehaviour {
	public Renderer rend;
	public int waitFrames;

	public EnableRendererLate()
	{
		float test = 2;
		waitFrames = (int)test;
	}

	void Start () {
		rend = GetComponent<Renderer>();
	}
	
	void LateUpdate () {
		waitFrames--;
		if(waitFrames<0)
			rend.enabled = true;
	}
}
