/*
 * Sets the AudioSource volume every frame from the volume curve at Time.time, and uses this
 * object's AudioSource when none is assigned.
 */
using UnityEngine;

[System.Serializable]
public class AudioAnimationCurve : MonoBehaviour
{
	public AudioSource audioSource;
	public AnimationCurve volume;

	public virtual void Start()
	{
		if(audioSource == null) 
			audioSource = (AudioSource)GetComponent(typeof(AudioSource));
	}

	public virtual void Update()
	{
		audioSource.volume = volume.Evaluate(Time.time);	
	}
	
	public virtual void Main()
	{
	}

}
