/*
 * Restarts the color animation's timer on every frame the linked PlayAnimation reports playAgain.
 */
using UnityEngine;
using System;

[Serializable]
public class CombineColorWAnim : MonoBehaviour
{
	
	public PlayAnimation anim ;
	public ColorAnimation cAnim ;
	
	public virtual void Start ()
	{
		
	}
	
	public virtual void Update ()
	{
		if (anim.playAgain)
			cAnim.startTime = Time.time;
	}
	
}
