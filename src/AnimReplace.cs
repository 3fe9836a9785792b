/*
 * Swaps animation clips on nearby tagged characters, then removes itself. Update polls getTimer,
 * and each time it fires SearchAndApply gets every object with searchTag. For each one within
 * radius that has an Animation component, it finds the idle, run, jump, attack and hurt components
 * in that object's children and points them at the replacement clips set here. Each swap adds the
 * new clip to the Animation, silences the old clip's state and then replaces the reference, so the
 * old state is still reachable by its clip's name when it is silenced. Once any object was in
 * range, this GameObject is destroyed, so the swap is done in a single pass.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class AnimReplace : MonoBehaviour
{
    /// <summary>
    /// Targets are objects with this tag whose distance from this object is strictly less than
    /// radius.
    /// </summary>
    public string searchTag;
    public float radius;

    [Space(30f)]
    public Timer getTimer;

    [Space(30f)]
    public AnimationClip newIdleAnimationClip;

    [Space(15f)]
    public AnimationClip newRunAnimationClip;

    [Space(15f)]
    public AnimationClip newJumpUpAnimationClip;
    public AnimationClip newFallDownAnimationClip;
    public AnimationClip newLandAnimationClip;

    [Space(15f)]
    public AnimationClip newAttackAnim;
    public bool changeApplyForceTime;
    public float newApplyForceTime;

    [Space(15f)]
    public AnimationClip newHurtAnim;
    public AudioClip[] hurtReplaceSounds;

    public virtual void Start()
    {
        // The first search becomes due 0.01 seconds after start, with a short starting interval
        // that Update then stretches.
        getTimer.every = 0.05f;
        getTimer.next = Time.time + 0.01f;
    }

    public virtual void Update()
    {
        getTimer.Update();
        if (getTimer.current)
        {
            // Each firing moves the interval 0.5 toward a cap of 5: 0.05, 0.55, 1.05 and so on,
            // reaching 5 after ten firings, so searches are frequent at first and then rare.
            getTimer.every = Mathf.MoveTowards(getTimer.every, 5, 0.5f);
            SearchAndApply();
        }
    }

    public virtual void SearchAndApply()
    {
        var allRelevant = GameObject.FindGameObjectsWithTag(searchTag);
        var foundAny = false;
        for (var i = 0; i < allRelevant.Length; i++)
        {
            var distance = Vector3.Distance(transform.position, allRelevant[i].transform.position);
            // An in-range object sets foundAny even if it has no Animation component, so it still
            // leads to this object being destroyed at the end.
            if (!(distance < radius)) continue;
            foundAny = true;
            Animation anim = allRelevant[i].GetComponent<Animation>();
            if (anim != null)
            {
                // Replace idle anim
                var idleCo = allRelevant[i].GetComponentInChildren<IdleAnimation>();
                if (newIdleAnimationClip != null && idleCo != null)
                {
                    // AddClip registers the new clip under its own name. The old clip's state is
                    // then looked up by the old clip's name, so these steps must run before the
                    // component's reference is replaced.
                    anim.AddClip(newIdleAnimationClip, newIdleAnimationClip.name);
                    // Turn off all idle anims at start
                    anim[idleCo.idleAnimation.name].weight = 0;
                    // Zero weight plus disabled keeps the old state from blending into the pose
                    // now that it is no longer the component's clip.
                    anim[idleCo.idleAnimation.name].enabled = false;
                    // Set relevant anim
                    idleCo.idleAnimation = newIdleAnimationClip;
                }

                // Replace move anim
                SideMovementAnimation sideCo = allRelevant[i].GetComponentInChildren<SideMovementAnimation>();
                if (sideCo != null && newRunAnimationClip != null)
                {
                    anim.AddClip(newRunAnimationClip, newRunAnimationClip.name);
                    // Turn off all run anims at start
                    anim[sideCo.runAnimation.name].weight = 0;
                    anim[sideCo.runAnimation.name].enabled = false;
                    // Set relevant anim 
                    sideCo.runAnimation = newRunAnimationClip;
                }

                // Replace jump anims
                var jumpCo = allRelevant[i].GetComponentInChildren<JumpSwimAnimation>();
                // Each of the three jump clips is replaced on its own, so a null replacement
                // leaves that phase's original clip in place.
                if (jumpCo != null)
                {
                    if (newJumpUpAnimationClip != null)
                    {
                        anim.AddClip(newJumpUpAnimationClip, newJumpUpAnimationClip.name);

                        // Turn off all jump up anims at start
                        anim[jumpCo.jumpUpAnimation.name].weight = 0;
                        anim[jumpCo.jumpUpAnimation.name].enabled = false;

                        // Set relevant anim 
                        jumpCo.jumpUpAnimation = newJumpUpAnimationClip;
                    }

                    if (newFallDownAnimationClip != null)
                    {
                        anim.AddClip(newFallDownAnimationClip, newFallDownAnimationClip.name);

                        // Turn off all fall down anims at start
                        anim[jumpCo.fallDownAnimation.name].weight = 0;
                        anim[jumpCo.fallDownAnimation.name].enabled = false;

                        // Set relevant anim 
                        jumpCo.fallDownAnimation = newFallDownAnimationClip;
                    }

                    if (newLandAnimationClip != null)
                    {
                        anim.AddClip(newLandAnimationClip, newLandAnimationClip.name);

                        // Turn off all land anims at start
                        anim[jumpCo.landAnimation.name].weight = 0;
                        anim[jumpCo.landAnimation.name].enabled = false;

                        // Set relevant anim 
                        jumpCo.landAnimation = newLandAnimationClip;
                    }
                }

                // Replace attack anim 
                var attackCo = allRelevant[i].GetComponentInChildren<MeleeAttackSimple>();
                if (attackCo != null && newAttackAnim != null)
                {
                    anim.AddClip(newAttackAnim, newAttackAnim.name);

                    // Turn off all attack anims at start
                    anim[attackCo.attackAnimation.stillAnimation.name].weight = 0;
                    anim[attackCo.attackAnimation.stillAnimation.name].enabled = false;

                    // Set relevant anim 
                    attackCo.attackAnimation.stillAnimation = newAttackAnim;

                    // If changeApplyForceTime is off, the target keeps its own applyForceTime,
                    // even when newApplyForceTime is 0.
                    if (changeApplyForceTime) attackCo.applyForceTime = newApplyForceTime;
                }

                // Replace hurt anim 
                var hurtCo = allRelevant[i].GetComponentInChildren<Hurt>();
                if (hurtCo != null && newHurtAnim != null)
                {
                    anim.AddClip(newHurtAnim, newHurtAnim.name);

                    // Turn off all hurt anims at start
                    anim[hurtCo.hurtClip.name].weight = 0;
                    anim[hurtCo.hurtClip.name].enabled = false;

                    // Set relevant anim 
                    hurtCo.hurtClip = newHurtAnim;

                    // The Length check keeps the modulo below from dividing by zero.
                    if (!RuntimeServices.EqualityOperator(hurtReplaceSounds, null) &&
                        !RuntimeServices.EqualityOperator(hurtCo.hurtSounds, null) &&
                        hurtReplaceSounds.Length > 0)
                    {
                        var soundIndex = 0;
                        // Replacement sounds are dealt round-robin across the target's hurt
                        // sounds. With 3 targets and 2 replacements, the sources get replacements
                        // 0, 1, 0. Replacements beyond the number of sources go unused.
                        for (var j = 0; j < hurtCo.hurtSounds.Length; j++)
                        {
                            hurtCo.hurtSounds[j].clip = hurtReplaceSounds[soundIndex];
                            soundIndex += 1;
                            soundIndex %= hurtReplaceSounds.Length;
                        }
                    }
                }
            }

            else
            {
                Debug.Log(gameObject.name + " can't replace anims for " + allRelevant[i].name +
                          " becasue it has no animation component.");
            }
        }

        // Destroying this object stops further searches. If nothing was in range, the search runs
        // again on the next timer firing.
        if (foundAny) Object.Destroy(gameObject);
    }

    public virtual void OnDrawGizmosSelected()
    {
    }

    public virtual void Main()
    {
    }

    public AnimReplace()
    {
    }
}
