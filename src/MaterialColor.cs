/*
 * Applies color to the Renderer's material at start, and again every frame while everyFrame is
 * set.
 */
using UnityEngine;

[System.Serializable]
public class MaterialColor : MonoBehaviour
{
	public Color color;
	public Renderer rend;
	public bool everyFrame;
	
	public virtual void Start (){
		rend = GetComponent<Renderer>();
		rend.material.color = color;
	}
	
	public virtual void Update (){
		if (everyFrame) rend.material.color = color;
	}
}
