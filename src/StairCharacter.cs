using UnityEngine;

[System.Serializable]
public class StairCharacter {
	public Transform character;
	public Health characterHealth;
	public p isGrounded;
	public Rigidbody rb;
	public SideMovement sideMovement;
	public GroundAngle groundAndle;
	public string tag;
	public string name;
	
	public MaxRigidbodyDeltaPos maxDeltaPos;
	public SideMovementAnimation sideMovementAnimation;
	
	public float minHeight;
	public float heightSpeed;
	
	public bool useGlobalBounds;
	/// <summary>
	/// The character is counted as on the stairs while inside these bounds, from either side.
	/// </summary>
	public Bounds bounds;//two-sided trigger
	
	public Direction from;
	public Direction going;
	
	public bool secondHalf;	//Enable additional rigidbody forces
	public bool debug;
	public Vector3 relativePos;	//used for both axes --- movement
	/// <summary>
	/// Compared with relativePos in local bounds space to decide when the character switches sides.
	/// </summary>
	public float switchAt;	//at what position in local bounds space the character switches sides --- movement
	public int previousCharacterSide;	//--- movement
	public float halfStairBias;	//--- movement
	
	public bool hasCharacter;	//In between...
	
	public StairCharacter () {
	}
}
