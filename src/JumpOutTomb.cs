/*
 * Holds a character inside a tomb until the nearest rigidbody named "Tomb Cover" has slid far
 * enough sideways, then lets it jump out. Start finds the character's sibling components through
 * the parent. If cancelTomb is already set, it releases the character at once and removes this
 * component. Otherwise it turns off animations and balance and marks the character caged. Each
 * Update then compares the cover's x with tombCoverStartX and, past tombCoverOpenX, schedules
 * OpenTomb to set open. While open, z eases toward setZ and B is held for one second. After that,
 * SetNormalValues restores everything and sets end, which stops further Updates.
 */
using UnityEngine;

[System.Serializable]
public class JumpOutTomb : MonoBehaviour {
    public Transform tombCover;
    public float tombCoverStartX;
    public float tombCoverOpenX;

    public ToggleBoolean open;

    public MovementAI movementAI;
    public Rigidbody rb;
    public ControllerInput controller;
    public SideMovementAnimation sideMovementAnimation;
    public JumpSwimAnimation jumpSwimAnimation;
    public SpineBalance spineBalance;

    public float setZ = 0.1f;
    public Lock2D zpos;
    public float zPosSpeed = 0.5f;

    public bool end;

    public Caged caged;

    public bool cancelTomb;
    /// <summary>
    /// Only Start reads cancelTomb. Calling this after Start has run has no effect. Calling it
    /// before makes Start release the character at once and destroy this component.
    /// </summary>
    public virtual void CancelTomb() {
        cancelTomb = true;
    }


    /// <summary>
    /// After a one-second wait, scans every Rigidbody in the scene and keeps the nearest one named
    /// "Tomb Cover". An existing pick is replaced only by a closer one.
    /// </summary>
    public virtual System.Collections.IEnumerator GetTombCover() {
        yield return new WaitForSeconds(1);

        Rigidbody[] allRBs = FindObjectsOfType<Rigidbody>();
        for (int i = 0; i < allRBs.Length; i++) {
            if (allRBs[i].name == "Tomb Cover") {
                if (tombCover == null)
                    tombCover = allRBs[i].transform;
                else if (Vector3.Distance(transform.position, allRBs[i].transform.position) < Vector3.Distance(transform.position, tombCover.position))
                    tombCover = allRBs[i].transform;
            }
        }
    }

    public virtual void Start() {
        movementAI = transform.parent.GetComponentInChildren<MovementAI>();
        controller = transform.parent.GetComponentInChildren<ControllerInput>();
        sideMovementAnimation = transform.parent.GetComponentInChildren<SideMovementAnimation>();
        jumpSwimAnimation = transform.parent.GetComponentInChildren<JumpSwimAnimation>();
        spineBalance = transform.parent.GetComponentInChildren<SpineBalance>();
        rb = transform.parent.GetComponent<Rigidbody>();
        caged = transform.parent.GetComponent<Caged>();
        zpos = transform.parent.GetComponentInChildren<Lock2D>();

        if (cancelTomb) {
            SetNormalValues();
            zpos.zPosition = 0;
            Destroy(this);
        }
        else {
            StartCoroutine(GetTombCover());

            // The cover's displacement is measured from this object's own x at Start, not from the
            // cover's starting x.
            tombCoverStartX = transform.position.x;

            sideMovementAnimation.cancelAnimations = true;
            jumpSwimAnimation.cancelAnimations = true;
            spineBalance.disable = true;

            caged.isCaged = true;
            caged.cry = false;
            caged.askHelp = false;
        }
    }

    public virtual void Update() {
        if (tombCover == null)
            StartCoroutine(GetTombCover());

        if (end)
            return;

        open.Update();

        if (open.toggledTrue) { }

        if (open.current) {
            zpos.zPosition = Mathf.MoveTowards(zpos.zPosition, setZ, Time.deltaTime * zPosSpeed);

            // Example: with open.toggledTrueTime at 10, B is held pressed on frames before 11.
            // After 11, SetNormalValues sets end, so later Updates return early.
            if (Time.time < open.toggledTrueTime + 1) {
                controller.inputButtonB.pressed = true;
                jumpSwimAnimation.cancelAnimations = false;
            }

            if (Time.time > open.toggledTrueTime + 1)
                SetNormalValues();
        }

        if (tombCover != null) {
            // Example: with a start x of 2 and tombCoverOpenX of 1.5, a cover at 3.6 gives 1.6 >
            // 1.5. OpenTomb is scheduled 0.1 s later and checks the distance again before setting
            // open.
            if (Mathf.Abs(tombCover.transform.position.x - tombCoverStartX) > tombCoverOpenX)
                Invoke("OpenTomb", 0.1f);
        }
    }

    public virtual void OpenTomb() {
        if (tombCover != null) {
            if (Mathf.Abs(tombCover.transform.position.x - tombCoverStartX) > tombCoverOpenX)
                open.current = true;
        }
    }

    public virtual void SetNormalValues() {
        movementAI.disable = false;
        end = true;

        sideMovementAnimation.cancelAnimations = false;
        jumpSwimAnimation.cancelAnimations = false;
        spineBalance.disable = false;

        caged.isCaged = false;

        rb.isKinematic = false;
        rb.useGravity = true;
    }

    public virtual void Main() { }
}
