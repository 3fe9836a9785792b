/*
 * Lets a cat character stop and ask the player for help at set wait areas. Each frame it measures
 * the distance to its follow target, either the tagged player or a CatFollowOrder target. It then
 * tests its own position against every collected WaitProspero box, offset by that area's useCenter
 * transform. When the cat stands in a wait area while the target is on the other side or off a
 * follow box, movement is held, and in a help box the ask-help animation, mouth animation and a
 * help balloon play. Areas are gathered from all WaitProsperoArea components by a delayed
 * coroutine that is rerun on a timer and whenever an area loses its centre.
 */
using System;
using UnityEngine;

/// <summary>
/// Boxes are stored relative to useCenter and are temporarily shifted to world space, tested and
/// restored, so the serialized centres never change.
/// </summary>
[Serializable]
public class WaitProspero
{
    public Transform useCenter;
    public Bounds waitBounds;
    public Bounds[] followProsperoOn;
    public Bounds helpAnimBounds;
    public bool charOnFollowArea;
    public bool catInWaitArea;
    public bool catInHelpArea;
    public Bounds disableWObject;
    public string objNameSearch;
    public Bounds objSearchGlobalBound;
    public Transform disableObj;

    /// <summary>
    /// Stores the first transform found whose position lies inside objSearchGlobalBound and whose
    /// name contains objNameSearch, ignoring case; an empty search string skips the scene scan.
    /// </summary>
    public virtual void GetDisableObj()
    {
        if (objNameSearch != string.Empty)
        {
            Transform[] allTransforms = UnityEngine.Object.FindObjectsOfType<Transform>();

            for (int i = 0; i < allTransforms.Length; i++)
            {
                if (objSearchGlobalBound.Contains(allTransforms[i].position) && allTransforms[i].name.ToLower().Contains(objNameSearch.ToLower()))
                {
                    disableObj = allTransforms[i];
                    break;
                }
            }
        }
    }

    /// <summary>
    /// When useCenter is set, the disableWObject box is offset by the given transform's position,
    /// not by useCenter, before testing; the centre is restored before returning.
    /// </summary>
    public virtual bool HasDisableObj(Transform t)
    {
        if (disableObj != null)
        {
            Vector3 prevCenter = disableWObject.center;

            if (useCenter != null)
            {
                disableWObject.center = disableWObject.center + t.position;
            }

            bool disableObjectContained = disableWObject.Contains(disableObj.position);
            disableWObject.center = prevCenter;

            return disableObjectContained;
        }

        return false;
    }
}

/// <summary>
/// Looks up its sibling components under the parent transform, the same way the rat does.
/// </summary>
[Serializable]
public class WaitForProspero : MonoBehaviour
{
    public WaitProspero[] waitArea;
    public MovementAI movementAI;
    public FaceAnim faceAnim;
    public PickableRigidbody pickedRB;
    public PickUpRigidbody pickRB;
    public Animation animationComponent;
    public bool debug;
    public Transform prospero;
    public string playerTag = "Player";
    public CatFollowOrder catFollowOrder;
    public AnimationClip askHelpAnim;
    public UVFrameGroups frameGroups;
    public bool mouthOpen;
    public float mouthOpenTime;
    public float mouthCloseTime;
    public float askHelpDistance;
    public float blendSpeed = 10f;
    public int layer = 3;
    public ToggleBoolean needsHelp;
    public ToggleBoolean activateAnimation;
    public bool catInWaitAreaGlobal;
    public bool catInHelpAreaGlobal;
    public bool dontMove;
    public Vector3 targetPos;
    public float targetDist;
    public float disableUntil;
    public Timer getTimer;
    public float forceHelpUntil;
    public bool testHelp;

    [Space(20)]
    public GameObject baloonCreatePrefab;
    public GameObject baloonCreate;
    public PrefabGenerator baloonCreate_PGen;

    [Space(10)]
    public bool baloon_AlsoWhenCaged = true;
    public Caged caged;
    public bool caged_NotOverThumbsUp = true;
    public float caged_NotOverThumbsUp_Persist_TimeLeft;
    public float caged_NotOverThumbsUp_Persist_Duration = 2f;

    [Space(10)]
    public bool baloon_AlsoWhenKeepDist = true;
    public float keepingDist_BaloonChance = 0.3f;
    public float maxBaloonPlayerDist = 6f;

    [Space(20)]
    public bool getWaitAreas;

