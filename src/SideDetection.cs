/*
 * Casts rays each frame to measure the nearest obstacle on either side at two heights, the ground
 * depth under two points offset sideways, and whether a rigidbody is close on either side.
 * LateUpdate does all the casting and stores the results in public fields. The query methods at
 * the end only compare those stored values with thresholds, so callers see the results of the
 * latest LateUpdate. Colliders in ignoreColliders are switched off during the casts and restored
 * afterwards, and hits on objects in ignoredLayer are skipped when picking nearest distances.
 */
using UnityEngine;

[System.Serializable]
public class SideDetection : MonoBehaviour {

	public bool useParent = true; // gets collider from parent gameobject

	public Collider characterCollider;
	public PickUpRigidbody pickRB;
	public bool keepHorizontal;
	/// <summary>
	/// Start of the side rays: offset in world axes when keepHorizontal is set, otherwise a local
	/// point. LateUpdate overwrites its y while varyRayOriginHeight is on.
	/// </summary>
	public Vector3 rayOrigin;
	[System.NonSerialized]
	public static int ignoredLayer = 8 + 9;
	public bool varyRayOriginHeight;
	public Vector2 varyRayOriginHeightRange;
	public float varyRayOriginHeightSpeed;
	public float rayDistance = 1;
	public float sideDetectionRange = 0.4f;
	/// <summary>
	/// Clamped to 0..1 each LateUpdate; the y part of the side and feet ray directions is scaled by
	/// (1 - bias), so 1 flattens them fully.
	/// </summary>
	public float horizontalBias = 0.5f;
	/// <summary>
	/// Nearest hit along the ray named left, which points along +X; Mathf.Infinity when nothing
	/// lies within rayDistance.
	/// </summary>
	public float leftDistance;
	public float rightDistance;
	public Vector3 cliffEdgeRayOrigin;
	public float cliffEdgeHorizontalOffset = 1f;
	public float cliffEdgeRayDistance = 1.5f;
	public float cliffEdgeDetectionRange = 0.5f;
	public float dropMinDistance = 1.5f;
	public float leftGroundHeight;
	public float rightGroundHeight;
	public Vector3 feetBlockRayOrigin;
	public float leftFeetBlockDistance;
	public float rightFeetBlockDistance;
	public bool detectRigidbody;
	public float detectRigidbodyRange = 0.6f;
	/// <summary>
	/// Reset at the start of each LateUpdate and then set if the side or feet ray on that side hits
	/// a rigidbody closer than detectRigidbodyRange.
	/// </summary>
	public bool leftRigidbody;
	public bool rightRigidbody;
	public RaycastHit[] hitsLeft;
	public RaycastHit[] hitsRight;
	public Collider[] ignoreColliders;
	public bool[] ignoreCollidersEnabled;
	public bool debug;

	/// <summary>
	/// Collects the colliders on the parent and its active children, so LateUpdate can turn them
	/// off while casting; needs a parent.
	/// </summary>
	public virtual void IgnoreOwn() {
		ignoreColliders = transform.parent.GetComponentsInChildren<Collider>();
	}

	
	public virtual void Start () {
		if (useParent && transform.parent != null) characterCollider = (Collider)transform.parent.GetComponent(typeof(Collider));
		if (transform.parent != null) pickRB = transform.parent.GetComponentInChildren<PickUpRigidbody>();

		if (transform.parent != null) characterCollider = transform.parent.GetComponent<Collider>();
		else characterCollider = GetComponent<Collider>();
	}
	
