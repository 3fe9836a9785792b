using System;
using UnityEngine;

[Serializable]
public class CopyUVFrame : MonoBehaviour
{
	public UVFrameGroups fGroupSource;
	public UVFrameGroups fGroupTarget;
	public string sourceSearchTag = "Player";
	public Timer getTimer;
	
	#if true	
	public virtual void Start()
	{
		if ((getTimer.every == 0))
		{
			getTimer.every = 1f;
		}
	}

	public virtual void Update()
	{
		getTimer.Update();
		if (getTimer.current && fGroupSource == null)
		{
			GameObject s = GameObject.FindWithTag(sourceSearchTag);
			if (s != null)
			{
				fGroupSource = (UVFrameGroups) s.GetComponentInChildren(typeof(UVFrameGroups));
			}
		}
		if (fGroupSource != null && fGroupTarget != null && fGroupTarget.currentFrame != null && fGroupSource.currentFrame != null)
		{
			if ((fGroupTarget.currentFrame.Length <= fGroupSource.currentFrame.Length))
			{
				for (int i = 0; i < fGroupTarget.currentFrame.Length; i++)
				{
					fGroupTarget.SetFrame(i, fGroupSource.currentFrame[i]);
				}
			}
		}
	}

	public virtual void Main()
	{
	}
	#endif
}
