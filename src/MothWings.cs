/*
 * Wings a player can wear to flap upward. The first LateUpdate after the wings gain a parent runs
 * the put-on step: it shows them, finds the player by tag, caches its components and sets the
 * global wing flag. LateUpdate then animates a flap started by button B, and FixedUpdate adds
 * upward force on the curve's falling part. That force is scaled by a strength that drains while
 * airborne. When the player is hurt, the wings puff away and destroy themselves.
 */
using System;

[System.Serializable]
public class MothWings : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform frontWing;

    public UnityEngine.Transform backWing;

    public UnityEngine.Quaternion fWingDefLocalRot;

    public UnityEngine.Quaternion bWingDefLocalRot;

    public UnityEngine.AnimationCurve wingFlapAnim;

    public UnityEngine.Renderer rend;

    public ToggleBoolean flap;

    public float wingOffset = 0.05f;

    public float flapMultiplty = 35f;

    public float prevFlap;

    public bool putOn;

    public UnityEngine.GameObject player;

    public string playerTag = "Player";

    public ControllerInput controller;

    public UnityEngine.Rigidbody rb;

    public float flapForce = 50f;

    public p isGrounded;

    public Hurt hurt;

    public float loseFlapForceSpeed = 3f;

    public float currentFlapForce;

    public UnityEngine.AudioSource[] flapSounds;

    public UnityEngine.AnimationCurve flapPitch;

    public UnityEngine.GameObject putOnPuffPrefab;

    public UnityEngine.AudioSource puffSound;

    public SideMovement movement;

    public UnityEngine.Transform antennas;

    public UVFrameGroups frame;

    public HoldGlobalValues globalValues;

    public string globalValuesName = "Hold Global Values";

    public virtual void Start()
    {
        this.fWingDefLocalRot = this.frontWing.localRotation;
        this.bWingDefLocalRot = this.backWing.localRotation;
        this.rend = this.GetComponentInChildren<UnityEngine.Renderer>();
        this.frame = this.GetComponentInChildren<UVFrameGroups>();
        // The global values object is optional; without it hasWings is never written.
        UnityEngine.GameObject globalValuesObject = UnityEngine.GameObject.Find(this.globalValuesName);
        if (globalValuesObject != null)
            this.globalValues = (HoldGlobalValues)globalValuesObject.GetComponent(typeof(HoldGlobalValues));
    }

    public virtual void AntennaHat()
    {
        this.frame.SetFrame(0, 1);
    }

    public virtual void LateUpdate()
    {
        UnityEngine.GameObject puff;
        // putOn limits this step to the first frame the wings have a parent.
        if (!this.putOn && this.transform.parent != null)
        {
            this.rend.enabled = true;
            this.putOn = true;
            this.player = UnityEngine.GameObject.FindGameObjectWithTag(this.playerTag);
            this.controller = this.player.GetComponentInChildren<ControllerInput>();
            this.rb = this.player.GetComponentInChildren<UnityEngine.Rigidbody>();
            this.isGrounded = this.player.GetComponentInChildren<p>();
            puff = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.putOnPuffPrefab);
            puff.transform.position = this.frontWing.position;
            this.hurt = this.player.GetComponentInChildren<Hurt>();
            this.movement = this.player.GetComponentInChildren<SideMovement>();
            // Blocks the player's movement for half a second after the wings go on.
            if (this.movement != null)
                this.movement.disableMovementUntil = UnityEngine.Time.time + 0.5f;
            // If any sibling of antennas has "Hat" in its name, AntennaHat is called once.
            for (int i = 0; i < this.antennas.parent.childCount; i++)
                if (this.antennas.parent.GetChild(i).name.Contains("Hat"))
                {
                    this.AntennaHat();
                    break;
                }
            if (this.globalValues != null)
                this.globalValues.hasWings = 1;
        }
        // Wings return to their rest rotation each frame, so the flap rotation below never
        // accumulates.
        this.frontWing.localRotation = this.fWingDefLocalRot;
        this.backWing.localRotation = this.bWingDefLocalRot;
        this.flap.Update();
        // A random flap sound is pitched by the current flap strength.
        if (this.flap.toggledTrue)
        {
            int i = (int)(UnityEngine.Random.value * this.flapSounds.Length);
            this.flapSounds[i].pitch = this.flapPitch.Evaluate(this.currentFlapForce);
            this.flapSounds[i].Play();
        }
        // The flap lasts until the curve's last key time and then ends. The back wing samples the
        // curve wingOffset seconds later (0.05 by default), offsetting the two wings.
        if (this.flap.current)
            if (!(UnityEngine.Time.time >= this.flap.toggledTrueTime + this.wingFlapAnim.keys[this.wingFlapAnim.keys.Length - 1].time))
            {
                this.frontWing.RotateAround(this.frontWing.position, UnityEngine.Vector3.forward, this.wingFlapAnim.Evaluate(UnityEngine.Time.time - this.flap.toggledTrueTime) * this.flapMultiplty);
                this.backWing.RotateAround(this.backWing.position, UnityEngine.Vector3.forward, this.wingFlapAnim.Evaluate((UnityEngine.Time.time - this.flap.toggledTrueTime) + this.wingOffset) * this.flapMultiplty);
            }
            else
                this.flap.current = false;
        // A new flap can start only after the current one has ended.
        if (this.controller != null && this.controller.inputButtonB.pressed && !this.flap.current)
            this.flap.current = true;
        // Strength drains in the air and refills when grounded or when no ground component was
        // found. With flapForce 50 and speed 3, it is 47 after one second airborne.
        if (this.isGrounded != null && !this.isGrounded.isGrounded)
            this.currentFlapForce = UnityEngine.Mathf.MoveTowards(this.currentFlapForce, 0, UnityEngine.Time.deltaTime * this.loseFlapForceSpeed);
        else
            this.currentFlapForce = this.flapForce;
        if (this.hurt != null && this.hurt.hurt.toggledTrue)
        {
            puff = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(this.putOnPuffPrefab);
            puff.transform.position = this.frontWing.transform.position;
            this.puffSound.Play();
            // The puff sound is detached and given a 1.5 s TimedDestroy, so it keeps playing after
            // this object is destroyed.
            TimedDestroy timedDestroy = this.puffSound.gameObject.AddComponent<TimedDestroy>();
            timedDestroy.startTime = UnityEngine.Time.time;
            timedDestroy.destroyTriggerTime = 1.5f;
            this.puffSound.transform.parent = null;
            if (this.globalValues != null)
                this.globalValues.hasWings = 0;
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    public virtual void FixedUpdate()
    {
        if (this.flap.current)
        {
            // Only falling steps of the curve push. A negative delta turns down into up, so a drop
            // of 0.1 with strength 50 adds an upward force of 5.
            float flapValue = this.wingFlapAnim.Evaluate(UnityEngine.Time.time - this.flap.toggledTrueTime);
            float flapDelta = flapValue - this.prevFlap;
            this.prevFlap = flapValue;
            if (!(flapDelta >= 0))
                this.rb.AddForce((UnityEngine.Vector3.down * flapDelta) * this.currentFlapForce);
        }
    }

    public virtual void Main()
    {
    }

}
