/*
 * Keeps this object attached to a target transform. With justParent it reparents once and removes
 * itself. Otherwise it captures the offset and forward/up directions in the target's space, then
 * rebuilds position and orientation from them every LateUpdate. Start resolves the target in
 * order: the assigned one, then a tag or name search, then the transform parent. Awake can hide
 * the object until a target exists; the first frame with a target then reveals it, and
 * hold_DestroyIfFail removes it if none appears in time.
 */
using UnityEngine;

[System.Serializable]
public class Parent : MonoBehaviour
{


    /// <summary>
    /// Consulted only in Start and only when no target was assigned.
    /// </summary>
    public bool searchParent = false;
    public string searchTagString;
    public bool searchByName;
    [Space(15)]
    public bool targetIsParent = true;
    [Space(15)]
    public Transform target;
    [Space(30)]
    public bool setRelativeVals = true;
    public bool ignoreRelativePos;
    public Vector3 relativePosition;
    public Vector3 globalOffset;
    public Vector3 relativeForwardDir;
    public Vector3 relativeUpdDir;
    public bool skipRotation;
    public bool dirScaleX;
    /// <summary>
    /// Holds +1 or -1 from the sign of the target's scale product. With maintainDir it is computed
    /// only while still zero and then kept.
    /// </summary>
    public int dir;
    public bool maintainDir;
    public bool invertDir;

    [Space(30)]
    public bool justParent;
    public bool setLocalVals;
    public Vector3 localPos;
    public Vector3 localRot;
    public Vector3 localScale;

    [Space(30)]
    public AddPhysics addPhysics;

    [Space(30)]
    public bool holdUntilHasTarget;
    /// <summary>
    /// Its toggledTrue state marks the first frame a target is present, which ends the hold.
    /// </summary>
    public ToggleBoolean hasTarget;
    public AlphaControl hold_AlphaControl;
    public bool holdAllTimedDestroys = true;
    public bool unHold_playTriggerAnims = true;
    public float startTime;
    public bool hold_DestroyIfFail;
    public float hold_DestroyIfFailDuration = 2;

    public void Awake()
    {
        // Awake runs before Start, so the renderers are hidden before the first frame is drawn.
        if(holdUntilHasTarget)
            Hold(true);
    }


	// Use this for initialization
	public void Start ()
	{
        startTime = Time.time;
        if (searchParent && target == null)
        {
            GameObject temp = null;
            if (!searchByName)
                temp = GameObject.FindGameObjectWithTag(searchTagString);
            else
                temp = GameObject.Find(searchTagString);
				
            if (temp != null)
                target = temp.transform;
        }
		
        // Falls back to the hierarchy parent only when neither an assigned target nor the search
        // produced one.
        if (target == null && targetIsParent)
            target = transform.parent;

        if (target != null && setRelativeVals)
        {
            SetRelativeVals();
            setRelativeVals = false;
        }
        // Looked up after the relative values are captured and used later by Apply in justParent
        // mode.
        addPhysics = GetComponent<AddPhysics>();
	}




    /// <summary>
    /// Hiding disables every renderer in this object and its children, zeroes alpha and switches
    /// off TimedDestroy components. Releasing re-enables the renderers, restarts the alpha
    /// animation from now, resets the timed destroys and optionally starts trigger animations.
    /// </summary>
    public void Hold (bool hold){
        Renderer[] temp = GetComponentsInChildren<Renderer>();
        if(temp != null)
            for(int i = 0; i < temp.Length; i++)
                temp[i].enabled = !hold;
        if(hold_AlphaControl != null){
            if(hold){
                hold_AlphaControl.mainAlpha = 0;
                hold_AlphaControl.animate = false;
            }else{
                hold_AlphaControl.animate = true;
                hold_AlphaControl.startTime = Time.time;
            }
        }
        if(holdAllTimedDestroys){
            TimedDestroy[] temp2 = GetComponentsInChildren<TimedDestroy>();
            for(int i = 0; i < temp2.Length; i++)
                if(hold){
                    temp2[i].activate = false;
                    temp2[i].currentlyActive = false;
                }
                else
                    temp2[i].Reset();
        }
        if(unHold_playTriggerAnims&& !hold){
            TriggerAnimation[] temp3 = GetComponentsInChildren<TriggerAnimation>();
            for(int i = 0; i < temp3.Length; i++)
                temp3[i].play = true;
        }
    }

