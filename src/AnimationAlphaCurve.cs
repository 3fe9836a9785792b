/*
 * Each frame, sets the material colour named by propertyName to white, with alpha from alphaCurve
 * at animationClip's normalized playback time, or to alpha 0 while Time.time is below hideUntil.
 */
using UnityEngine;

[System.Serializable]
public class AnimationAlphaCurve : MonoBehaviour
{
	public AnimationClip animationClip;
	public AnimationCurve alphaCurve;
	public string propertyName;
	public float hideUntil;

	public virtual void Start()
	{
	}

	public virtual void Update()
	{
		if(Time.time >= hideUntil)
			GetComponent<Renderer>().material.SetColor(propertyName, new Color(1, 1, 1, alphaCurve.Evaluate(GetComponent<Animation>()[animationClip.name].normalizedTime)));
		else
			GetComponent<Renderer>().material.SetColor(propertyName, new Color(1, 1, 1, 0));
	}

	public virtual void Main()
	{
	}

}
