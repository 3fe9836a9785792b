/*
 * Lets a character pick up, carry and drop a PickableRigidbody. Start fills in missing component
 * references (first below this object, then below its parent), finds a spine bone, sets up the
 * pick-up animation layer and caches every PickableRigidbody in the scene. FixedUpdate reads
 * button A and either starts a pick-up or drop animation or raises the pickUp flag. Update
 * consumes that flag and calls Pick or Drop, blends the animation weight and refreshes the cached
 * list on a timer. Pick and Drop mirror each other: Pick sets the object's target, colliders,
 * picker mass and optional copied colliders, and Drop restores them.
 */
using UnityEngine;

[System.Serializable]
public class PickUpRigidbody : MonoBehaviour
{
	public Animation animationComponent;
	public SideMovement sideMovementScript;
	public ControllerInput controller;
	public Rigidbody rb;
	public MeleeAttack attack;
	public PickableRigidbody pickableRB;
	public SideDetection sideDetection;
	public Crouch crouch;
	public Health health;
	
	public float defaultMass;
	public float pickingMass = 0;
	public float addMass = 1;
	
	public bool getCharacter = true;
	public Transform character;
	public bool isEnemy = false;
	
	public AnimationClip pickUpClip;
	public int layer = 7;
	public FloatSmoothDamp weight;
	public static float blendTime = .1f;
	
	public Transform spine;
	public Transform pickupBone;
	public Vector3 offsetAngle;
	
	[Space(30f)]
	public bool useDifferentMTransform;
	public Transform[] mixingTransform;
	
	[Space(30f)]
	public bool pickUp;
	public bool isPickingUp;
	public bool justPickedUp;
	public bool justDroped;
	
	public int side = 1;
	public static int left = -1;
	public static int right = 1;
	
	public PickableRigidbody[] pickableObjects;
	public PickableRigidbody nearestPickable;
	public PickableRigidbody pickedObject;
	public float pickableDistance = 1;
	public float anySidePickableDistance = 1; //distance for the opposing side of the arms, and not facing direction
	
	public Vector3 pickCenter;
	public bool debug;
	public static float debugSphereSize = .03f;
	
	public PickableRigidbody ignorePickable;
	public float unIgnorePickableTime;
	public float ignoreAfterDropTime;
	
	public float armsHeight = .5f;
	
	public bool nearestObjectSetExternally;
	public bool useFatherRotation;
	
	public bool setNearestPickable;
	
	public float disableUntil = 0;
	
	public bool dropAtParentVel = true;
	public Vector3 addDropOffsetPos;
	
	public bool grabTight;
	
	public PlayStillAnimation pickUpAnim;
	public PlayStillAnimation dropAnim;
	
	[Space(30f)]
	public Vector3 setShootForce;

	public Timer getTimer;
	
	//support for a limit list of pickables 'slots' (free ids that only this entity can pick)
	// and multiple entities can share the same id list
	public int[] onlyPickID;
	public int ID;
	
	[Space(30f)]
	public int dontCollideWCharacterLayer = 17;
	

	[Space(30f)]
	public Transform colliderHolder;
	
	[Space(30f)]
	public bool crouchDrop_DisableMovement;
	[Space(30f)]
	public bool copyColliders = true;
	

	public virtual void SetAnimComp (Animation newAnimComp)
	{
		animationComponent = newAnimComp;
		SetAnim();
	}
	