    public virtual void Start()
    {
        // The balloon prefab is loaded from Resources; if the load gives null, no balloon is ever
        // shown.
        baloonCreatePrefab = (GameObject)Resources.Load("Prefabs/GUI/Baloons/For Cat/Baloon Help Create_Cat", typeof(GameObject));

        StartCoroutine(GetWaitAreas());

        // A timer interval of zero is replaced with a default of 5.
        if (getTimer.every == 0)
        {
            getTimer.every = 5;
        }

        GetPlayer();

        pickedRB = (PickableRigidbody)transform.parent.GetComponentInChildren(typeof(PickableRigidbody));
        pickRB = (PickUpRigidbody)transform.parent.GetComponentInChildren(typeof(PickUpRigidbody));

        frameGroups = (UVFrameGroups)transform.parent.GetComponentInChildren(typeof(UVFrameGroups));
        movementAI = (MovementAI)transform.parent.GetComponentInChildren(typeof(MovementAI));
        catFollowOrder = (CatFollowOrder)transform.parent.GetComponentInChildren(typeof(CatFollowOrder));
        animationComponent = transform.parent.GetComponentInChildren<Animation>();
        faceAnim = transform.parent.GetComponentInChildren<FaceAnim>();
        caged = transform.parent.GetComponent<Caged>();
    }

    /// <summary>
    /// Asking for help can be forced from outside for a number of seconds; Update checks this
    /// window after the area tests.
    /// </summary>
    public virtual void ForceHelpDuration(float duration)
    {
        forceHelpUntil = Time.time + duration;
    }

    public virtual System.Collections.IEnumerator GetWaitAreas()
    {
        // The one-second wait lets every WaitProsperoArea in the scene start before the search
        // runs.
        yield return new WaitForSeconds(1f);

        WaitProsperoArea[] allSceneWaitAreas = UnityEngine.Object.FindObjectsOfType<WaitProsperoArea>();
        UnityScript.Lang.Array allWaitProspero = new UnityScript.Lang.Array();

        for (int n = 0; n < allSceneWaitAreas.Length; n++)
        {
            for (int m = 0; m < allSceneWaitAreas[n].waitArea.Length; m++)
            {
                WaitProspero thisWaitArea = allSceneWaitAreas[n].waitArea[m];

                // Entries without useCenter are dropped, and the component's own waitArea array is
                // replaced by what the scene provides.
                if (thisWaitArea.useCenter != null)
                {
                    allWaitProspero.Add(thisWaitArea);
                }
            }
        }

        waitArea = (WaitProspero[])allWaitProspero.ToBuiltin(typeof(WaitProspero));
    }

    public virtual void GetPlayer()
    {
        GameObject playerGObj = GameObject.FindGameObjectWithTag(playerTag);

        if (playerGObj != null)
        {
            prospero = playerGObj.transform;
        }
    }

