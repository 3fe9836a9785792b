/*
 * Puts a randomly chosen texture from textureAray on this renderer's material at start.
 */
using UnityEngine;

[System.Serializable] public class RandomTextureOnStart : MonoBehaviour {

	public Texture[] textureAray;
	// Use this for initialization
	void Start () {
		Reset();
	}
	
	public void Reset () {
		GetComponent<Renderer>().material.mainTexture = textureAray[Mathf.FloorToInt(Random.value * textureAray.Length)];
	}
}
