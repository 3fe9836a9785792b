/*
 * Drives a UV offset from a bone's movement. Start records the pupil bone's resting local
 * position. Each LateUpdate scales the bone's displacement from that rest into a 2D offset and
 * passes it to the vertex colour group chosen by useColorGroupID.
 */
using System;
using UnityEngine;

[Serializable]
public class EyeUVFollow : MonoBehaviour
{
    public bool autoGetComponents = true;
    public VertexColorGroups vColorGroups;
    public int useColorGroupID;
    public Vector2 offset;
    public Transform pupilBone;
    public Vector3 defaultPupilLocalPos;
    public Vector3 pupilDeltaPos;
    public float offsetMultiply;

    public virtual void Start()
    {
        if (autoGetComponents)
            vColorGroups = (VertexColorGroups) GetComponent(typeof(VertexColorGroups));
        defaultPupilLocalPos = pupilBone.transform.localPosition;
    }

    public virtual void LateUpdate()
    {
        pupilDeltaPos = pupilBone.transform.localPosition - defaultPupilLocalPos;
        offset.x = pupilDeltaPos.x * offsetMultiply;
        // Y is negated: a bone moving +0.1 in local y with offsetMultiply 2 gives offset.y of
        // -0.2.
        offset.y = -pupilDeltaPos.y * offsetMultiply;
        vColorGroups.OffsetUVGroup(useColorGroupID, offset);
    }
}
