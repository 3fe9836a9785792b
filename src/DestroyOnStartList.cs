using UnityEngine;

public class DestroyOnStartList : MonoBehaviour {
	public GameObject[] list;
	// Use this for initialization
	void Start () {
		// Destroy takes effect at the end of the frame, not on each call.
		for(int i = 0; i < list.Length; i++)
			Destroy(list[i]);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
