/*
 * Drives a character's short celebration. A party starts when charSaved goes true or, once
 * PartyTimer has been called, whenever partyTimer fires, and it ends partyDuration seconds after
 * partying last turned on. While partying, the character plays the loop animation, patrols back
 * and forth around its position, shows a happy mouth frame, spawns a thanks balloon on a timer and
 * presses jump on a fixed rhythm. Start fills isGrounded, patrol and frameGroups from the parent's
 * children, and patrol is later used without a null check.
 */
using System;

using Boo.Lang;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class CharacterParty : MonoBehaviour
{
    public PlayLoopAnimation partyAnimation;
    public UVFrameGroups frameGroups;
    public p isGrounded;
    public JumpSwim jumpSwim;
    public MovementAI movementAI;

    public ControllerInput controller;

    [Space(30f)] public ToggleBoolean partying;
    [Space(30f)] public PatrolAI patrol;
    public Vector2 patrolStayTime;

    [Space(30f)] public float partyRange = 3;
    public float jumpEvery;

    [Space(30f)] public float safeCheckEvery = 1;
    public float safeCheckTime;

    [Space(30f)] public float partyDuration = 1.5f;
    public ToggleBoolean charSaved;

    [Space(30f)] public GameObject thanksBaloon;
    public Timer thanksBaloonTimer;

    [Space(30f)] public bool usePartyTimer;
    public Timer partyTimer;
    public float partyTimer_Every = 5;
    public float partyTimer_Randomize = 8;


    /// <summary>
    /// Turns on the periodic party trigger. The first firing lands at a random moment within
    /// partyTimer_Randomize seconds: Randomize 8 at Time.time 20 gives a next value between 20 and
    /// 28.
    /// </summary>
    public virtual void PartyTimer()
	{
        partyTimer.every = partyTimer_Every;
        partyTimer.randomize = partyTimer_Randomize;
        partyTimer.next = (Time.time + (UnityEngine.Random.value * partyTimer_Randomize));
        usePartyTimer = true;
	}


    public virtual void Start()
	{
	    // Without a parent, these three fields keep their Inspector values.
	    if (base.transform.parent != null)
        {
            isGrounded = (p) (object) base.transform.parent.GetComponentInChildren(typeof (p));
            patrol = (PatrolAI) (object) base.transform.parent.GetComponentInChildren(typeof (PatrolAI));
            frameGroups = base.transform.parent.GetComponentInChildren<UVFrameGroups>();
        }

        if (thanksBaloon == null)
            thanksBaloon = (GameObject) (object) Resources.Load("Prefabs/GUI/Baloons/For Cat/Thanks Baloon_Cat", typeof (GameObject));

        // An interval of zero defaults to two seconds between thanks balloons.
        if (thanksBaloonTimer.every == 0)
            thanksBaloonTimer.every = 2;
	}


    public virtual void Update()
	{
        // if has been signaled,
        // start timer
        if (usePartyTimer)
		{
            partyTimer.Update();
            if (partyTimer.current)
			{
                partying.current = true;
            }

        }



        // partying is set before partying.Update() runs, so that Update sees the new value on this
        // same frame.
        if (charSaved.toggledTrue) partying.current = true;

        charSaved.Update();
        partying.Update();


        // Example: if partying turned on at 10.0 with partyDuration 1.5, it is switched off,
        // together with charSaved, on the first frame after 11.5.
        if (Time.time > partying.toggledTrueTime + partyDuration)
        {
            partying.current = false;
            charSaved.current = false;
        }

        if (partying.toggledTrue)
        {
            partyAnimation.animationPlay.current = true;
            patrol.enablePatrol = true;

            patrol.stayTime = patrolStayTime;
            // The two patrol points straddle the current x position; a partyRange of 3 puts them
            // 1.5 units to each side.
            patrol.points = new Vector3[2];
            patrol.points[0] = transform.position + new Vector3(-partyRange*0.5f, 0, 0);
            patrol.points[1] = transform.position + new Vector3(partyRange*0.5f, 0, 0);

            movementAI.enableMovement = true;
        }

        if (partying.toggledFalse)
        {
            partyAnimation.animationPlay.current = false;
            patrol.enablePatrol = false;

            if (frameGroups != null) frameGroups.SetFrame("Mouth", "Normal");
        }



        thanksBaloonTimer.Update();
        if (partying.current)
        {
            if (frameGroups != null) frameGroups.SetFrame("Mouth", "Happy");

            if (thanksBaloon != null && thanksBaloonTimer.current)
            {
                GameObject newBaloon = Instantiate(thanksBaloon);
                newBaloon.transform.position = transform.position;
                PropAttach attach = newBaloon.GetComponent<PropAttach>();
                attach.FindBoneForChar(transform);
            }
        }


        // The else binds to the inner if, so B is released only while partying and not due to
        // jump, and after partying ends B keeps its last state. Example: jumpEvery 2 presses B
        // during the first 0.1 s of every 2-second window while grounded.
        if (partying.current)
            if (isGrounded.isGrounded && Time.time % jumpEvery < 0.1f)
                controller.inputButtonB.pressed = true;
            else controller.inputButtonB.pressed = false;


        // Every safeCheckEvery seconds, when the character is neither saved nor partying, the loop
        // animation is forced off.
        if (Time.time > safeCheckTime && !charSaved.current)
        {
            if (!partying.current)
                partyAnimation.animationPlay.current = false;

            safeCheckTime = Time.time + safeCheckEvery;
        }

	}


    public virtual void Main()
    {
    }
}
