using UnityEngine;

[System.Serializable] public class PhysicsUtility : MonoBehaviour {

	/// <summary>
	/// Force is the gap between desired velocity and the body's velocity at the given point, scaled
	/// and applied at that point.
	/// </summary>
	public static void ApplyForceForPointVelocity (Rigidbody targetRigidbody, Vector3 desiredVelocity, float forceMuliplier, Vector3 point) {
		Vector3 targetVelocity = desiredVelocity -  targetRigidbody.GetPointVelocity(point);
		
		//If rigidbody is already going in the same direction as the specified velocity
		//and the rigidbody is already going faster than specified velocity
		//then don't attempt to apply force
		//This helps overcome errors where AddForceAtPosition is off.. otherwise an object will be forceed in direction that it's already going
		if (targetRigidbody.velocity != Vector3.zero) {
			// Per axis, no force is added while the body already moves the same way faster than
			// desired; it is not braked back down.
			if (Mathf.Sign(desiredVelocity.x) == Mathf.Sign(targetRigidbody.velocity.x))
				if (Mathf.Abs(desiredVelocity.x) < Mathf.Abs(targetRigidbody.velocity.x))
					targetVelocity.x = 0;
			
			if (Mathf.Sign(desiredVelocity.y) == Mathf.Sign(targetRigidbody.velocity.y))
				if (Mathf.Abs(desiredVelocity.y) < Mathf.Abs(targetRigidbody.velocity.y))
					targetVelocity.y = 0;
			
			if (Mathf.Sign(desiredVelocity.z) == Mathf.Sign(targetRigidbody.velocity.z))
				if (Mathf.Abs(desiredVelocity.z) < Mathf.Abs(targetRigidbody.velocity.z))
					targetVelocity.z = 0;
		}
		targetVelocity *= forceMuliplier ;
		
		targetRigidbody.AddForceAtPosition(targetVelocity, point);
	}
	
	/// <summary>
	/// Like the three-argument version, then shapes each axis with a power curve: with multiplier
	/// 1, curve 2 and a gap of 3, the force is 9.
	/// </summary>
	public static void ApplyForceForVelocity (Rigidbody targetRigidbody, Vector3 desiredVelocity, float forceMuliplier, float curve) {
			Vector3 targetVelocity = desiredVelocity - targetRigidbody.velocity;
		
		//If rigidbody is already going in the same direction as the specified velocity
		//and the rigidbody is already going faster than specified velocity
		//then don't attempt to apply force
		//This helps overcome errors where AddForceAtPosition is off.. otherwise an object will be forceed in direction that it's already going
		if (targetRigidbody.velocity != Vector3.zero) {
			if (Mathf.Sign(desiredVelocity.x) == Mathf.Sign(targetRigidbody.velocity.x))
				if (Mathf.Abs(desiredVelocity.x) < Mathf.Abs(targetRigidbody.velocity.x))
					targetVelocity.x = 0;
			
			if (Mathf.Sign(desiredVelocity.y) == Mathf.Sign(targetRigidbody.velocity.y))
				if (Mathf.Abs(desiredVelocity.y) < Mathf.Abs(targetRigidbody.velocity.y))
					targetVelocity.y = 0;
			
			if (Mathf.Sign(desiredVelocity.z) == Mathf.Sign(targetRigidbody.velocity.z))
				if (Mathf.Abs(desiredVelocity.z) < Mathf.Abs(targetRigidbody.velocity.z))
					targetVelocity.z = 0;
		}
		targetVelocity *= forceMuliplier ;
		
		//Modify by curve
		targetVelocity.x = Mathf.Pow(Mathf.Abs(targetVelocity.x), curve) * Mathf.Sign(targetVelocity.x);
		targetVelocity.y = Mathf.Pow(Mathf.Abs(targetVelocity.y), curve) * Mathf.Sign(targetVelocity.y);
		targetVelocity.z = Mathf.Pow(Mathf.Abs(targetVelocity.z), curve) * Mathf.Sign(targetVelocity.z);
		
		targetRigidbody.AddForce(targetVelocity);
	}
	
	/// <summary>
	/// Linear version: force equals the per-axis velocity gap times the multiplier.
	/// </summary>
	public static void ApplyForceForVelocity (Rigidbody targetRigidbody, Vector3 desiredVelocity, float forceMuliplier) {
		Vector3 targetVelocity = desiredVelocity -  targetRigidbody.velocity;
		
		//If rigidbody is already going in the same direction as the specified velocity
		//and the rigidbody is already going faster than specified velocity
		//then don't attempt to apply force
		//This helps overcome errors where AddForceAtPosition is off.. otherwise an object will be forceed in direction that it's already going
		if (targetRigidbody.velocity != Vector3.zero) {
			if (Mathf.Sign(desiredVelocity.x) == Mathf.Sign(targetRigidbody.velocity.x))
				if (Mathf.Abs(desiredVelocity.x) < Mathf.Abs(targetRigidbody.velocity.x))
					targetVelocity.x = 0;
			
			if (Mathf.Sign(desiredVelocity.y) == Mathf.Sign(targetRigidbody.velocity.y))
				if (Mathf.Abs(desiredVelocity.y) < Mathf.Abs(targetRigidbody.velocity.y))
					targetVelocity.y = 0;
			
			if (Mathf.Sign(desiredVelocity.z) == Mathf.Sign(targetRigidbody.velocity.z))
				if (Mathf.Abs(desiredVelocity.z) < Mathf.Abs(targetRigidbody.velocity.z))
					targetVelocity.z = 0;
		}
		targetVelocity *= forceMuliplier ;
		
		targetRigidbody.AddForce(targetVelocity);
	}
	
	//returns the amount of force required for a velocity
	public static Vector3 GetForceForVelocity (Vector3 currentVelocity, Vector3 desiredVelocity, float forceMuliplier, float curve) {
			// Unlike the rigidbody versions, the same-direction test runs even when current
			// velocity is zero.
			Vector3 targetVelocity = desiredVelocity - currentVelocity;
		
		//If rigidbody is already going in the same direction as the specified velocity
		//and the rigidbody is already going faster than specified velocity
		//then don't attempt to apply force
		//This helps overcome errors where AddForceAtPosition is off.. otherwise an object will be forceed in direction that it's already going
		if (Mathf.Sign(desiredVelocity.x) == Mathf.Sign(currentVelocity.x))
			if (Mathf.Abs(desiredVelocity.x) < Mathf.Abs(currentVelocity.x))
				targetVelocity.x = 0;
			
		if (Mathf.Sign(desiredVelocity.y) == Mathf.Sign(currentVelocity.y))
			if (Mathf.Abs(desiredVelocity.y) < Mathf.Abs(currentVelocity.y))
				targetVelocity.y = 0;
			
		if (Mathf.Sign(desiredVelocity.z) == Mathf.Sign(currentVelocity.z))
			if (Mathf.Abs(desiredVelocity.z) < Mathf.Abs(currentVelocity.z))
				targetVelocity.z = 0;
		
		targetVelocity *= forceMuliplier ;
		
		//Modify by curve
		targetVelocity.x = Mathf.Pow(Mathf.Abs(targetVelocity.x), curve) * Mathf.Sign(targetVelocity.x);
		targetVelocity.y = Mathf.Pow(Mathf.Abs(targetVelocity.y), curve) * Mathf.Sign(targetVelocity.y);
		targetVelocity.z = Mathf.Pow(Mathf.Abs(targetVelocity.z), curve) * Mathf.Sign(targetVelocity.z);
		
		return targetVelocity;
	}
	
	public static Vector3 GetForceForVelocity (Vector3 currentVelocity, Vector3 desiredVelocity, float forceMuliplier) {
		Vector3 targetVelocity = desiredVelocity - currentVelocity;
		
		//If rigidbody is already going in the same direction as the specified velocity
		//and the rigidbody is already going faster than specified velocity
		//then don't attempt to apply force
		//This helps overcome errors where AddForceAtPosition is off.. otherwise an object will be forceed in direction that it's already going
		if (Mathf.Sign(desiredVelocity.x) == Mathf.Sign(currentVelocity.x))
			if (Mathf.Abs(desiredVelocity.x) < Mathf.Abs(currentVelocity.x))
				targetVelocity.x = 0;
			
		if (Mathf.Sign(desiredVelocity.y) == Mathf.Sign(currentVelocity.y))
			if (Mathf.Abs(desiredVelocity.y) < Mathf.Abs(currentVelocity.y))
				targetVelocity.y = 0;
			
		if (Mathf.Sign(desiredVelocity.z) == Mathf.Sign(currentVelocity.z))
			if (Mathf.Abs(desiredVelocity.z) < Mathf.Abs(currentVelocity.z))
				targetVelocity.z = 0;
		
		targetVelocity *= forceMuliplier ;
		
		return targetVelocity;
	}
	
	/// <summary>
	/// Single-axis versions skip the same-direction test and also brake when the body is faster
	/// than desired.
	/// </summary>
	public static void ApplyForceForXVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier, float curve) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.x;
			
		targetVelocity *= forceMuliplier;
		
		//Modify by curve
		targetVelocity = Mathf.Pow(Mathf.Abs(targetVelocity), curve) * Mathf.Sign(targetVelocity);
		
		targetRigidbody.AddForce(Vector3.right * targetVelocity);
	}
	
	public static void ApplyForceForYVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier, float curve) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.y;
			
		targetVelocity *= forceMuliplier;
		
		//Modify by curve
		targetVelocity = Mathf.Pow(Mathf.Abs(targetVelocity), curve) * Mathf.Sign(targetVelocity);
		
		targetRigidbody.AddForce(Vector3.up * targetVelocity);
	}
	
	public static void ApplyForceForZVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier, float curve) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.z;
			
		targetVelocity *= forceMuliplier;
		
		//Modify by curve
		targetVelocity = Mathf.Pow(Mathf.Abs(targetVelocity), curve) * Mathf.Sign(targetVelocity);
		
		
		targetRigidbody.AddForce(Vector3.forward * targetVelocity);
	}
	
	public static void ApplyForceForXVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.x;
			
		targetVelocity *= forceMuliplier;
		
		targetRigidbody.AddForce(Vector3.right * targetVelocity);
	}
	
	public static void ApplyForceForYVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.y;
			
		targetVelocity *= forceMuliplier;
		
		targetRigidbody.AddForce(Vector3.up * targetVelocity);
	}
	
	public static void ApplyForceForZVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.z;
			
		targetVelocity *= forceMuliplier;
		
		targetRigidbody.AddForce(Vector3.forward * targetVelocity);
	}
	
	//Returns the force required to reach a particular velocity given a target velocity, a rigidbody, a force multiplier and curve
	public static float GetForceForXVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier, float curve) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.x;
		
		targetVelocity *= forceMuliplier;
		
		//Modify by curve
		targetVelocity = Mathf.Pow(Mathf.Abs(targetVelocity), curve) * Mathf.Sign(targetVelocity);
		
		return targetVelocity;
	}
	
	//Returns the force required to reach a particular velocity given a target velocity, a rigidbody, a force multiplier and curve
	public static float GetForceForYVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier, float curve) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.y;

		targetVelocity *= forceMuliplier;
		
		//Modify by curve
		targetVelocity = Mathf.Pow(Mathf.Abs(targetVelocity), curve) * Mathf.Sign(targetVelocity);
		
		return targetVelocity;
	}
	
	//Returns the force required to reach a particular velocity given a target velocity, a rigidbody, a force multiplier and curve
	public static float GetForceForZVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier, float curve) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.z;

		targetVelocity *= forceMuliplier;
		
		//Modify by curve
		targetVelocity = Mathf.Pow(Mathf.Abs(targetVelocity), curve) * Mathf.Sign(targetVelocity);
		
		return targetVelocity;
	}
	
	
	//Returns the force required to reach a particular velocity given a target velocity, a rigidbody and a force multiplier
	public static float GetForceForXVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.x;
			
		targetVelocity *= forceMuliplier;

		return targetVelocity;
	}
	
	//Returns the force required to reach a particular velocity given a target velocity, a rigidbody and a force multiplier
	public static float GetForceForYVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.y;
			
		targetVelocity *= forceMuliplier;
		
		return targetVelocity;
	}
	
	//Returns the force required to reach a particular velocity given a target velocity, a rigidbody and a force multiplier
	public static float GetForceForZVelocity (Rigidbody targetRigidbody, float desiredVelocity, float forceMuliplier) {
		float targetVelocity = desiredVelocity - targetRigidbody.velocity.z;
			
		targetVelocity *= forceMuliplier;
		
		return targetVelocity;
	}
	
	/// <summary>
	/// Spring-like pull toward the target, proportional to distance; no damping term is included.
	/// </summary>
	public static void ApplyForceForPosition (Rigidbody targetRigidbody, Vector3 targetPosition, float forceMuliplier) {
		Vector3 posOffset = (targetPosition - targetRigidbody.position) * forceMuliplier;
		targetRigidbody.AddForce(posOffset);
	}
	
	public static void ApplyForceForPosition (Rigidbody targetRigidbody, Vector3 targetPosition, float forceMuliplier, float curve) {
		Vector3 posOffset = (targetPosition - targetRigidbody.position) * forceMuliplier;
		
		//Modify by curve
		posOffset.x = Mathf.Pow(Mathf.Abs(posOffset.x), curve) * Mathf.Sign(posOffset.x);
		posOffset.y = Mathf.Pow(Mathf.Abs(posOffset.y), curve) * Mathf.Sign(posOffset.y);
		posOffset.z = Mathf.Pow(Mathf.Abs(posOffset.z), curve) * Mathf.Sign(posOffset.z);
		
		targetRigidbody.AddForce(posOffset);
	}
}
