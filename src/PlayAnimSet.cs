/*
 * On Start, copies playDelayed and playNow into pAnim's flags once; nothing happens after that.
 */
using System;
using UnityEngine;

[Serializable]
public class PlayAnimSet : MonoBehaviour
{
	public PlayStillAnimation pAnim;

	public bool playDelayed;

	public bool playNow;

	public virtual void Start()
	{
		if (pAnim != null)
		{
			pAnim.playDelayed.current = playDelayed;
			pAnim.animationPlay.current = playNow;
		}
	}

	public virtual void Update()
	{
	}
}
