/*
 * Picks a UV offset from per-group frame tables and passes it to a VertexColorGroups component,
 * which is looked up among the children when left unassigned. With testFrame on, Update reapplies
 * the test group and frame every frame.
 */
using System;
using UnityEngine;

	[Serializable]
	public class GroupFrame
	{
		public Vector2[] offset;
	}

[Serializable]
public class OffsetByVertexColor : MonoBehaviour
{
    public VertexColorGroups colorGroups;

    public GroupFrame[] groupFrames;

    public bool testFrame;

    public int testGroupNumber;

    public int testFrameNumber;

    public void Start()
    {
        if (this.colorGroups == null)
        {
            this.colorGroups = (VertexColorGroups)base.GetComponentInChildren(typeof(VertexColorGroups));
        }
    }

    public void Update()
    {
        if (this.testFrame)
        {
            this.SetFrame(this.testGroupNumber, this.testFrameNumber);
        }
    }

    /// <summary>
    /// Both indexes must be in range, for groupFrames and for that group's offset array.
    /// </summary>
    public void SetFrame(int groupNumber, int frameNumber)
    {
        this.colorGroups.OffsetUVGroup(groupNumber, this.groupFrames[groupNumber].offset[frameNumber]);
    }
}
