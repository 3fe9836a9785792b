/*
 * Serializable pair holding an object name and the texture paired with it.
 */
using UnityEngine;

[System.Serializable] public class PrefabGen_ChangeTexture {

	public string objName;
	public Texture newTexture;
}