	public virtual void Start ()
	{
		// A zero interval is replaced with 3 before getTimer is first updated in Update.
		if(getTimer.every == 0)
			getTimer.every = 3;
		
		// Each missing reference is searched below this object first; the parent block below then
		// catches components on sibling branches of the parent.
		if(animationComponent == null)
			animationComponent = (Animation)GetComponentInChildren(typeof(Animation));
		if(controller == null)
			controller = (ControllerInput)GetComponentInChildren(typeof(ControllerInput));
		if(sideMovementScript == null)
			sideMovementScript = (SideMovement)GetComponentInChildren(typeof(SideMovement));
		if(rb == null)
			rb = (Rigidbody)GetComponentInChildren(typeof(Rigidbody));
		if(attack == null)
			attack = (MeleeAttack)GetComponentInChildren(typeof(MeleeAttack));
		if(pickableRB == null)
			pickableRB = (PickableRigidbody)GetComponentInChildren(typeof(PickableRigidbody));
		if(sideDetection == null)
			sideDetection = GetComponentInChildren<SideDetection>();
		if(crouch == null)
			crouch = GetComponentInChildren<Crouch>();
		if(health == null)
			health = GetComponentInChildren<Health>();
		
		if(transform.parent != null)
		{
			if(animationComponent == null)
				animationComponent = (Animation)transform.parent.GetComponentInChildren(typeof(Animation));
			if(controller == null)
				controller = (ControllerInput)transform.parent.GetComponentInChildren(typeof(ControllerInput));
			if(sideMovementScript == null)
				sideMovementScript = (SideMovement)transform.parent.GetComponentInChildren(typeof(SideMovement));
			if(rb == null)
				rb = (Rigidbody)transform.parent.GetComponentInChildren(typeof(Rigidbody));
			if(attack == null)
				attack = (MeleeAttack)transform.parent.GetComponentInChildren(typeof(MeleeAttack));
			if(pickableRB == null)
				pickableRB = transform.parent.GetComponentInChildren<PickableRigidbody>();
			if(sideDetection == null)
				sideDetection = transform.parent.GetComponentInChildren<SideDetection>();
			if(crouch == null)
				crouch = transform.parent.GetComponentInChildren<Crouch>();
			if(health == null)
				health = transform.parent.GetComponentInChildren<Health>();
		}
		// character supplies the position and localScale.x used for facing and distance checks,
		// and owns the collider holder; it defaults to the parent.
		if(character == null)
		{
			if(transform.parent != null)
				character = transform.parent;
			else
				character = transform;
		}
		
		
		if(spine == null)
		{
			// Takes the first transform whose lowercase name contains "spine"; searches from the
			// parent, or from this transform when it is at root level.
			Transform[] trs = (transform.parent != null ? transform.parent : transform).GetComponentsInChildren<Transform>();
			for(int i = 0; i < trs.Length; i++)
			{
				if(trs[i].name.ToLower().Contains("spine"))
				{
					spine = trs[i];
					break;
				}
			}
		}
		
		// SetAnim runs after the spine search because it uses spine as the mixing transform.
		SetAnim();
		GetPickableObjs();
		
		weight.time = blendTime;
		
		// defaultMass is captured once here; Pick adds to it and Drop writes it back, so other
		// changes to rb.mass made while carrying are overwritten on Drop.
		if(rb != null)
			defaultMass = rb.mass;
	}
	
	public virtual void SetAnim ()
	{
		if(animationComponent != null && pickUpClip != null)
		{
			// The clip stays enabled all the time; how visible it is depends only on the weight
			// set in Update.
			animationComponent[pickUpClip.name].enabled = true;
			animationComponent[pickUpClip.name].layer = layer;
			
			if(!useDifferentMTransform)
			{
				if(spine != null)
					animationComponent[pickUpClip.name].AddMixingTransform(spine);
			}
			else
			{
				// mixingTransform must be assigned when useDifferentMTransform is set, or this
				// loop throws.
				for(int i = 0; i < mixingTransform.Length; i++)
					animationComponent[pickUpClip.name].AddMixingTransform(mixingTransform[i]);
			}
		}
	}
	
	public virtual void GetPickableObjs ()
	{
		// FindObjectsOfType scans the whole scene, which is why Update only repeats it when
		// getTimer fires.
		pickableObjects = FindObjectsOfType<PickableRigidbody>();
	}
	
	public virtual void FixedUpdate ()
	{
		// The input acts once per press (down) and is ignored until Time.time passes disableUntil.
		if(controller != null && controller.inputButtonA.down && Time.time > disableUntil)
		{
			// FindNearestEnemyInFront refreshes importantEnemy; when it is set, the press goes to
			// the attack and nothing is picked or dropped.
			if(attack != null)
				attack.FindNearestEnemyInFront();
			if(attack == null || !attack.importantEnemy)
				if(!isPickingUp)
					if(pickUpAnim != null)
					{
						// The object is chosen now and flagged so Update keeps this choice instead
						// of selecting again; the animation only starts when something is in
						// range, and pickUp is not set here.
						SetNearestObject();
						nearestObjectSetExternally = true;
						
						if(nearestPickable != null)
							pickUpAnim.animationPlay.current = true;
					}
					else
						pickUp = true;
				else
				{
					// The drop animation is used only when standing; when crouching or without
					// dropAnim, the drop happens directly through pickUp.
					if(dropAnim != null)
						if(crouch == null || !crouch.crouching.current)
						{
							dropAnim.animationPlay.current = true;
							return;
						}
					pickUp = true;
				}
		}
	}
	
