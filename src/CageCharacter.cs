/*
 * Lets this character grab other characters that carry Caged. The pickable list is rebuilt on
 * Start and whenever getTimer fires. Whenever nothing is held, LateUpdate runs
 * EvaluateCageObjects, which picks the first suitable candidate and marks it caged. Once it has
 * been held upright for dropDelay seconds, the target is dropped and re-grabbing is suspended for
 * disableDropDuration. When pickupRB holds nothing and pickableRB.pickingObject is null for longer
 * than cageDestroyDelay, health is set to 0.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class CageCharacter : MonoBehaviour {
	
	public PickableRigidbody[] 	pickableObjects;
	public p					isGrounded;
	public PickableRigidbody	pickableRB;
	public PickUpRigidbody		pickupRB;
	
	public Health				health;

	[Space(30)]

	public Transform			target;
	public Caged				targetCaged;

	[Space(30)]

	public float				verticalAngle = 8;
	
	public Vector3				cageRelativeDetectPosition;
	
	public float				cageDetectRange;

	public bool					enableMovementAfterFreedom;

	public bool 				isVertical;
	
	public bool					forceCage;
	
	public float				forceCageDist = 8;
	
	public Timer 				getTimer;
	
	public float				dropDelay = 0.4F;
	public float				dropTimeLeft;

	public float				disableDropDuration = 1;
	public float				disableUntil;
	
	[Space(30)]

	public float				cageDestroyDelay = 4F;
	public float				cageDestroyTimeLeft;
	
	public bool 				debug = true;

	public virtual void Start () {
		isGrounded		= GetComponentInChildren<p>();
		pickableRB 		= GetComponent<PickableRigidbody>();
		pickupRB 		= GetComponentInChildren<PickUpRigidbody>();
		health 			= GetComponentInChildren<Health>();

		dropTimeLeft		= dropDelay;
		cageDestroyTimeLeft	= cageDestroyDelay;

		GetPickableObjs();
		EvaluateCageObjects();
	}

	public virtual void CharacterDestroy () {
		// Clears the flag so the held character's Caged component sees the release.
		if ( targetCaged ) {
			targetCaged.isCaged = false;
		}
	}
	
	public virtual void GetPickableObjs () {
		var	pickableObjectArray = FindObjectsOfType<PickableRigidbody>();

		if ( pickableObjectArray != null ) {
			var tmpPickableObjsArray = new Array();
	
			for ( var i = 0 ; i < pickableObjectArray.Length ; i ++ ) {
				// Called before character is read on the next line.
				pickableObjectArray[ i ].GetCharacterNow();
				
				if ( ( pickableObjectArray[ i ].character.GetComponent<Caged>() as Caged ) == null ) {
					continue;
				}
	
				tmpPickableObjsArray.Push( pickableObjectArray[ i ] );
			}
			
			// An empty result still yields an empty typed array.
			pickableObjects = tmpPickableObjsArray.ToBuiltin(typeof(PickableRigidbody)) as PickableRigidbody[];
		}
	}

	public virtual void LateUpdate () {
		getTimer.Update();

		if (getTimer.current)	GetPickableObjs();
		
		if (Time.time > disableUntil) {
			// DeltaAngle gives the shortest signed difference. For example, z = 355 gives 5, which
			// counts as vertical with verticalAngle 8, while z = 10 does not.
			isVertical	= Mathf.Abs( Mathf.DeltaAngle( transform.eulerAngles.z, 0 ) ) < verticalAngle;
			
			if ( !pickableRB.beingPicked.current && pickupRB.pickedObject == null ) {
				EvaluateCageObjects();
			}
			
			// The countdown pauses rather than resets when any condition fails.
			if ( pickupRB.pickedObject != null && isVertical && pickableRB.beingPicked.current ) { 
				dropTimeLeft -= Time.deltaTime;
			}
			
			// After a drop, disableUntil skips this whole block, which prevents an immediate
			// re-grab.
			if ( dropTimeLeft < 0 ) {
				dropTimeLeft = dropDelay;

				pickupRB.Drop();
				
				targetCaged.isCaged	= false;
				
				disableUntil = Time.time + disableDropDuration;
			}
		}
		
		// Any held or holding object resets the countdown; with a delay of 4, health is zeroed
		// after 4 idle seconds and on every frame after that.
		if ( pickupRB.pickedObject == null && pickableRB.pickingObject == null ) {
			cageDestroyTimeLeft -= Time.deltaTime;
		}
		
		else {
			cageDestroyTimeLeft = cageDestroyDelay;
		}

		if ( !( cageDestroyTimeLeft >= 0 ) ) {
			health.health = 0;
		}
	}

	public virtual void EvaluateCageObjects () {
		for ( var i = 0 ; i < pickableObjects.Length ; i ++ ) {
			if ( pickableObjects[i] == null ) {
				continue;
			}
			
			var caged =	pickableObjects[i].character.GetComponent<Caged>();
			
			if ( caged == null ) {
				continue;
			}
			
			// Skips objects that are not pickable, are already being picked, or are this
			// character.
			if (	!pickableObjects[i].pickable ||
					pickableObjects[i].beingPicked.current ||
					pickableObjects[i] == pickableRB ) {
				
				continue;
			}
			
			var detectDistance = Vector3.Distance( pickableObjects[ i ].transform.position, transform.TransformPoint( cageRelativeDetectPosition ) );

			// The forced grab ignores the upright and grounded checks and clears forceCage after
			// one grab.
			if ( forceCage && !( detectDistance >= forceCageDist ) ) {
				pickupRB.Pick( pickableObjects[i] );
				
				caged.isCaged			= true;
				
				forceCage				= false;

				targetCaged	= caged;
				
				break;
			}
			
			// A normal grab needs the cage upright, airborne and within cageDetectRange. The first
			// match ends the pass.
			if ( detectDistance >= cageDetectRange || !isVertical || isGrounded.isGrounded ) {
				continue;
			}
			
			pickupRB.Pick( pickableObjects[i] );
			
			caged.isCaged			= true;
			
			targetCaged	= caged;

			break;
		}
	}

	public virtual void OnDrawGizmosSelected () {
		if ( debug ) {
			Gizmos.color = Color.blue;
			// The blue circle shows the normal grab range and the red circle shows the forced
			// range, both drawn in the XY plane.
			DebugUtility.DrawCircle( transform.TransformPoint( cageRelativeDetectPosition ), cageDetectRange, Vector3.forward );
	
			Gizmos.color = Color.red;
			DebugUtility.DrawCircle( transform.TransformPoint( cageRelativeDetectPosition ), forceCageDist, Vector3.forward );
		}
	}

	public virtual void Main () {}
}
