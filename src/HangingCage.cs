/*
 * Runs a cage hung on a ConfigurableJoint that can hold a picked-up character. Start caches child
 * components and the joint's original connected anchor. Each Update marks the held character as
 * caged or uncaged, raises or restores the anchor as dontFall toggles, and detects a landing from
 * time spent grounded. It also scrubs the door open and close clips by hand, checks tilt against
 * angleHandle, and, once a drop is triggered, zeroes the joint drives so the cage hangs loose.
 * CatOut opens the door and schedules the held character's release.
 */
using System;
using Boo.Lang.Runtime;

[System.Serializable]
public class HangingCage : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform door;

    public UnityEngine.Animation doorAnimationComponent;

    public UnityEngine.AnimationClip doorOpenAnimationClip;

    public UnityEngine.AnimationClip doorCloseAnimationClip;

    public FloatLerp doorOpenAnimWeightControl;

    public FloatLerp doorCloseAnimWeightControl;

    public p isGrounded;

    public bool wasGrounded;

    public bool landed;

    public FloatMoveTowards doorOpenCloseTime;

    public float angle;

    public UnityEngine.Transform angleHandle;

    public float tiltAngle = 30f;

    public ToggleBoolean tilted;

    public bool drop;

    public float landTime;

    public float landTimeDrop = 0.7f;

    public Health health;

    public float healthDropPointPct = 0.5f;

    public UnityEngine.ConfigurableJoint configurableJoint;

    public PickUpRigidbody pickUpRB;

    public float dropCatDelay = 0.5f;

    public float dropCatTime;

    public bool dropCat;

    public ToggleBoolean dontFall;

    public UnityEngine.Vector3 connectedAnchorPos;

    public float connectedAnchorMoveUp = 3f;

    public Trigger linkToLooseSlab;

    public FollowBreak chainFollowBreak;

    public UnityEngine.AudioSource gateSound;

    public UnityEngine.Rigidbody rb;

    public virtual void Start()
    {
        this.doorAnimationComponent = (UnityEngine.Animation)this.GetComponentInChildren(typeof(UnityEngine.Animation));
        this.door = this.doorAnimationComponent.transform;
        this.isGrounded = (p)this.GetComponentInChildren(typeof(p));
        this.health = (Health)this.GetComponentInChildren(typeof(Health));
        this.configurableJoint = (UnityEngine.ConfigurableJoint)this.GetComponent(typeof(UnityEngine.ConfigurableJoint));
        this.pickUpRB = (PickUpRigidbody)this.GetComponentInChildren(typeof(PickUpRigidbody));
        this.connectedAnchorPos = this.configurableJoint.connectedAnchor;
        this.rb = this.GetComponent<UnityEngine.Rigidbody>();
        // The cage is held up from the start only when a slab trigger is already assigned.
        if (this.linkToLooseSlab == null)
            this.dontFall.current = false;
        else
            this.dontFall.current = true;
    }

    /// <summary>
    /// Links to the nearest Trigger in the scene, keeping the earlier one on a tie. With no
    /// triggers the link stays null, yet dontFall is still set.
    /// </summary>
    public virtual void LinkToSlab()
    {
        Trigger[] triggers = UnityEngine.Object.FindObjectsOfType<Trigger>();
        Trigger trigger = null;
        float closestDistance = float.PositiveInfinity;
        for (int i = 0; i < triggers.Length; i++)
        {
            float distance = UnityEngine.Vector3.Distance(this.transform.position, triggers[i].transform.position);
            if (!(distance >= closestDistance))
            {
                trigger = triggers[i];
                closestDistance = distance;
            }
        }
        this.linkToLooseSlab = trigger;
        this.dontFall.current = true;
    }

    /// <summary>
    /// Clears the Caged flag of the held character, checking each link of the chain for null first.
    /// </summary>
    public virtual void CharacterDestroy()
    {
        Caged caged = default(Caged);
        if (this.pickUpRB != null && this.pickUpRB.pickedObject != null && this.pickUpRB.pickedObject.character != null)
            caged = this.pickUpRB.pickedObject.character.GetComponentInChildren<Caged>();
        if (caged != null)
            caged.isCaged = false;
    }

    public virtual void Update()
    {
        Caged caged = default(Caged);
        if (this.pickUpRB.justPickedUp)
        {
            caged = this.pickUpRB.pickedObject.character.GetComponentInChildren<Caged>();
            if (caged != null)
                caged.isCaged = true;
        }
        this.dontFall.Update();
        // Entering dontFall lifts the joint anchor by connectedAnchorMoveUp, 3 units above the
        // saved anchor by default. Leaving dontFall restores the saved anchor.
        if (this.dontFall.toggledTrue)
            this.configurableJoint.connectedAnchor = this.connectedAnchorPos + (new UnityEngine.Vector3(0, this.connectedAnchorMoveUp, 0));
        if (this.dontFall.toggledFalse)
            this.configurableJoint.connectedAnchor = this.connectedAnchorPos;
        // Stepping on the linked slab ends dontFall, which lets the health check below drop the
        // cage.
        if (this.linkToLooseSlab != null && this.linkToLooseSlab.stepped.toggledTrue)
            this.dontFall.current = false;
        this.doorOpenCloseTime.MoveTowards();
        this.doorOpenAnimWeightControl.Lerp();
        this.doorCloseAnimWeightControl.Lerp();
        this.tilted.Update();
        this.landed = false;
        // landTime grows by deltaTime while grounded and sinks toward 0 at one per second in the
        // air. landed is set only on the frame it first passes landTimeDrop, e.g. going from 0.69
        // to 0.71 with the default 0.7.
        float previousLandTime = this.landTime;
        if (this.isGrounded.isGrounded)
            this.landTime += UnityEngine.Time.deltaTime;
        else
            this.landTime = UnityEngine.Mathf.MoveTowards(this.landTime, 0, UnityEngine.Time.deltaTime);
        this.wasGrounded = this.isGrounded.isGrounded;
        if (!(this.landTime <= this.landTimeDrop) && previousLandTime <= this.landTimeDrop)
            this.landed = true;
        if (this.landed)
        {
            this.CatOut();
            this.drop = true;
        }
        // The held character is released once CatOut's delay has passed, or at once on a landing
        // while something is held. Its Caged flag is cleared before Drop.
        if ((this.dropCat && UnityEngine.Time.time > this.dropCatTime) || (this.landed && this.pickUpRB.pickedObject != null))
        {
            this.dropCat = false;
            if (this.pickUpRB != null && this.pickUpRB.pickedObject != null && this.pickUpRB.pickedObject.character != null)
                caged = this.pickUpRB.pickedObject.character.GetComponentInChildren<Caged>();
            if (caged != null)
                caged.isCaged = false;
            this.pickUpRB.Drop();
        }
        // Once the open/close value reaches its target, the close clip takes full weight; until
        // then the open clip does. The FloatLerp controls ease the weights toward these targets.
        if (this.doorOpenCloseTime.target <= this.doorOpenCloseTime.current)
        {
            this.doorOpenAnimWeightControl.target = 0;
            this.doorCloseAnimWeightControl.target = 1;
        }
        else
        {
            this.doorOpenAnimWeightControl.target = 1;
            this.doorCloseAnimWeightControl.target = 0;
        }
        // Both clips stay enabled at speed 0 and are posed by hand: open at current, close at 1 -
        // current (e.g. 0.25 and 0.75).
        this.doorAnimationComponent[this.doorOpenAnimationClip.name].enabled = true;
        this.doorAnimationComponent[this.doorCloseAnimationClip.name].enabled = true;
        this.doorAnimationComponent[this.doorOpenAnimationClip.name].normalizedTime = this.doorOpenCloseTime.current;
        this.doorAnimationComponent[this.doorCloseAnimationClip.name].normalizedTime = 1 - this.doorOpenCloseTime.current;
        this.doorAnimationComponent[this.doorOpenAnimationClip.name].speed = 0;
        this.doorAnimationComponent[this.doorCloseAnimationClip.name].speed = 0;
        this.doorAnimationComponent[this.doorOpenAnimationClip.name].weight = this.doorOpenAnimWeightControl.current;
        this.doorAnimationComponent[this.doorCloseAnimationClip.name].weight = this.doorCloseAnimWeightControl.current;
        // Angle in degrees of the line from angleHandle to the cage. The cage counts as tilted
        // when the angle's size exceeds tiltAngle, e.g. 31 against the default 30.
        this.angle = UnityEngine.Mathf.Atan2(this.transform.position.y - this.angleHandle.position.y, this.transform.position.x - this.angleHandle.position.x) * UnityEngine.Mathf.Rad2Deg;
        if (!(UnityEngine.Mathf.Abs(this.angle) <= this.tiltAngle))
            this.tilted.current = true;
        else
            this.tilted.current = false;
        // Health drop fires only when not already dropping and not held by dontFall. Health must
        // also be under maxHealth times healthDropPointPct (below 50 of 100 at 0.5), something
        // must be held, and no release may be pending.
        if (!this.drop && !this.dontFall.current && !(this.health.health >= (this.health.maxHealth * this.healthDropPointPct)) && this.pickUpRB.isPickingUp && !this.dropCat)
        {
            this.drop = true;
            this.CatOut();
        }
        // Health stays full while dontFall holds, so damage cannot reach the drop point then.
        if (this.dontFall.current)
            this.health.health = this.health.maxHealth;
        // drop acts for one frame. It sets spring and damper to 0 on the x, y and angular YZ
        // drives so the joint stops holding the cage in place. JointDrive is a struct, so each
        // change is written back.
        if (this.drop)
        {
            this.drop = false;
            UnityEngine.JointDrive xSpringDrive = this.configurableJoint.xDrive;
            xSpringDrive.positionSpring = 0;
            this.configurableJoint.xDrive = xSpringDrive;
            UnityEngine.JointDrive xDamperDrive = this.configurableJoint.xDrive;
            xDamperDrive.positionDamper = 0;
            this.configurableJoint.xDrive = xDamperDrive;
            UnityEngine.JointDrive ySpringDrive = this.configurableJoint.yDrive;
            ySpringDrive.positionSpring = 0;
            this.configurableJoint.yDrive = ySpringDrive;
            UnityEngine.JointDrive yDamperDrive = this.configurableJoint.yDrive;
            yDamperDrive.positionDamper = 0;
            this.configurableJoint.yDrive = yDamperDrive;
            UnityEngine.JointDrive angularYZSpringDrive = this.configurableJoint.angularYZDrive;
            angularYZSpringDrive.positionSpring = 0;
            this.configurableJoint.angularYZDrive = angularYZSpringDrive;
            UnityEngine.JointDrive angularYZDamperDrive = this.configurableJoint.angularYZDrive;
            angularYZDamperDrive.positionDamper = 0;
            this.configurableJoint.angularYZDrive = angularYZDamperDrive;
            if (this.chainFollowBreak != null)
                this.chainFollowBreak.breakDist = 0;
        }
    }

    /// <summary>
    /// Opens the door, plays the gate sound and schedules the held character's release dropCatDelay
    /// seconds from now; Update performs the release.
    /// </summary>
    public virtual void CatOut()
    {
        this.dropCat = true;
        this.dropCatTime = UnityEngine.Time.time + this.dropCatDelay;
        this.doorOpenCloseTime.target = 1;
        this.gateSound.Play();
    }

    public virtual void Main()
    {
    }

}
