/*
 * A hole whose animated arms reach toward targets and take them. Targets are parentless objects
 * carrying any of targetTags, gathered by GetTargets at start and whenever getTargetTimer fires.
 * LateUpdate picks the nearest target and bends each arm's height and rotation toward it through
 * curves. It switches arm frames and plays whooshes at set points of the idle loop. It also
 * records a target in killList, with killAudio, the first time it comes within killDistance of the
 * hole point.
 */
using System;
using UnityScript.Lang;
using Boo.Lang.Runtime;

/// <summary>
/// One timed frame change. While the idle loop's normalized time lies strictly between
/// normalizedTime.x and normalizedTime.y, arm group arm shows frame, optionally with a whoosh.
/// </summary>
[System.Serializable]
public class HoleWHandsFrame
{
    public int arm;

    public UnityEngine.Vector2 normalizedTime;

    public int frame;

    public bool playSound;

}

[System.Serializable]
public class HoleWHands : UnityEngine.MonoBehaviour
{
    public UnityEngine.Transform[] arms;

    [UnityEngine.HeaderAttribute("---------------------------")]
    public string[] targetTags;

    public UnityEngine.Transform[] targets;

    [UnityEngine.HeaderAttribute("---------------------------")]
    public UnityEngine.Transform closestTarget;

    public float closestTargetDistance;

    public Timer getTargetTimer;

    [UnityEngine.HeaderAttribute("---------------------------")]
    public UnityEngine.AnimationCurve rotationCurve;

    public UnityEngine.Vector3 rotationPivotOffset;

    public UnityEngine.AnimationCurve heightCurve;

    [UnityEngine.HeaderAttribute("---------------------------")]
    public AlphaColorGroups alphaColorGroups;

    public UnityEngine.Animation animationComponent;

    public UnityEngine.AnimationClip idleAnimation;

    public HoleWHandsFrame[] frames;

    [UnityEngine.HeaderAttribute("--------Audio-------------")]
    public UnityEngine.AudioSource[] audioWhoosh;

    public UnityEngine.AudioSource killAudio;

    public UnityScript.Lang.Array killList;

    public float killDistance = 1f;

    public float currentHoleDistance;

    public UnityEngine.Vector3 holeRelativePos;

    [UnityEngine.SpaceAttribute(20f)]
    public bool debug;

    public virtual void Start()
    {
        this.GetTargets();
        this.alphaColorGroups = this.GetComponentInChildren<AlphaColorGroups>();
        this.animationComponent = this.GetComponent<UnityEngine.Animation>();
        this.killList = new UnityScript.Lang.Array();
        // An interval of 0 falls back to 2.
        if (this.getTargetTimer.every == 0)
            this.getTargetTimer.every = 2;
    }

