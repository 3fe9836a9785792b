/*
 * Lets an object be carried by a PickUpRigidbody and dropped again. Start gathers the physics and
 * animation helpers, first below this object and then below its parent, and builds the list of
 * scripts to switch off while carried. Update reacts to the edges of the beingPicked toggle: on
 * pick it turns off colliders, gravity, motion and scripts; on drop it restores them, throws the
 * body and may hand it to another picker nearby. While carried, Update moves the body toward the
 * picker's hold point and LateUpdate matches the picker's side and rotation and fades in
 * pickedClip. The pickingObject link and the beingPicked toggle carry the state between these
 * steps.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class PickableRigidbody : MonoBehaviour
{
	/// <summary>
	/// Takes the parent as the character root when there is one, else this object, the same rule
	/// Start uses when character is empty.
	/// </summary>
	public virtual void GetCharacterNow ()
	{
		if (transform.parent!=null)
			character = transform.parent;
		else
			character = transform;
	}
		
	/// <summary>
	/// Root that is moved, mirrored and rotated while carried.
	/// </summary>
	public Transform character;
	
	public SideMovement sideMovementScript;
	
	public Animation animationComponent;
	
	public Rigidbody rb;
	
	public UVFrameGroups frameGroups;
	
	public MaxRigidbodyDeltaPos maxRBDeltaPos;
	
	public StopFrictionDrag frictionDrag;
	
	public ForceFriction forceFriction;
	
	public p isGrounded;
	
	public Transform target ;
	
	public Vector3 offset;
	
	public ToggleBoolean beingPicked;
	
	[NonSerialized]
	public static int left  = -1;
	
	[NonSerialized]
	public static int right  = 1;

	/// <summary>
	/// Inspector defaults; Start copies transitionTime into transition.time and LateUpdate uses
	/// noPickAfterDropDelay as the wait after a drop.
	/// </summary>
	public PickableRigidbody ()
	{
		transitionTime = 1f;
		shootUpShiftForce = 4f;
		pickingObjectSide = 1;
		useFatherRotation = true;
		lerpRotationSpeed = 3f;
		pickable = true;
		colliderFreeDistance = 0.8f;
		setFathersSide = true;
		noPickAfterDropDelay = 0.1f;
		transferDist = 1.5f;
		transfterDelay = 0.1f;
		addMass = 1f;
	}
	
	/// <summary>
	/// Given to weight.time in Start, so the picked clip's weight is smoothed with this time.
	/// </summary>
	[NonSerialized]
	public static  float blendTime  = 0.1f;
	
	public PickUpRigidbody pickingObject;
	
	public FloatSmoothDamp transition;
	
	/// <summary>
	/// Scripts turned off while carried. When there is a parent, Start rebuilds this list from the
	/// scripts under the parent minus an exclusion list; otherwise it keeps the inspector value.
	/// </summary>
	public MonoBehaviour[] disableOnPick ;
	
	/// <summary>
	/// Colliders turned off while carried; SetColliders fetches them again if any entry has been
	/// destroyed.
	/// </summary>
	public Collider[] colliders ;
	
	public float transitionTime ;
	
	public Vector3 unPickShootForce ;

	public Vector3 usePickerShootForce ;
	
	public float shootUpShiftForce ;
	
	public bool shootUpwards  ;
	
	/// <summary>
	/// Picker's side, +1 or -1, copied from pickingObject.side each Update; it mirrors the drop
	/// force's x, the offset's x and the character's x scale.
	/// </summary>
	public int pickingObjectSide ;
	
	public AnimationClip pickedClip ;
	
	public int layer ;
	
	public FloatSmoothDamp weight ;

	public bool useFatherRotation ;

	public bool forceFatherRotation ;

	public bool lerpRotation ;

	public  float lerpRotationSpeed ;

	public  float nonCharacterPickedAngle ;

	public Vector3 offsetAngle ;

	public bool offsetAngleZ_Side ; 

	/// <summary>
	/// Breaks the link from both ends and clears the toggle; pickingObject must be set when this is
	/// called.
	/// </summary>
	public virtual void Slip ()
	{
		beingPicked.current = false;
		pickingObject.pickedObject = null;
		pickingObject = null;
	}
	
	public bool pickable ;
	
	public LosingCat losingCat ;
	
	public virtual void Start ()
	{
		if (transform.parent!=null)
			colliders =  transform.parent.GetComponentsInChildren<Collider>();		
		else
			colliders =  GetComponentsInChildren<Collider>();
		
		// Each reference left empty in the inspector is searched for below this object first, then
		// below the parent.
		if (!sideMovementScript)
			sideMovementScript = (SideMovement) GetComponentInChildren(typeof(SideMovement));
		
		if (!animationComponent)
			animationComponent = (Animation) GetComponentInChildren(typeof(Animation));
		
		if (!rb)
			rb = (Rigidbody) GetComponentInChildren(typeof(Rigidbody));
		
		if (!frameGroups)
			frameGroups = (UVFrameGroups) GetComponentInChildren(typeof(UVFrameGroups));

		if (!maxRBDeltaPos)
			maxRBDeltaPos = (MaxRigidbodyDeltaPos) GetComponentInChildren(typeof(MaxRigidbodyDeltaPos));

		if (!frictionDrag)
			frictionDrag = (StopFrictionDrag) GetComponentInChildren(typeof(StopFrictionDrag));

		if (!forceFriction)
			forceFriction = (ForceFriction) GetComponentInChildren(typeof(ForceFriction));

		if (!isGrounded)
			isGrounded = GetComponentInChildren(typeof(p)) as p;
		
		if (transform.parent!=null)
		{
			if (!sideMovementScript)
				sideMovementScript = (SideMovement) transform.parent.GetComponentInChildren(typeof(SideMovement));
			
			if (!animationComponent)
				animationComponent = (Animation) transform.parent.GetComponentInChildren(typeof(Animation));
			
			if (!rb)
				rb = (Rigidbody) transform.parent.GetComponentInChildren(typeof(Rigidbody));
			
			if (!frameGroups)
				frameGroups = (UVFrameGroups) transform.parent.GetComponentInChildren(typeof(UVFrameGroups));
			
			if (!maxRBDeltaPos)
				maxRBDeltaPos = (MaxRigidbodyDeltaPos) transform.parent.GetComponentInChildren(typeof(MaxRigidbodyDeltaPos));
			
			if (!frictionDrag)
				frictionDrag = (StopFrictionDrag) transform.parent.GetComponentInChildren(typeof(StopFrictionDrag));
			
			if (!forceFriction)
				forceFriction = (ForceFriction) transform.parent.GetComponentInChildren(typeof(ForceFriction));
			
			if (!isGrounded)
				isGrounded = transform.parent.GetComponentInChildren(typeof(p)) as p;
		}
		
		// The inner if/else belongs to this check, so character is only filled when empty.
		if (!character)
		if (transform.parent!=null)
			character = transform.parent;
		else
			character = transform;

		// Layer the character had before any pick.
		defaultLayer = character.gameObject.layer;
		
		weight.time = blendTime ;
		
		UnityScript.Lang.Array scripts = new UnityScript.Lang.Array();
		if (transform.parent!=null)
		{
			// Gathers every script under the parent; the loop below keeps only those that should
			// pause while carried.
			scripts = transform.parent.GetComponentsInChildren<MonoBehaviour>();
			
			// Walks backwards so RemoveAt(i) does not shift entries still to be visited. Several
			// checks can match the same entry, so the checks are chained and each entry is
			// removed at most once.
			for (int i = (int) (scripts.length - 1); i >= 0; i--) {
				MonoBehaviour m = (MonoBehaviour)scripts[i];
				if (m.transform == transform)
					scripts.RemoveAt (i);

				else if (m is SquashPhysics)
					scripts.RemoveAt (i);

				else if (m is Squash)
					scripts.RemoveAt (i);

				else if (m is CatTied)
					scripts.RemoveAt (i);

				else if (m is Shadow)
					scripts.RemoveAt (i);

				else if (m is MaxRigidbodyDeltaPos)
					scripts.RemoveAt (i);

				else if (m is ChangeProportions)
					scripts.RemoveAt (i);

				else if (m is ColorControl)
					scripts.RemoveAt (i);

				else if (m is UnderWater)
					scripts.RemoveAt (i);

				else if (m is TimedDestroy)
					scripts.RemoveAt (i);

				else if (m is Fuse)
					scripts.RemoveAt (i);

				else if (m is SetFrameBounds)
					scripts.RemoveAt (i);

				else if (m is Potion)
					scripts.RemoveAt (i);

				else if (m is VertexColorGroups)
					scripts.RemoveAt (i);

				else if (m is UVFrameGroups)
					scripts.RemoveAt (i);

				else if (m is CustomBone)
					scripts.RemoveAt (i);

				else if (m is FaceAnim)
					scripts.RemoveAt (i);

				else if (m is SweatDropsParticles)
					scripts.RemoveAt (i);

				else if (m is Caged)
					scripts.RemoveAt (i);

				else if (m is CharacterActiveByBounds)
					scripts.RemoveAt (i);

				else if (m is PickRemoveScript)
					scripts.RemoveAt (i);

				else if (m is PickUpRigidbody)
					scripts.RemoveAt (i);

				else if (m is p)
					scripts.RemoveAt (i);

				else if (m is Health)
					scripts.RemoveAt (i);

				else if (m is PlayLoopAnimation)
					scripts.RemoveAt (i);

				else if (m is MovementAI)
					scripts.RemoveAt (i);

				else if (m is WaitForProspero)
					scripts.RemoveAt (i);

				else if (m is CharacterParty)
					scripts.RemoveAt (i);

				else if (m.gameObject.tag == "Help Baloon")
					scripts.RemoveAt (i);
			}
			// Converts the filtered list to a typed array.
			disableOnPick = scripts.ToBuiltin(typeof(MonoBehaviour)) as MonoBehaviour[];
		}
		
		// Makes each PickUpRigidbody in the scene run GetPickableObjs once this object is set up.
		RegisterPickableRB ();
		
		transition.time = transitionTime;
		// With both toggle times at zero, the drop wait in LateUpdate counts from time zero, so
		// the object is pickable once that delay has passed.
		beingPicked.toggledTrueTime = 0;
		beingPicked.toggledFalseTime = 0;
	}

	public float colliderFreeDistance ;

	public int defaultLayer ;

	public bool forceVerticalDrop ;

	public bool setFathersSide ;

	public  float noPickAfterDropDelay ;

	public virtual void RegisterPickableRB ()
	{
		PickUpRigidbody[] objects =  UnityEngine.Object.FindObjectsOfType<PickUpRigidbody>();
		for (int i = 0; i < objects.Length; i++)
			objects[i].GetPickableObjs ();
	}
	
	public int ID  ;
	
	public int[] onlyPickableBy ;
	
	public PickUpRigidbody dropIfBeingPicked  ;
	
	/// <summary>
	/// Order matters: the side and the picker link are checked before beingPicked.Update, whose
	/// toggledTrue and toggledFalse drive the pick and drop branches below.
	/// </summary>
	public virtual void Update ()
	{
		if (disableCompTest)
			StartCoroutine (SetDisableComponents(false));

		if (slipNow)
		{
			slipNow = false;
			Slip();
		}

		// If the picker no longer points back to this object, the link is dropped.
		if (pickingObject!=null)
		{
			pickingObjectSide = pickingObject.side;
			if (pickingObject.pickedObject == null)
				Slip ();
		}
		
		beingPicked.Update ();
		
		if (!pickingObject)
			beingPicked.current = false;
		
		if (pickedClip)
		{
			// The clip is only enabled above 0.1 weight, so a faded-out clip stops updating.
			animationComponent[pickedClip.name].enabled = weight.current>0.1f;
			animationComponent[pickedClip.name].weight = weight.current;
			animationComponent[pickedClip.name].layer = layer;
		}
		
		// Pick edge: physics and scripts are frozen so that position is set directly from here on.
		if (beingPicked.toggledTrue)
		{
			SetColliders(false);
			
			rb.useGravity = false;
			rb.velocity = Vector3.zero;
			rb.angularVelocity = Vector3.zero;
			
			StartCoroutine (SetDisableComponents(false));
			
			pickable = false;

			if (dropIfBeingPicked!=null)
				dropIfBeingPicked.Drop();

			// Restarts the move toward the hold point from the object's current place.
			transition.current = 0;
		}
		
		// Drop edge: restores scripts, colliders and gravity, then applies a throw.
		if (beingPicked.toggledFalse)
		{
			StartCoroutine (SetDisableComponents(true));
			
			SetColliders(true);
			
			rb.useGravity = true;
			
			// nextDropLightly skips the throw for one drop only.
			if (nextDropLightly)
				nextDropLightly = false;
			else
			{
				Vector3 registerUnPickShootForce;

				// A nonzero usePickerShootForce overrides unPickShootForce for one drop, then
				// clears itself.
				if (usePickerShootForce.magnitude>0)
				{
					registerUnPickShootForce = usePickerShootForce;
					usePickerShootForce = Vector3.zero;
				}
				else
					registerUnPickShootForce = unPickShootForce;
				
				// Mirrors x against the side and drops z; e.g. (200, 300, 50) with side 1 gives
				// (-200, 300, 0), with side -1 it gives (200, 300, 0).
				registerUnPickShootForce = new Vector3(registerUnPickShootForce.x*-pickingObjectSide,registerUnPickShootForce.y,0);

				if (forceVerticalDrop)
				{
					registerUnPickShootForce.x = 0;
					forceVerticalDrop = false;
				}

				if (shootUpwards)
				{
					// Clamped to at least 1, which also avoids dividing by zero. With 4, (-200,
					// 300) becomes (-50, 1200): less sideways, more upward.
					shootUpShiftForce = Mathf.Max(shootUpShiftForce,1);
					registerUnPickShootForce.x = registerUnPickShootForce.x*(1/shootUpShiftForce);
					registerUnPickShootForce.y = registerUnPickShootForce.y*shootUpShiftForce;
				}

				rb.AddForce(registerUnPickShootForce);
			}
			
			if (losingCat!=null)
				losingCat.enableDestroy.current = false;

			// Hand-off: the first picker whose ID equals transferPickID and that is closer than
			// transferDist picks the object straight away.
			PickUpRigidbody[] objects =  UnityEngine.Object.FindObjectsOfType<PickUpRigidbody>();
			for (int i = 0; i < objects.Length; i++)
			if (transferPick && objects[i].ID == transferPickID)
			{
				var distance = Vector3.Distance(transform.position,objects[i].transform.position);
				if (distance<transferDist)
				{
					objects[i].nearestPickable = this;
					objects[i].disableUntil = 0;
					transition.current = 0;
					objects[i].Pick(this);
					break;
				}
			}
			
			
		}
		
		transition.SmoothDamp ();
		
		// While carried, the transition eases toward 1 and the position follows it.
		if (beingPicked.current)
		{
			transition.target = 1;
			GoToTargetPos ();
		}
		
	}

	/// <summary>
	/// The local target hides the field of the same name, which is read as this.target.
	/// </summary>
	public virtual void GoToTargetPos ()
	{
		Vector3 target;
		
		target = new Vector3();
		
		if (pickingObject!=null)
		{
			// Hold point is the picker's pickCenter in this.target's space plus offset, with x
			// mirrored by side; without this.target it is the picker's character position.
			if (this.target)
				target = this.target.TransformPoint(pickingObject.pickCenter) + new Vector3(offset.x * pickingObjectSide, offset.y, offset.z);
			else
				target = pickingObject.character.position;
			
			// Past 0.9 the body snaps to the hold point, and maxRBDeltaPos gets the same previous
			// position.
			if (transition.current>0.9f)
			{
				rb.position = target;
				character.position = target;
				if (maxRBDeltaPos!=null)
					maxRBDeltaPos.previousPosition = target;
			}
			else
			{
				rb.position = Vector3.Lerp(rb.position,target, transition.current);
				// This lerps from the already moved rb.position, so at 0.5 the rigidbody goes
				// halfway and the character goes three quarters of the way.
				character.position = Vector3.Lerp(rb.position,target, transition.current);
			}
			
			
			// The picker's own pickableRB, if it has one, is positioned too.
			if (pickingObject.pickableRB!=null)
				pickingObject.pickableRB.GoToTargetPos();
		}
	}

	/// <summary>
	/// Waits until the end of the frame, then sets every live entry of disableOnPick.
	/// sideMovementScript is left enabled in both directions.
	/// </summary>
	public virtual IEnumerator SetDisableComponents (bool  enabled)
	{
		yield return new WaitForEndOfFrame ();

		for (int i = 0; i < disableOnPick.Length; i++)
		{
			if (disableOnPick[i] != null)
				disableOnPick[i].enabled = enabled;
		}
		
		
		
		if (sideMovementScript!=null)
			sideMovementScript.enabled = true;
	}

	/// <summary>
	/// If any collider has been destroyed, the array is fetched again and the call starts over from
	/// the first entry; break stops the outer loop.
	/// </summary>
	public virtual void SetColliders (bool enabled)
	{
		for (int i = 0; i < colliders.Length; i++)
		{
			if (colliders[i] == null)
			{
				if (transform.parent!=null)
					colliders = transform.parent.GetComponentsInChildren<Collider>();
				else
					colliders = GetComponentsInChildren<Collider>();
				SetColliders(enabled);
				break;
			}
			colliders[i].enabled = enabled;
		}
	}

	/// <summary>
	/// While carried, the clip weight rises and the character follows the picker's side and
	/// rotation; otherwise both blends fall back.
	/// </summary>
	public virtual void LateUpdate ()
	{
		if (beingPicked.current)
		{
			weight.target = 1;
			
			
			if (sideMovementScript!=null)
				sideMovementScript.currentSide = pickingObjectSide;
			
			if (setFathersSide)
			{
				var newScale = character.localScale;
				// Keeps the size and sets the sign from the side; e.g. x scale -2 with side 1
				// becomes 2.
				newScale.x = Mathf.Abs(character.localScale.x)*pickingObjectSide;
				character.localScale = newScale;
			}	
			
			// Angular velocity is cleared so physics spin does not add to the rotation set below.
			if (useFatherRotation || forceFatherRotation)
			{
				if(beingPicked!=null)
					rb.angularVelocity = Vector3.zero;
				
				if (pickingObject!=null)
				{
					Vector3 offsetAngle = this.offsetAngle;
					if (offsetAngleZ_Side)
						offsetAngle.z = offsetAngle.z*pickingObjectSide;
					
					Transform referenceTransform = null;
					// Follows the picker's spine when it has one, else its character; both offset
					// angles are applied after it.
					if (pickingObject.spine != null)
						referenceTransform = pickingObject.spine;
					else
						referenceTransform = pickingObject.character;
					
					if (lerpRotation)
						character.rotation = Quaternion.Lerp(character.rotation,referenceTransform.rotation * Quaternion.Euler(offsetAngle)  * Quaternion.Euler(pickingObject.offsetAngle), Time.deltaTime * lerpRotationSpeed);
					else
					{
						character.rotation = referenceTransform.rotation;
						character.Rotate(offsetAngle);
						character.Rotate(pickingObject.offsetAngle);
					}
				}
				else if (target != null)
				{
					character.rotation = Quaternion.identity;
				}
			}
		}
		else
		{
			weight.target = 0;
			transition.target = 0;
			
			// After a drop at 10.0 s with a 0.1 s delay, pickable becomes true only once Time.time
			// passes 10.1.
			if (Time.time <= (beingPicked.toggledFalseTime+noPickAfterDropDelay))
			{ }
			else
			pickable = true;
		}
		
		weight.SmoothDamp ();
	}

	[Space(30f)]
	public bool transferPick ;

	public int transferPickID ;

	public float transferDist ;

	public float transfterDelay ;

	[Space(30f)]
	public bool nextDropLightly ;

	public bool noPickingRBAttack ;

	[Space(30f)]
	public bool slipNow;
	
	[Space(30f)]
	public bool disableCompTest ;

	[Space(30f)]
	public bool setAddMass ;

	public float addMass ;

	public virtual void Main ()
	{}
}
