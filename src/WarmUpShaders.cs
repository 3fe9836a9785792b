/*
 * Preloads all shaders once at start to avoid hitches on first use.
 */
using UnityEngine;

[System.Serializable]
public class WarmUpShaders : MonoBehaviour {

	public void Start () {
		Shader.WarmupAllShaders();
	}
	public void Update () {}

}
