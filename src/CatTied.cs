/*
 * Ties the nearest Cat-tagged character to the nearest Rope. The component lazily finds the
 * character, moves under it and collects its movement, jump, AI, eye-frame, pick-up and cage
 * components, then finds the closest Rope; Update returns early until both exist. While tied, the
 * tied animation weight is lerped up, the eyes show the blink frame and control deadlines keep
 * moving ahead. Being picked up clears tied, which marks the rope untied.
 */
using UnityEngine;

[System.Serializable]
public class CatTied : MonoBehaviour {
    public string catTag = "Cat";
    public Transform character;
    public ToggleBoolean tied;
    public SideMovement sideMovement;
    public MovementAI movementAI;
    public JumpSwim jumpSwim;
    public PickableRigidbody pickableRB;
    public UVFrameGroups frameGroups;
    public Caged caged;
    public AnimationClip tiedAnimation;
    public FloatLerp tiedAnimWeightControl;
    public int animLayer = 5;
    public Rope rope;
    public int eyesGroup;
    public int blinkFrame = 1;
    public int openFrame;

    public void GetRope() {
        var ropes = Object.FindObjectsOfType<Rope>();
        // Retried every Update while rope is null.
        rope = FindUtility.GetClosestComp(transform.position, ropes) as Rope;
    }

    public void GetCat() {
        var getCats = GameObject.FindGameObjectsWithTag(catTag);
        var getCat = FindUtility.GetClosest(transform.position, getCats);
        if (getCat != null) {
            character = getCat.transform;
        }
        if (character != null) {
            // Snaps to the character before parenting, so this object sits at the character's
            // origin.
            transform.position = character.position;
            transform.parent = character;
            sideMovement = character.GetComponentInChildren<SideMovement>();
            movementAI = character.GetComponentInChildren<MovementAI>();
            jumpSwim = character.GetComponentInChildren<JumpSwim>();
            frameGroups = character.GetComponentInChildren<UVFrameGroups>();
            pickableRB = character.GetComponentInChildren<PickableRigidbody>();
            caged = character.GetComponentInChildren<Caged>();
        }
    }

    public virtual void Start() {
    }

    public virtual void Update() {
        var side = 1;
        if (character == null) {
            GetCat();
        }
        if (character == null) {
            return;
        }
        if (rope == null) {
            GetRope();
        }
        if (rope == null) {
            return;
        }
        tied.Update();
        tiedAnimWeightControl.Lerp();
        if (pickableRB.beingPicked.toggledTrue) {
            tied.current = false;
        }
        if (tied.toggledTrue) {
            transform.parent.GetComponent<Animation>()[tiedAnimation.name].enabled = true;
            transform.parent.GetComponent<Animation>()[tiedAnimation.name].layer = animLayer;
            tiedAnimWeightControl.target = 1;
            // side is always 1, so tying always sets currentSide to 1.
            sideMovement.currentSide = side;
            caged.isCaged = true;
        }
        if (tied.toggledFalse) {
            caged.isCaged = false;
            tiedAnimWeightControl.target = 0;
            frameGroups.SetFrame(eyesGroup, openFrame);
        }
        transform.parent.GetComponent<Animation>()[tiedAnimation.name].weight = tiedAnimWeightControl.current;
        if (tied.current) {
            // Pushed 0.5 s ahead every frame while tied, so these deadlines lapse half a second
            // after tied ends.
            sideMovement.disableMovementUntil = Time.time + 0.5f;
            jumpSwim.disableJumpUntil = Time.time + 0.5f;
            movementAI.disableUntil = Time.time + 0.5f;
            frameGroups.SetFrame(eyesGroup, blinkFrame);
        }
        if (rope != null) {
            // Until untied, the rope follows this object and takes the character's scale.
            if (!rope.untied.current) {
                rope.transform.position = transform.position;
                rope.transform.localScale = transform.parent.localScale;
            }
            if (tied.toggledFalse) {
                rope.untied.current = true;
            }
        }
    }
}