	public virtual void Update ()
	{
		// If the held object is destroyed, Drop resets the carrying state.
		if(isPickingUp && pickedObject == null)
			Drop();
		
		// These one-frame flags are cleared before Pick or Drop can set them, so they stay true
		// until the next Update.
		justPickedUp = false;
		justDroped = false;
		
		getTimer.Update();
		if(getTimer.current)
			GetPickableObjs();
		
		if(pickUp)
		{
			if(!isPickingUp)
			{
				// When nearestObjectSetExternally is set, the selection from FixedUpdate or
				// PickUpCheck is used as is.
				if(!nearestObjectSetExternally)
					SetNearestObject();
				if(nearestPickable != null)
					Pick(nearestPickable);
			}
			else
				Drop();
			
			pickUp = false;
		}
		
		// Facing comes from the sign of the scale; for example, localScale.x = -2 gives side -1
		// (left).
		if(sideMovementScript != null)
			side = (int)Mathf.Sign(character.localScale.x);
		
		if(animationComponent != null && pickUpClip != null)
		{
			weight.time = blendTime;
			// weight.current moves toward weight.target, which is 1 after Pick and 0 after Drop,
			// over blendTime.
			weight.SmoothDamp();
			
			animationComponent[pickUpClip.name].enabled = true;
			animationComponent[pickUpClip.name].weight = weight.current;
			animationComponent[pickUpClip.name].time = Time.time;
		}
		
		if(isPickingUp && pickedObject != null)
			pickedObject.beingPicked.current = true;
		
		// A dropped object cannot be selected again until ignoreAfterDropTime seconds after its
		// Drop.
		if(ignorePickable != null && Time.time > unIgnorePickableTime)
			ignorePickable = null;
		
		if(setNearestPickable)
		{
			SetNearestObject();
			setNearestPickable = false;
		}
	}
	
	public virtual bool PickUpCheck ()
	{
		SetNearestObject();
		nearestObjectSetExternally = true;
		
		// The bool result comes from Unity's implicit object-to-bool conversion, so it is true
		// exactly when a candidate was found.
		if(nearestPickable != null)
			return nearestPickable;
		
		return false;
	}
	