    public virtual void LateUpdate()
    {
        this.getTargetTimer.Update();
        if (this.getTargetTimer.current)
            this.GetTargets();
        int targetIndex;
        for (targetIndex = 0; targetIndex < this.targets.Length; targetIndex++)
        {
            if (this.targets[targetIndex] == null)
                continue;
            // closestTarget carries over between frames. A candidate replaces it only when
            // strictly closer than the distance last stored for it.
            if (this.closestTarget == null)
            {
                this.closestTarget = this.targets[targetIndex];
                this.closestTargetDistance = UnityEngine.Vector3.Distance(this.transform.position, this.closestTarget.position);
            }
            else
            {
                float targetDistance = UnityEngine.Vector3.Distance(this.targets[targetIndex].position, this.transform.position);
                if (!(targetDistance >= this.closestTargetDistance))
                {
                    this.closestTarget = this.targets[targetIndex];
                    this.closestTargetDistance = targetDistance;
                }
            }
        }
        int armIndex;
        UnityEngine.Vector3 offset;
        float idleTime;
        int frameIndex;
        bool notYetKilled;
        int killIndex;
        UnityEngine.Transform killed;
        if (this.closestTarget != null)
        {
            this.closestTargetDistance = UnityEngine.Vector3.Distance(this.transform.position, this.closestTarget.position);
            for (armIndex = 0; armIndex < this.arms.Length; armIndex++)
            {
                // Offsets add to each arm's current pose after animation has been applied for the
                // frame. heightCurve maps the vertical gap to a height shift, and rotationCurve
                // maps the horizontal gap to degrees about z, pivoting at rotationPivotOffset from
                // the arm.
                offset = this.closestTarget.position - this.arms[armIndex].position;
                float y = this.arms[armIndex].position.y + this.heightCurve.Evaluate(offset.y);
                UnityEngine.Vector3 armPosition = this.arms[armIndex].position;
                armPosition.y = y;
                this.arms[armIndex].position = armPosition;
                this.arms[armIndex].RotateAround(this.arms[armIndex].position + this.rotationPivotOffset, UnityEngine.Vector3.forward, this.rotationCurve.Evaluate(offset.x));
            }
            if (this.debug)
                DebugUtility.DrawArrow(this.transform.position, this.closestTarget.position - this.transform.position, UnityEngine.Color.cyan);
        }
        // Keeps only the fraction of the looping idle clip, so 2.3 becomes 0.3, for comparison
        // against the frame windows.
        idleTime = this.animationComponent[this.idleAnimation.name].normalizedTime % 1f;
        // A frame is applied only when its group shows a different frame, so the change and its
        // sound happen once per window rather than every frame.
        for (frameIndex = 0; frameIndex < this.frames.Length; frameIndex++)
            if (!(idleTime <= this.frames[frameIndex].normalizedTime.x) && !(idleTime >= this.frames[frameIndex].normalizedTime.y) && this.alphaColorGroups.alphaFrameGroups[this.frames[frameIndex].arm].currentFrame != this.frames[frameIndex].frame)
            {
                this.alphaColorGroups.alphaFrameGroups[this.frames[frameIndex].arm].currentFrame = this.frames[frameIndex].frame;
                if (this.frames[frameIndex].playSound)
                    this.audioWhoosh[(int)(UnityEngine.Random.value * this.audioWhoosh.Length)].Play();
            }
        if (this.closestTarget != null)
        {
            // The hole point is the position plus holeRelativePos in world axes, not rotated with
            // the object.
            this.currentHoleDistance = UnityEngine.Vector3.Distance(this.closestTarget.position, this.transform.position + this.holeRelativePos);
            if (!(this.currentHoleDistance >= this.killDistance))
            {
                notYetKilled = true;
                // Entries are untyped and are coerced to Transform before comparing. A target
                // already listed is skipped, so the kill sound plays once per target.
                for (killIndex = 0; killIndex < this.killList.length; killIndex++)
                {
                    object entry = this.killList[killIndex];
                    if (!(entry is UnityEngine.Transform))
                        entry = RuntimeServices.Coerce(entry, typeof(UnityEngine.Transform));
                    killed = (UnityEngine.Transform)entry;
                    if (killed == this.closestTarget)
                    {
                        notYetKilled = false;
                        break;
                    }
                }
                if (notYetKilled)
                {
                    if (this.killAudio != null)
                        this.killAudio.Play();
                    this.killList.Push(this.closestTarget);
                }
            }
        }
    }

    /// <summary>
    /// Gathers only objects without a parent across all tags, then converts the list to a Transform
    /// array.
    /// </summary>
    public virtual void GetTargets()
    {
        UnityScript.Lang.Array rootTargets = new UnityScript.Lang.Array();
        for (int i = 0; i < this.targetTags.Length; i++)
        {
            UnityEngine.GameObject[] taggedObjects = UnityEngine.GameObject.FindGameObjectsWithTag(this.targetTags[i]);
            for (int j = 0; j < taggedObjects.Length; j++)
                if (taggedObjects[j].transform.parent == null)
                    rootTargets.Push(taggedObjects[j].transform);
        }
        this.targets = rootTargets.ToBuiltin(typeof(UnityEngine.Transform)) as UnityEngine.Transform[];
    }

    public virtual void OnDrawGizmosSelected()
    {
    }

    public virtual void Main()
    {
    }

}