	public virtual void LateUpdate () {		
		// Resize the saved-state array whenever ignoreColliders changes length, so indexes match
		// one to one.
		if (ignoreCollidersEnabled == null || ignoreCollidersEnabled.Length != ignoreColliders.Length) ignoreCollidersEnabled = new bool[ignoreColliders.Length];
		// Save each enabled flag before disabling; the restore loops write these values back, so
		// colliders already off stay off.
		if (ignoreCollidersEnabled!=null)
		for (int i = 0; i < ignoreColliders.Length; i++) {
			if (ignoreColliders[i] == null) continue;
			ignoreCollidersEnabled[i] = ignoreColliders[i].enabled;
		}
		// Turn every listed collider off so RaycastAll below does not report the character's own
		// colliders.
		if (ignoreCollidersEnabled!=null)
		for (int i = 0; i < ignoreColliders.Length; i++) {
			if (ignoreColliders[i] == null) continue;
			ignoreColliders[i].enabled = false;
		}
		leftRigidbody = false;
		rightRigidbody = false;
		bool savedEnabled = false;
		if (characterCollider == null && transform.parent != null) characterCollider = transform.parent.GetComponentInChildren<Collider>();
		// Without a collider the saved enabled flags are written back and the method returns here.
		if (characterCollider == null) {
			for (int i = 0; i < ignoreColliders.Length; i++) if (ignoreColliders[i] != null) ignoreColliders[i].enabled = ignoreCollidersEnabled[i];
			return;
		}
			savedEnabled = characterCollider.enabled;
			
			// Maps the sine from -1..1 to 0..1 across the range; for range (0.2, 1.0) and sin = 0
			// the height is 0.2 + 0.5 * 0.8 = 0.6.
			if (varyRayOriginHeight) rayOrigin.y = varyRayOriginHeightRange.x + (Mathf.Sin(Time.time * varyRayOriginHeightSpeed)+1f) * 0.5f * (varyRayOriginHeightRange.y - varyRayOriginHeightRange.x);
			Ray rayLeft = new Ray();
			Ray rayRight = new Ray();
			// keepHorizontal ignores this object's rotation and casts along world +X and -X;
			// otherwise the rays follow the local X axis.
			if (keepHorizontal) {
				rayLeft = new Ray(transform.position + rayOrigin, Vector3.right);
				rayRight = new Ray(transform.position + rayOrigin, Vector3.left);
			}
			else {		
				rayLeft = new Ray(transform.TransformPoint(rayOrigin), transform.TransformDirection(1f, 0f, 0f));
				rayRight = new Ray(transform.TransformPoint(rayOrigin), transform.TransformDirection(-1f, 0f, 0f));
			}
			horizontalBias = Mathf.Clamp01(horizontalBias);
			// For a direction (0.6, 0.8, 0) and bias 0.5 the y part becomes 0.4.
			rayLeft.direction = new Vector3(rayLeft.direction.x, rayLeft.direction.y * (1 - horizontalBias), rayLeft.direction.z);
			rayRight.direction = new Vector3(rayRight.direction.x, rayRight.direction.y * (1 - horizontalBias), rayRight.direction.z);
			if (debug) {
				Debug.DrawRay(rayLeft.origin, rayLeft.direction * rayDistance, Color.blue);
				Debug.DrawRay(rayRight.origin, rayRight.direction * rayDistance, Color.blue);
			}
			// RaycastAll returns every hit within range in no set order, so the loops below keep
			// the smallest distance that is not on ignoredLayer.
			hitsLeft = Physics.RaycastAll(rayLeft, rayDistance);
			hitsRight = Physics.RaycastAll(rayRight, rayDistance);
			leftDistance = Mathf.Infinity;
			rightDistance = Mathf.Infinity;
			foreach (var hit in hitsLeft)
				if (hit.distance < leftDistance)
					if (hit.transform.gameObject.layer != ignoredLayer)
						leftDistance = hit.distance;
			foreach (var hit in hitsRight)
				if (hit.distance < rightDistance)
					if (hit.transform.gameObject.layer != ignoredLayer)
						rightDistance = hit.distance;
			
			//Rigidbody
			if (detectRigidbody) {
				// This pass does not check ignoredLayer; the feet-ray pass below does. Both only
				// set the flags, so a hit from either pass counts.
				foreach (var hit in hitsLeft) {
					if (hit.rigidbody != null) {
						if (hit.distance < detectRigidbodyRange) 
						leftRigidbody = true;
					}
				}
				
				foreach (var hit in hitsRight) {
					if (hit.rigidbody != null) {
						if (hit.distance < detectRigidbodyRange) 
						rightRigidbody = true;
					}

				}			
			}

			
			//Cliff edge
			rayLeft = new Ray(transform.TransformPoint(cliffEdgeRayOrigin) + Vector3.right * cliffEdgeHorizontalOffset, -Vector3.up);
			rayRight = new Ray(transform.TransformPoint(cliffEdgeRayOrigin) - Vector3.right * cliffEdgeHorizontalOffset, -Vector3.up);
			if (debug) {
				Debug.DrawRay(transform.TransformPoint(cliffEdgeRayOrigin) + Vector3.right * cliffEdgeHorizontalOffset, -Vector3.up * (cliffEdgeRayDistance), Color.yellow);
				Debug.DrawRay(transform.TransformPoint(cliffEdgeRayOrigin) - Vector3.right * cliffEdgeHorizontalOffset, -Vector3.up * (cliffEdgeRayDistance), Color.yellow);
			}
			// Cliff rays start at the local cliff origin shifted along world X, the left one
			// toward +X, and point straight down 10 units; a deeper gap leaves the height at
			// Infinity, which the drop queries treat as a drop.
			hitsLeft = Physics.RaycastAll(rayLeft, 10);
			hitsRight = Physics.RaycastAll(rayRight, 10);
			leftGroundHeight = Mathf.Infinity;
			rightGroundHeight = Mathf.Infinity;
			foreach (var hit in hitsLeft)
				if (hit.distance < leftGroundHeight)
					if (hit.transform.gameObject.layer != ignoredLayer)
						leftGroundHeight = hit.distance;
			foreach (var hit in hitsRight)
				if (hit.distance < rightGroundHeight)
					if (hit.transform.gameObject.layer != ignoredLayer)
						rightGroundHeight = hit.distance;

			
			
			// Feet block
			if (keepHorizontal) {
				// Feet rays repeat the side-ray setup from feetBlockRayOrigin, with the same bias
				// and rayDistance.
				rayLeft = new Ray(transform.position + feetBlockRayOrigin, Vector3.right);
				rayRight = new Ray(transform.position + feetBlockRayOrigin, Vector3.left);
				}
			else {
				rayLeft = new Ray(transform.TransformPoint(feetBlockRayOrigin), transform.TransformDirection(1f, 0f, 0f));
				rayRight = new Ray(transform.TransformPoint(feetBlockRayOrigin), transform.TransformDirection(-1f, 0f, 0f));
			}
			horizontalBias = Mathf.Clamp01(horizontalBias);
			rayLeft.direction = new Vector3(rayLeft.direction.x, rayLeft.direction.y * (1 - horizontalBias), rayLeft.direction.z);
			rayRight.direction = new Vector3(rayRight.direction.x, rayRight.direction.y * (1 - horizontalBias), rayRight.direction.z);
			if (debug) {
				Debug.DrawRay(rayLeft.origin, rayLeft.direction * (rayDistance), Color.cyan);
				Debug.DrawRay(rayRight.origin, rayRight.direction * (rayDistance), Color.cyan);
			}
			hitsLeft = Physics.RaycastAll(rayLeft, rayDistance);
			hitsRight = Physics.RaycastAll(rayRight, rayDistance);
			leftFeetBlockDistance = Mathf.Infinity;
			rightFeetBlockDistance = Mathf.Infinity;
			foreach (var hit in hitsLeft)
				if (hit.distance < leftFeetBlockDistance)
					if (hit.transform.gameObject.layer != ignoredLayer)
						leftFeetBlockDistance = hit.distance;
			foreach (var hit in hitsRight)
				if (hit.distance < rightFeetBlockDistance)
					if (hit.transform.gameObject.layer != ignoredLayer)
						rightFeetBlockDistance = hit.distance;
			
						//Rigidbody
			if (detectRigidbody) {
				foreach (var hit in hitsLeft) {
					if (hit.rigidbody != null) {
						if (hit.distance < detectRigidbodyRange) 
							if (hit.transform.gameObject.layer != ignoredLayer)
						leftRigidbody = true;
					}
				}
				
				foreach (var hit in hitsRight) {
					if (hit.rigidbody != null) {
						if (hit.distance < detectRigidbodyRange) 
							if (hit.transform.gameObject.layer != ignoredLayer)
						rightRigidbody = true;
					}

				}			
			}
			
			
			characterCollider.enabled = savedEnabled;

		if (ignoreColliders != null)
		for (int i = 0; i < ignoreColliders.Length; i++) {
			if (ignoreColliders[i] == null) continue;
			ignoreColliders[i].enabled = ignoreCollidersEnabled[i];
		}
	}
	