	public virtual PickableRigidbody SetNearestObject ()
	{
		// Filters each cached candidate in turn and keeps the closest one in range; returns null
		// when none qualify.
		nearestPickable = null;
		
		for(int i = 0; i < pickableObjects.Length; i++)
		{
			if(pickableObjects[i] == null)
				continue;
			
			if(!pickableObjects[i].pickable)
				continue;
			
			if(pickableObjects[i] == ignorePickable)
				continue;
			if(pickableObjects[i] != null && pickableObjects[i].transform == null)
				continue;
			
			bool itIs = false;
			
			//only pickable by ID not within the OnlyPickID list, skip
			if(onlyPickID != null && onlyPickID.Length > 0)
			{
				itIs = true;
				for(int c = 0; c < onlyPickID.Length; c++)
					if(pickableObjects[i].ID == onlyPickID[c])
					{
						itIs = false;
						break;
					}
			}
			if(itIs) continue;
			
			//object has ID restrictions, skip
			if(pickableObjects[i].onlyPickableBy != null && pickableObjects[i].onlyPickableBy.Length > 0)
			{
				itIs = true;
				for(int c = 0; c < pickableObjects[i].onlyPickableBy.Length; c++)
					if(ID == pickableObjects[i].onlyPickableBy[c])
					{
						itIs = false;
						break;
					}
			}
			if(itIs) continue;
			
			// This excludes the character's own PickableRigidbody, and it requires
			// transform.parent to be non-null.
			PickableRigidbody characterPickable = transform.parent.GetComponentInChildren<PickableRigidbody>();
			if(characterPickable == pickableObjects[i])
				continue;
			
			Transform candidateT = pickableObjects[i].transform;
			
			// Example: the character is at x=4 and the candidate is at x=3; sign(4-3)=1 equals
			// side 1, so the candidate counts as on the facing side. Without sideMovementScript,
			// every candidate counts.
			bool itSide = Mathf.Sign(character.position.x - candidateT.position.x) == side;
			if(sideMovementScript == null)
				itSide = true;
			// Distance is measured from a point armsHeight up in this transform's local space, so
			// the transform's scale affects it.
			float disC = Vector3.Distance(transform.TransformPoint(0, armsHeight, 0), candidateT.position);
			
			// && binds before ||, so a candidate qualifies if it is within pickableDistance on the
			// facing side, or within anySidePickableDistance on either side.
			if(disC < pickableDistance && itSide || (disC < anySidePickableDistance))
			{
				if(nearestPickable == null)
					nearestPickable = (PickableRigidbody)candidateT.GetComponent(typeof(PickableRigidbody));
				else
				{
					// The current best is measured from character.position, while the candidate is
					// measured from the arm point.
					float disT = Vector3.Distance(character.position, nearestPickable.transform.position);
					if(disC < disT)
						nearestPickable = (PickableRigidbody)candidateT.GetComponent(typeof(PickableRigidbody));
				}
			}
		}
		
		return nearestPickable;
	}

	
	public virtual void Pick (PickableRigidbody pickObj)
	{
		pickedObject = pickObj;
		
		isPickingUp = true;
		
		// beingPicked is set here and again every Update while carrying.
		pickedObject.beingPicked.current = true;
		pickedObject.beingPicked.toggledTrueTime = Time.time;
		
		pickedObject.pickingObject = this;
		
		// The coroutine runs on this component, so disabling or destroying the picker stops it.
		pickedObject.SetColliders(false);
		StartCoroutine(pickedObject.SetDisableComponents(false));
		
		pickedObject.pickable = false;
		
		if(pickedObject.forceFriction != null && pickedObject.forceFriction.loopingDragSound != null)
			pickedObject.forceFriction.loopingDragSound.volume = 0;
		
		// Attachment priority: pickupBone, then spine, then this transform.
		if(pickupBone == null)
			if(spine != null)
				pickedObject.target = spine;
			else
				pickedObject.target = transform;
		else
			pickedObject.target = pickupBone;
		
		weight.target = 1;
		
		if(isEnemy)
			if(pickedObject.losingCat != null)
				pickedObject.losingCat.enableDestroy.current = true;
		
		justPickedUp = true;
		
		pickedObject.useFatherRotation = useFatherRotation;
		
		// Example: defaultMass 2 and addMass 1 give a mass of 3; the object's own addMass is used
		// instead when setAddMass is set.
		if(rb != null)
			if(pickedObject.setAddMass)
				rb.mass = defaultMass + pickedObject.addMass;
			else
				rb.mass = defaultMass + addMass;
		
		if(attack != null)
			if(pickedObject.noPickingRBAttack)
			{
				// A half-second attack lockout stops a press that picks up from also starting a
				// swing.
				attack.disableUntil = Time.time + .5f;
				attack.attacking.current = false;
			}
		
		if(copyColliders)
			IncorporateCollider();
	}

	/// <summary>
	/// Drop may run with pickedObject null; then only the picker's own state, mass and collider
	/// holder are reset.
	/// </summary>
	public virtual void Drop ()
	{
		isPickingUp = false;
		
		if(pickedObject != null)
		{
			// The object just dropped is skipped by SetNearestObject until unIgnorePickableTime.
			ignorePickable = pickedObject;
			unIgnorePickableTime = Time.time + ignoreAfterDropTime;
			
			pickedObject.beingPicked.current = false;
			pickedObject.beingPicked.toggledFalseTime = Time.time;
			pickedObject.pickingObject = null;
			
			
			pickedObject.SetColliders(true);
			StartCoroutine(pickedObject.SetDisableComponents(false));
			
			pickedObject.target = null;
			
			if(pickedObject.frictionDrag != null)
				pickedObject.frictionDrag.stopTime = 0;
			
			// The object inherits the picker's velocity when dropAtParentVel is set and the picker
			// has a Rigidbody; otherwise it starts at rest.
			if(pickedObject.rb != null)
				if(rb != null && dropAtParentVel)
					pickedObject.rb.velocity = rb.velocity;
				else
					pickedObject.rb.velocity = Vector3.zero;
			
			if(isEnemy)
				if(pickedObject.losingCat != null)
					pickedObject.losingCat.enableDestroy.current = false;
			
			if(pickedObject.rb != null)
			{
				CollisionDamage collDamage = pickedObject.rb.gameObject.GetComponent<CollisionDamage>();
				if(collDamage != null)
				{
					// This stops the dropped object from damaging the picker on the first contact.
					collDamage.ignoreRB = new Rigidbody[]{rb};
				}
			}
			
			// When crouching, or with no Crouch component, the drop is light; otherwise the object
			// is thrown with setShootForce, upward when stick y is above 0.5.
			if(crouch == null || crouch.crouching.current)
			{
				pickedObject.nextDropLightly = true;
			}
			else	
			{
				pickedObject.usePickerShootForce = setShootForce;
				
				if(controller != null && controller.inputAxis.current.y > .5f)
				{
					pickedObject.shootUpwards = true;
				}
				else
				{
					pickedObject.shootUpwards = false;
				}
			}
			
			// Restores the held character's own layer.
			pickedObject.character.gameObject.layer = pickedObject.defaultLayer;
			
			if(crouchDrop_DisableMovement)
			{
				MovementAI mAI = pickedObject.character.GetComponentInChildren<MovementAI>();
				if(mAI != null)
					if(crouch != null && crouch.crouching.current)
						mAI.enableMovement = false;
					else
						mAI.enableMovement = true;
			}
		}
		
		if(pickedObject != null && pickedObject.transform.parent != null && pickedObject.transform.parent != null)
			pickedObject.transform.parent.position += addDropOffsetPos;
		
		justDroped = true;
		
		nearestPickable = null;
		weight.target = 0;
		pickedObject = null;
		
		if(rb != null)
			rb.mass = defaultMass;
		
		// The holder is destroyed here, and the next Pick creates a new one.
		if(copyColliders)
			ClearColliderHolder();
	}
	
