/*
 * Holds the horizontal limits that FollowCharacter copies into its own minX and maxX at Start.
 */
using UnityEngine;

[System.Serializable]
public class CameraClampXVals : MonoBehaviour {

	public float minX;
	public float maxX;

	public virtual void  OnDrawGizmosSelected (){}

}