    public virtual void Update()
    {
        // Inspector one-shot flags: each runs its action once and clears itself.
        if (getWaitAreas)
        {
            StartCoroutine(GetWaitAreas());
            getWaitAreas = false;
        }

        if (testHelp)
        {
            ForceHelpDuration(1f);
            testHelp = false;
        }

        getTimer.Update();

        // On each timer tick the player reference and the area list are refreshed, and the
        // disable-object search below can run.
        if (getTimer.current)
        {
            if (prospero == null)
            {
                GetPlayer();
            }

            StartCoroutine(GetWaitAreas());
        }

        activateAnimation.Update();
        needsHelp.Update();

        // targetDist is recomputed further down, so this comparison uses the previous frame's
        // distance.
        if (targetDist > askHelpDistance)
        {
            needsHelp.current = true;
        }
        else
        {
            needsHelp.current = false;
        }

        // The mouth returns to its normal frame as soon as help is no longer needed.
        if (needsHelp.toggledFalse && mouthOpen)
        {
            frameGroups.SetFrame("Mouth", "Normal");
            mouthOpen = false;
        }

        Color color = new Color();

        // Without a CatFollowOrder the target is the player; otherwise the follow order's target
        // is used.
        if (prospero != null && catFollowOrder == null)
        {
            targetPos = prospero.position;

            color = Color.blue;
        }
        else
        {
            if (catFollowOrder != null && catFollowOrder.currentTargetPos != null)
            {
                targetPos = catFollowOrder.currentTargetPos;
                color = Color.red;
            }
        }

        if (debug)
        {
            DebugUtility.DrawArrow(transform.position, targetPos - transform.position, color);
        }

        targetDist = Vector3.Distance(transform.position, targetPos);

        Vector3 prevCenter = new Vector3();

        // These flags are cleared each frame and then set again as an OR over all areas.
        activateAnimation.current = false;
        catInWaitAreaGlobal = false;
        catInHelpAreaGlobal = false;
        dontMove = false;

        // While disableUntil lies in the future, no area is tested, so the cat moves freely and
        // shows no area-based help.
        if (Time.time >= disableUntil)
        {

            for (int n = 0; n < waitArea.Length; n++)
            {
                // An area whose centre was destroyed triggers a fresh search, and the remaining
                // areas are skipped this frame.
                if (waitArea[n].useCenter == null)
                {
                    StartCoroutine(GetWaitAreas());
                    break;
                }

                prevCenter = waitArea[n].waitBounds.center;

                if (waitArea[n].useCenter != null)
                {
                    waitArea[n].waitBounds.center = prevCenter + waitArea[n].useCenter.position;
                }

                waitArea[n].catInWaitArea = waitArea[n].waitBounds.Contains(transform.position);

                waitArea[n].waitBounds.center = prevCenter;

                if (!catInWaitAreaGlobal)
                {
                    catInWaitAreaGlobal = waitArea[n].catInWaitArea;
                }

                prevCenter = waitArea[n].helpAnimBounds.center;

                if (waitArea[n].useCenter != null)
                {
                    waitArea[n].helpAnimBounds.center = prevCenter + waitArea[n].useCenter.position;
                }

                waitArea[n].catInHelpArea = waitArea[n].helpAnimBounds.Contains(transform.position);

                waitArea[n].helpAnimBounds.center = prevCenter;

                if (!catInHelpAreaGlobal)
                {
                    catInHelpAreaGlobal = waitArea[n].catInHelpArea;
                }

                waitArea[n].charOnFollowArea = false;

                // Follow boxes are tested against the target's position, not the cat's; the first
                // box that contains it ends the loop.
                for (int i = 0; i < waitArea[n].followProsperoOn.Length; i++)
                {
                    prevCenter = waitArea[n].followProsperoOn[i].center;

                    if (waitArea[n].useCenter != null)
                    {
                        waitArea[n].followProsperoOn[i].center = prevCenter + waitArea[n].useCenter.position;
                    }

                    waitArea[n].charOnFollowArea = waitArea[n].followProsperoOn[i].Contains(targetPos);

                    waitArea[n].followProsperoOn[i].center = prevCenter;

                    if (waitArea[n].charOnFollowArea)
                    {
                        break;
                    }
                }

                if (prospero != null && waitArea[n].catInWaitArea)
                {
                    // The wait box centre is moved to world x to act as the dividing line between
                    // sides.
                    float executionTestX = waitArea[n].waitBounds.center.x;

                    if (waitArea[n].useCenter != null)
                    {
                        executionTestX += waitArea[n].useCenter.position.x;
                    }

                    float catSideToWaitArea = Mathf.Sign(executionTestX - transform.position.x);
                    float prosperoSideToWaitArea = Mathf.Sign(executionTestX - prospero.position.x);

                    float catSideToTargetPosition = Mathf.Sign(executionTestX - targetPos.x);

                    // The cat holds still if the target is on the other side of that line, or on
                    // the same side but outside every follow box. Example: centre x=10, cat x=8
                    // and target x=14 give signs +1 and -1, so the cat stays.
                    if ((!waitArea[n].charOnFollowArea && catSideToWaitArea == catSideToTargetPosition) || catSideToWaitArea != catSideToTargetPosition)
                    {
                        dontMove = true;
                    }
                }

                // The disable object is searched only on timer ticks and only until one is found.
                if (getTimer.current && waitArea[n].disableObj == null)
                {
                    waitArea[n].GetDisableObj();
                }

                // If that object is inside this area's disable box, all area tests pause for 0.5
                // s.
                if (waitArea[n].HasDisableObj(transform))
                {
                    disableUntil = Time.time + 0.5f;
                }

            }
        }

        // A forced help window overrides the area results, and anything the cat is holding is
        // dropped each frame.
        if (Time.time < forceHelpUntil)
        {
            dontMove = true;
            needsHelp.current = true;
            catInHelpAreaGlobal = true;

            if (pickRB != null)
            {
                pickRB.Drop();
            }
        }

        if (dontMove)
        {
            // Each frame that holds still pushes disableUntil 0.5 s past now, so movement stays
            // disabled until 0.5 s after the last such frame.
            movementAI.disableUntil = Time.time + 0.5f;

            // The help animation needs a held cat that is far from its target, inside a help box
            // and not being carried.
            if (needsHelp.current && catInHelpAreaGlobal && !pickedRB.beingPicked.current)
            {
                activateAnimation.current = true;
            }
        }

        float desiredAnimationWeight = 0;

        bool doBaloon = baloon_AlsoWhenCaged && caged != null && caged.isCaged;


        bool doBaloonKeepDist = baloon_AlsoWhenKeepDist && movementAI != null && movementAI.keepingDist;

        // While the object picking up the cat has delayed health audio queued, the timer is
        // refilled. Once the queue empties, the caged balloon comes back after
        // caged_NotOverThumbsUp_Persist_Duration seconds, for example 2.
        if (caged_NotOverThumbsUp)
        {
            if (pickedRB != null &&
                pickedRB.pickingObject != null &&
                pickedRB.pickingObject.health != null &&
                pickedRB.pickingObject.health.healthAudio_DelayedP != null &&
                pickedRB.pickingObject.health.healthAudio_DelayedP.length > 0)
            {
                caged_NotOverThumbsUp_Persist_TimeLeft = caged_NotOverThumbsUp_Persist_Duration;
            }
            else
            {
                caged_NotOverThumbsUp_Persist_TimeLeft -= Time.deltaTime;
            }

            if (caged_NotOverThumbsUp_Persist_TimeLeft > 0)
            {
                doBaloon = false;
            }
        }


        bool closePlayer = false;

        // With no player reference closePlayer stays false, so no balloon is shown.
        if (prospero != null)
        {
            closePlayer = Vector3.Distance(transform.position, prospero.position) < maxBaloonPlayerDist;
        }


        if ((activateAnimation.current || doBaloon || doBaloonKeepDist) && closePlayer)
        {
            // The balloon is created once and then reused, shown or hidden as needed.
            if (baloonCreatePrefab != null && baloonCreate == null)
            {
                baloonCreate = Instantiate(baloonCreatePrefab) as GameObject;
                baloonCreate_PGen = baloonCreate.GetComponent<PrefabGenerator>();
            }

            if (baloonCreate != null)
            {
                // The keep-distance chance wins whenever that condition holds, even if a caged or
                // help balloon is also wanted.
                if (doBaloonKeepDist)
                {
                    baloonCreate_PGen.chance = keepingDist_BaloonChance;
                }
                else
                {
                    baloonCreate_PGen.chance = 1f;
                }

                if (!baloonCreate.activeSelf)
                {
                    baloonCreate.SetActive(true);
                }

                // The balloon follows the cat's position every frame while active.
                baloonCreate.transform.position = transform.position;
            }
        }
        else
        {
            if (baloonCreate != null)
            {
                baloonCreate.SetActive(false);
            }
        }


        if (activateAnimation.current)
        {
            animationComponent[askHelpAnim.name].enabled = true;
            desiredAnimationWeight = 1;
            animationComponent[askHelpAnim.name].layer = layer;
            if (frameGroups != null)
            {
                MouthUVAnimation();
            }
        }
        else
        {
            desiredAnimationWeight = 0;
        }

        // The clip is switched fully off only once the cat is outside every wait box and the
        // weight has faded below 0.1.
        if (!catInWaitAreaGlobal && animationComponent[askHelpAnim.name].weight < 0.1f)
        {
            animationComponent[askHelpAnim.name].weight = 0;
            animationComponent[askHelpAnim.name].enabled = false;
        }

        // This blends toward the target weight by Time.deltaTime * blendSpeed of the remaining
        // gap. Example: at 60 fps with blendSpeed 10, about a sixth of the gap closes each frame.
        animationComponent[askHelpAnim.name].weight = Mathf.Lerp(animationComponent[askHelpAnim.name].weight, desiredAnimationWeight, Time.deltaTime * blendSpeed);

        // Resets the mouth on the frame the help animation turns off.
        if (frameGroups != null && activateAnimation.toggledFalse)
        {
            frameGroups.SetFrame("Mouth", "Normal");
        }
    }

    public virtual void OnDrawGizmosSelected()
    {
    }

    public virtual void MouthUVAnimation()
    {
        // Mouth animation is left to FaceAnim and does nothing if there is none.
        if (faceAnim != null)
        {
            faceAnim.MouthUVAnimation();
        }
    }
}