	public virtual void OnDrawGizmosSelected () {
		if (debug) {
			if (Application.isPlaying) {
			}
		}
	}
	
	public virtual void OnGUI () {
	}
	
	//Other scripts may use these functions:
	public virtual float GetLeftDistance () {return leftDistance;}
	public virtual float GetRightDistance () {return rightDistance;}
	/// <summary>
	/// An empty cast leaves Infinity, which is never below the range, so no hit means not blocked.
	/// </summary>
	public virtual bool IsLeftSideBlocked () {
		bool blocked = false;
		if (leftDistance < sideDetectionRange) blocked = true;

		return blocked;
	}
	public virtual bool IsRightSideBlocked () {
		bool blocked = false;
		if (rightDistance < sideDetectionRange) blocked = true;

		return blocked;
	}
	public virtual float GetLeftGroundHeight () {return leftGroundHeight;}
	public virtual float GetRightGroundHeight () {return rightGroundHeight;}
	/// <summary>
	/// Edge and drop read the same height: below cliffEdgeDetectionRange is an edge, above
	/// dropMinDistance a drop. With defaults 0.5 and 1.5, a height of 1.0 gives neither.
	/// </summary>
	public virtual bool HasLeftEdge () {
		bool blocked = false;
		if (leftGroundHeight < cliffEdgeDetectionRange) blocked = true;

		return blocked;
	}
	public virtual bool HasRightEdge () {
		bool blocked = false;
		if (rightGroundHeight < cliffEdgeDetectionRange) blocked = true;

		return blocked;
	}
	public virtual bool HasLeftDrop () {
		bool blocked = false;
		if (leftGroundHeight > dropMinDistance) blocked = true;
		
		return blocked;
	}
	public virtual bool HasRightDrop () {
		bool blocked = false;
		if (rightGroundHeight > dropMinDistance) blocked = true;
		
		return blocked;
	}
	/// <summary>
	/// Feet rays use sideDetectionRange too, having no threshold of their own.
	/// </summary>
	public virtual bool AreLeftFeetBlocked () {
		bool blocked = false;
		if (leftFeetBlockDistance < sideDetectionRange) blocked = true;

		return blocked;
	}
	public virtual bool AreRightFeetBlocked () {
		bool blocked = false;
		if (rightFeetBlockDistance < sideDetectionRange) blocked = true;

		return blocked;
	}
	// ~ Other scripts may use these functions:
}
