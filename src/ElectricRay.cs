using UnityEngine;

[System.Serializable]
public class RaySegment
{
    //The GameObject that is transformed by the Ray
    public Transform bone;
    //Rotation of the bone at start
    public Quaternion defaultRotation;
    //the angle that the ray needs to go
    public float angle;
}

/// <summary>
/// This class modifies a series of GameObjects to make them look like an electric bolt.
/// </summary>
[System.Serializable]
public class ElectricRay : MonoBehaviour
{
    //the gameobjects/bones
    public RaySegment[] raySegments;
	//start and end of the line
    public Transform start;
    public Transform finish;
    public AnimationCurve heightCurve;
	//Random range for rotation based on the curve 
    public Vector2 heightCurveMultiplier;
	//local rotation
    public Vector2 localHeightCurveMultiplier;

	//Setup
    public void Start()
    {
        //store the current rotation 
        for (int i = 0; i < raySegments.Length; i++)
            raySegments[i].defaultRotation = raySegments[i].bone.rotation;
    }

	//Updates
    public void Update()
    {
		float y = 0;
		
		for (int i = 0; i < raySegments.Length; i++)
		{
			//normalise the current i position based on the amount of bones
			float normalised = i * 1.0f / (raySegments.Length - 1);
			// Oscillates between heightCurveMultiplier.x and .y as Sin(Time.time) goes from -1 to
			// 1.
			float height = heightCurveMultiplier.x + (Mathf.Sin(Time.time) * 0.5f + 0.5f) * (heightCurveMultiplier.y - heightCurveMultiplier.x);

			//set the direction of the segment
			if (i != raySegments.Length - 1)
				raySegments[i].angle = 180 + (Mathf.Atan2(raySegments[i].bone.position.y - raySegments[i + 1].bone.position.y, raySegments[i].bone.position.x - raySegments[i + 1].bone.position.x) * Mathf.Rad2Deg);
			else raySegments[i].angle = Mathf.Atan2(raySegments[i].bone.position.y - raySegments[i - 1].bone.position.y, raySegments[i].bone.position.x - raySegments[i - 1].bone.position.x) * Mathf.Rad2Deg;

			//rotate the bone based on angle
			raySegments[i].bone.rotation = raySegments[i].defaultRotation;
			// Rotation is reset to the stored start rotation first so the angle does not add up
			// frame after frame.
			raySegments[i].bone.RotateAround(raySegments[i].bone.position, Vector3.forward, raySegments[i].angle);
			
			//add the local ray
			float localRay = localHeightCurveMultiplier.x + (Mathf.Cos(Time.time) * 0.5f + 0.5f) * (localHeightCurveMultiplier.y - heightCurveMultiplier.x);
		}
    }
}
