/*
 * Scrolls the sea material's _Scroll x offset linearly with time, starting from waveStartPos.
 */
using UnityEngine;

[System.Serializable]
public class SeaWaveOffset : MonoBehaviour
{
	public float waveStartPos;
	public float waveSpeed;
	public float waveCurrentPos;
	
	public void Start (){}

	public void Update ()
	{
		//Scroll main texture based on time
		waveCurrentPos = waveStartPos + Time.time * waveSpeed;
		// With waveStartPos 0 and waveSpeed 0.1, the offset reaches 1 after 10 seconds.
		GetComponent<Renderer>().material.SetVector( "_Scroll", new Vector4(waveCurrentPos,0,0,0));
	}
}