    public void SetRelativeVals(){
        // With ignoreRelativePos the serialized relativePosition is kept, so placement comes from
        // the inspector instead of the current pose.
        if(!ignoreRelativePos)
            relativePosition = target.InverseTransformPoint(transform.position);
        // Forward and up are stored in the target's space so LookAt can rebuild the same
        // orientation after the target turns.
        relativeForwardDir = target.InverseTransformDirection(transform.forward);
        relativeUpdDir = target.InverseTransformDirection(transform.up);
    }

	// Update is called once per frame
	public void LateUpdate ()
	{
        // Covers targets that only become available after Start.
        if (setRelativeVals && target != null)
        {
            	SetRelativeVals();
            setRelativeVals = false;
        }
        if (target != null)
            Apply(target);
        // Hold(false) runs once, on the transition to having a target, not every frame.
        if(holdUntilHasTarget){
            hasTarget.current = (target != null);
            hasTarget.Update();
            if(hasTarget.toggledTrue)
                Hold(false);
        }
        // startTime comes from Start, so the deadline counts from the first frame.
        if(hold_DestroyIfFail && Time.time > startTime + hold_DestroyIfFailDuration && target == null)
            Destroy(gameObject);
	}




    public void Apply(Transform setTarget)
    {
        target = setTarget;
        if (justParent)
        {
            transform.parent = target;
            if (setLocalVals)
            {
                transform.localPosition = localPos;
                transform.localEulerAngles = localRot;
                transform.localScale = localScale;
            }
            if (addPhysics != null)
            {
                // With the parent removed, localScale holds the world scale, which is handed to
                // addPhysics before reparenting.
                transform.parent = null;
                addPhysics.wScale = transform.localScale;
                transform.parent = target;
            }
            // Removes only this component; the object stays parented.
            Destroy(this);
        }
        else
        {
            transform.position = target.TransformPoint(relativePosition);
					
            if (!skipRotation)
            {
                Vector3 temptarget = target.TransformDirection(relativeForwardDir);
                Vector3 tempupDir = target.TransformDirection(relativeUpdDir);
							
                transform.LookAt(transform.position + temptarget, tempupDir);
            }
					
            // The target is detached so its localScale reflects its world scale, mirrors from
            // ancestors included. Its parent and local scale are then restored.
            Transform tempParent = target.parent;
            Vector3 tempLocalScale = target.localScale;
            target.parent = null;
            if ((maintainDir && dir == 0) || !maintainDir)
            {
                // The sign of the scale product flags a mirrored target: (-1, 1, 1) gives -1, and
                // invertDir turns that into 1.
                dir = (int)Mathf.Sign(target.localScale.x * target.localScale.y * target.localScale.z);
                if (invertDir)
                    dir = -dir;
            }
            target.parent = tempParent;
            target.localScale = tempLocalScale;
            Vector3 tempOffset = globalOffset;
            if (dirScaleX)
            {
                // The x scale takes dir's sign and the x offset the opposite sign: with
                // globalOffset.x 0.5, dir 1 gives -0.5 and dir -1 gives 0.5.
                transform.localScale = new Vector3(Mathf.Abs(transform.localScale.x) * dir, transform.localScale.y, transform.localScale.z);
                tempOffset.x = Mathf.Abs(tempOffset.x) * -dir;
            }
            transform.position = transform.position + tempOffset;
        }
    }

    /// <summary>
    /// Captures the same values as SetRelativeVals but leaves the setRelativeVals flag alone, so a
    /// still-set flag will recapture in LateUpdate.
    /// </summary>
    public void SetParent(Transform newParent, bool setRelativeValues)
    {
        target = newParent;
        if (setRelativeValues)
        {
            if (!ignoreRelativePos)
                relativePosition = target.InverseTransformPoint(transform.position);
            relativeForwardDir = target.InverseTransformDirection(transform.forward);
            relativeUpdDir = target.InverseTransformDirection(transform.up);
        }
    }
	
}
