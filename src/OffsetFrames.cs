/*
 * Shows one named frame of a texture by setting the main texture offset to that frame's offset.
 * currentFrame is clamped to the frames array. The material is only updated when the frame
 * changes, unless constantSetOffset forces it every frame.
 */
using UnityEngine;

[System.Serializable]
public class Frame
{
	public string name;
	public Vector2 offset;
}

[System.Serializable]
public class OffsetFrames : MonoBehaviour
{
	public Frame[] frames;
	public int currentFrame;
	public int previousFrame;
	public bool constantSetOffset;
	
	public Renderer rend;
	
	public virtual void Start()
	{	
		rend = GetComponent<Renderer>();
	}
	
	public virtual void Update()
	{
		currentFrame = Mathf.Clamp(currentFrame, 0, frames.Length - 1);
		
		if(previousFrame != currentFrame || constantSetOffset)
			rend.material.SetTextureOffset("_MainTex", frames[currentFrame].offset);
		
		previousFrame = currentFrame;
	}
	
	/// <summary>
	/// Picks the first frame with a matching name. An unknown name leaves currentFrame unchanged.
	/// </summary>
	public virtual void SetFrame(string name)
	{
		for(var i = 0; i < frames.Length; i++)
			if(frames[i].name == name)
			{
				currentFrame = i;
				break;
			}
	}
}
