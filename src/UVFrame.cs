/*
 * Maps named UV frames onto a VertexColorGroups component. Each UVFrameGroup holds named UV
 * offsets, and UVFrameGroups turns a group and frame choice (by indices, by names, or from a
 * UVFrame) into an OffsetUVGroup call. currentFrame stores the last frame index applied per group,
 * so repeated requests are skipped unless updateEveryFrame is set. Start sizes currentFrame and,
 * with autoFindComponents, finds offsetUV in children; SetFrameGroupZero does that setup itself if
 * currentFrame is still empty.
 */
using System;
using UnityEngine;
using UnityScript;

[Serializable]
public class UVFrameGroup
{
	public string name;
	
	public UVFrameOffset[] uvOffset;
}

[Serializable]
public class UVFrameOffset
{
	public string name;
	
	public Vector2 offset;
}

[Serializable]
public class UVFrame
{
	public string group;
	
	public string frame;
}

[Serializable]
public class UVFrameGroups : MonoBehaviour
{
	public bool autoFindComponents = true;
	
	/// <summary>
	/// Last applied frame per group, parallel to uvOffsetGroups; it starts at zero, so a first
	/// request for frame 0 is skipped unless updateEveryFrame is on.
	/// </summary>
	public int[] currentFrame;
	
	public UVFrameGroup[] uvOffsetGroups;
	
	public bool updateEveryFrame;
	
	/// <summary>
	/// While set, Update applies the group and frame strings every frame.
	/// </summary>
	public bool testFrame;
	
	public string group;
	
	public string frame;
	
	public VertexColorGroups offsetUV;
	
	public virtual void Start()
	{
		if ( autoFindComponents )
		{
			offsetUV = (VertexColorGroups)GetComponentInChildren(typeof(VertexColorGroups));
		}
		currentFrame = new int[uvOffsetGroups.Length];
	}

	public virtual void Update()
	{
		if ( testFrame )
		{
			SetFrame(group,frame);
		}
	}

	/// <summary>
	/// Returns true only when an offset was applied; an unchanged frame or a frame index past the
	/// group's offsets returns false.
	/// </summary>
	public virtual bool SetFrame( int group, int frame )
	{
		if ( currentFrame[group] != frame || updateEveryFrame )
		{
			if ( group < uvOffsetGroups.Length && frame < uvOffsetGroups[group].uvOffset.Length )
			{
				offsetUV.OffsetUVGroup(group,uvOffsetGroups[group].uvOffset[frame].offset);
				currentFrame[group] = frame;
				return true;
			}
		}
		return false;
	}

	public virtual void SetFrameGroupZero( float frame )
	{
		if ( currentFrame == null || currentFrame.Length == 0 )
		{
			offsetUV = (VertexColorGroups)GetComponentInChildren(typeof(VertexColorGroups));
			offsetUV.GetColorGroups();
			currentFrame = new int[uvOffsetGroups.Length];
		}
		// The float is truncated, e.g. 2.7 selects frame 2; there is no change check, so the
		// offset is applied on every call.
		currentFrame[0] = (int)frame;
		offsetUV.OffsetUVGroup(0,uvOffsetGroups[0].uvOffset[(int)frame].offset);
	}

	/// <summary>
	/// Returns the index of the first group with this name, or -1; frames are not looked at.
	/// </summary>
	public virtual int GetFrame( string group )
	{
		for ( int index = 0; index < uvOffsetGroups.Length; index++ )
		{
			if ( uvOffsetGroups[index].name == group)
			{
				return index;
			}
		}
		return -1;
	}

	/// <summary>
	/// Resolves the first group, then the first frame in it, with matching names; if either is
	/// missing it returns false and offsetUV is not touched.
	/// </summary>
	public virtual bool SetFrame( string group, string frame )
	{
		int groupIndex = -1;
		for ( int index = 0; index < uvOffsetGroups.Length; index++ )
		{
			if ( uvOffsetGroups[index].name == group)
			{
				groupIndex = index;
				break;
			}
		}
		if ( groupIndex==-1 )
		{
			return false;
		}
		int frameIndex = -1;
		for ( int index = 0; index < uvOffsetGroups[groupIndex].uvOffset.Length; index++ ) {
			if ( uvOffsetGroups[groupIndex].uvOffset[index].name == frame)
			{
				frameIndex = index;
				break;
			}
		}
		if ( frameIndex==-1 )
		{
			return false;
		}
		try
		{
			if ( currentFrame[groupIndex] != frameIndex || updateEveryFrame )
			{
				offsetUV.OffsetUVGroup(groupIndex,uvOffsetGroups[groupIndex].uvOffset[frameIndex].offset);
				currentFrame[groupIndex] = frameIndex;
				return true;
			}
		}
		catch ( Exception )
		{
			Debug.Log(groupIndex);
		}
		return false;
	}

	/// <summary>
	/// Same lookup and change check as the name-based SetFrame, using the two names carried in the
	/// UVFrame.
	/// </summary>
	public virtual bool SetFrame(UVFrame uvFrame)
	{
		String group = uvFrame.group;
		String frame = uvFrame.frame;
		int groupIndex = -1;
		for ( int index = 0; index < uvOffsetGroups.Length; index++ )
		{
			if ( uvOffsetGroups[index].name == group)
			{
				groupIndex = index;
				break;
			}
		}
		if ( groupIndex==-1 )
		{
			return false;
		}
		int frameIndex = -1;
		for ( int index = 0; index < uvOffsetGroups[groupIndex].uvOffset.Length; index++ ) {
			if ( uvOffsetGroups[groupIndex].uvOffset[index].name == frame)
			{
				frameIndex = index;
				break;
			}
		}
		if ( frameIndex==-1 )
		{
			return false;
		}
		try
		{
			if ( currentFrame[groupIndex] != frameIndex || updateEveryFrame )
			{
				offsetUV.OffsetUVGroup(groupIndex,uvOffsetGroups[groupIndex].uvOffset[frameIndex].offset);
				currentFrame[groupIndex] = frameIndex;
				return true;
			}
		}
		catch ( Exception )
		{
			Debug.Log(groupIndex);
		}
		return false;
	}
}
