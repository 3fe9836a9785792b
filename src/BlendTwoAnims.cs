/*
 * Keeps both clips enabled and splits the clamped weight between them each frame: with weight 0.3,
 * clipA gets 0.3 and clipB gets 0.7.
 */
using UnityEngine;

[System.Serializable]
public class BlendTwoAnims : MonoBehaviour
{
	public Animation animComp;
	public AnimationClip clipA;
	public AnimationClip clipB;
	public float weight;

	public virtual void Start()
	{
		animComp[clipA.name].enabled = true;
		animComp[clipB.name].enabled = true;
	}
	
	public virtual void Update()
	{
		weight = Mathf.Clamp01(weight);
		animComp[clipA.name].weight = weight;
		animComp[clipB.name].weight = 1 - weight;
	}
	
	public virtual void Main()
	{
	}

}