	public virtual void OnDrawGizmos ()
	{
	}

	public virtual void ClearColliderHolder ()
	{
		if(colliderHolder != null)
			Destroy(colliderHolder.gameObject);
	}
	
	public virtual void MakeColliderHolder ()
	{
		if(character == null)
		{
			if(transform.parent != null)
				character = transform.parent;
			else
				character = transform;
		}
		
		// The holder starts at the character origin with unit scale; IncorporateCollider then
		// moves it to match the held object.
		colliderHolder = new GameObject(character.name + " Collider Holder").transform;
		colliderHolder.parent = character;
		colliderHolder.localPosition = Vector3.zero;
		colliderHolder.localRotation = Quaternion.identity;
		colliderHolder.localScale = Vector3.one;
	}
	
	public virtual void IncorporateCollider ()
	{
		if(colliderHolder == null)
			MakeColliderHolder();
		
		// Copying the held object's world pose and scale makes the copied shape parameters line up
		// with the original colliders.
		colliderHolder.position = pickedObject.character.position;
		colliderHolder.rotation = pickedObject.character.rotation;
		colliderHolder.localScale = pickedObject.character.localScale;
		
		// Only colliders on the object's character transform itself are copied, and only box,
		// sphere and capsule types; other colliders are ignored.
		for(int i = 0; i < pickedObject.colliders.Length; i++)
			if(pickedObject.colliders[i].transform == pickedObject.character)
			{
				System.Type colliderType = pickedObject.colliders[i].GetType();
				
				if(colliderType == typeof(BoxCollider))
				{
					BoxCollider bCollider = colliderHolder.gameObject.AddComponent<BoxCollider>();
					BoxCollider tmp = pickedObject.colliders[i].gameObject.GetComponent<BoxCollider>();
					bCollider.center = tmp.center;
					bCollider.size = tmp.size;
				}
				else if(colliderType == typeof(SphereCollider))
				{
					SphereCollider tmp = colliderHolder.gameObject.AddComponent<SphereCollider>();
					SphereCollider sCollider = pickedObject.colliders[i].gameObject.GetComponent<SphereCollider>();
					tmp.center = sCollider.center;
					tmp.radius = sCollider.radius;
				}
				else if(colliderType == typeof(CapsuleCollider))
				{
					CapsuleCollider tmp = colliderHolder.gameObject.AddComponent<CapsuleCollider>();
					CapsuleCollider tmpCollider = pickedObject.colliders[i].gameObject.GetComponent<CapsuleCollider>();
					
					tmp.center = tmpCollider.center;
					tmp.direction = tmpCollider.direction;
					tmp.height = tmpCollider.height;
					tmp.radius = tmpCollider.radius;
				}
			}
		
		// Called after the copies are added, so the new holder colliders are included.
		if(sideDetection != null)
			sideDetection.IgnoreOwn();
	}
}
