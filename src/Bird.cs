/*
 * Drives a small ambient creature that idles or flies toward an optional anchor, chirps now and
 * then, and flees once a scare object comes close. Each frame, Update checks the travel limit and
 * handles chirping. It uses getTimer to look up the scare object and the attach target, but only
 * while they are missing. It sets flyAway when the scare object is near, and then either flies
 * along the flyAwayDir heading or moves toward flyTo. The idle, fly and chirp behaviours are
 * driven only by writing their animationPlay.current flags.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class Bird : MonoBehaviour
{
    public AnimationClip flyAnimClip;
    public PlayLoopAnimation idleAnim;
    public PlayLoopAnimation flyAnim;
    public PlayStillAnimation chirpAnim;
    public Transform flyTo;
    public float tDistance;
    public float animDeadZone;
    public float flySpeed;
    public FloatLerp flyCurrentSpeed;
    public float flySinSpeed;
    public float flySinLenght;
    public float moveDeadZone;
    public bool scare;
    public float scareDist;
    public string scareTag;
    public GameObject scareObj;
    public bool flyAway;
    public float flyAwayDir;
    public Timer getTimer;
    public string attachTo;
    public Vector3 attachLocalOffset;
    public GameObject attachObj;
    public bool attachDirectly;
    public float prevXPos;
    public float sidesDeadZone;
    public Timer chirpTimer;
    public Vector3 startPos;
    public float destroyAfterTraveledDist;

    public virtual void FindScareObj()
    {
        scareObj = GameObject.FindGameObjectWithTag(scareTag);
    }

    public virtual void Start()
    {
        // A zero interval counts as unset: the lookup timer defaults to 3, and the chirp timer to
        // 4 with randomize 2.
        if (getTimer.every == 0) getTimer.every = 3;
        if (chirpTimer.every == 0)
        {
            chirpTimer.every = 4;
            chirpTimer.randomize = 2;
        }

        if (flyCurrentSpeed.speed == 0) flyCurrentSpeed.speed = 5;
        startPos = transform.position;
    }

    public virtual void Update()
    {
        // Once the bird is farther than destroyAfterTraveledDist (50 by default) from startPos, it
        // is destroyed; this is what ends a flight away.
        if (!((transform.position - startPos).magnitude <= destroyAfterTraveledDist))
            Object.Destroy(gameObject);
        if (chirpAnim != null)
        {
            // A chirp is requested only while perched, meaning within 0.1 of the target or with no
            // target, and not fleeing. Fleeing clears any chirp request every frame.
            chirpTimer.Update();
            if (chirpTimer.current)
                if (tDistance < 0.1f || flyTo == null)
                    if (!flyAway)
                        chirpAnim.animationPlay.current = true;

            if (flyAway) chirpAnim.animationPlay.current = false;
        }

        getTimer.Update();
        // The lookups by tag and by name run only on timer firings and only while their result is
        // missing, so an object that has been found is not searched for again unless it is
        // destroyed.
        if (getTimer.current)
        {
            if (scare)
                if (scareObj == null)
                    FindScareObj();
            if (attachTo != string.Empty)
                if (attachObj == null)
                    TryToAttach();
        }

        if (scare)
            if (scareObj != null)
            {
                var distance = Vector3.Distance(transform.position, scareObj.transform.position);
                // Inside scareDist the bird starts fleeing. Nothing in this class sets flyAway
                // back to false, so it keeps fleeing until the travel limit destroys it.
                if (!(distance >= scareDist)) flyAway = true;
            }

        // Without flyTo, tDistance keeps its last value.
        if (flyTo != null) tDistance = Vector3.Distance(transform.position, flyTo.position);
        flyCurrentSpeed.Lerp();
        // Speed eases toward flySpeed while away from the target or fleeing, and toward 0 inside
        // moveDeadZone, so the bird slows to a stop on arrival.
        if (tDistance > moveDeadZone || flyAway)
            flyCurrentSpeed.target = flySpeed;
        else
            flyCurrentSpeed.target = 0;
        if (flyAway)
        {
            // Moves along the heading in degrees. At the default 120 and a current speed of 10, x
            // changes by cos(120°)·10 = -5 and y by sin(120°)·10 ≈ 8.66 per second, which is up
            // and to the left.
            var newX =
                transform.position.x +
                Mathf.Cos(flyAwayDir * Mathf.Deg2Rad) * flyCurrentSpeed.current * Time.deltaTime;
            var position = transform.position;
            position.x = newX;
            transform.position = position;
            var newY =
                transform.position.y +
                Mathf.Sin(flyAwayDir * Mathf.Deg2Rad) * flyCurrentSpeed.current * Time.deltaTime;
            var position2 = transform.position;
            position2.y = newY;
            transform.position = position2;
            AddSinWave();
            PlayFlyAnim();
        }
        else
        {
            if (flyTo != null)
            {
                transform.position = Vector3.MoveTowards(transform.position, flyTo.position,
                    Time.deltaTime * flyCurrentSpeed.current);
                AddSinWave();
            }

            if (tDistance < animDeadZone || flyTo == null)
                PlayIdleAnim();
            else
                PlayFlyAnim();
        }
    }

    public virtual void AddSinWave()
    {
        // Turns the heading by up to flySinLenght degrees per second, swinging with time, so the
        // flee path wobbles. Calls made while approaching flyTo also change the heading that a
        // later flee starts from.
        flyAwayDir += Mathf.Sin(Time.time * flySinSpeed) * flySinLenght * Time.deltaTime;
    }

    public virtual void TryToAttach()
    {
        // If the named object isn't found, attachObj stays null and the next getTimer firing tries
        // again. The anchor is a child of the found object, so flyTo follows that object as it
        // moves.
        var friend = GameObject.Find(attachTo);
        if (friend != null)
        {
            attachObj = new GameObject(RuntimeServices.op_Addition(friend.name, " Attach Object"));
            attachObj.transform.parent = friend.transform;
            attachObj.transform.localPosition = attachLocalOffset;
            flyTo = attachObj.transform;
        }
    }

    public virtual void PlayIdleAnim()
    {
        // Both loop behaviours must be assigned, or neither flag is touched.
        if (idleAnim != null && flyAnim != null)
        {
            idleAnim.animationPlay.current = true;
            flyAnim.animationPlay.current = false;
        }
    }

    public virtual void PlayFlyAnim()
    {
        if (idleAnim != null && flyAnim != null)
        {
            idleAnim.animationPlay.current = false;
            flyAnim.animationPlay.current = true;
        }
    }

    public virtual void Main()
    {
    }

    public Bird()
    {
        // Default tuning, including the Player tag as the scare source and a 120 degree flee
        // heading.
        animDeadZone = 0.05f;
        flySpeed = 10;
        flySinSpeed = 2;
        flySinLenght = 5;
        moveDeadZone = 0.15f;
        scare = true;
        scareDist = 2;
        scareTag = "Player";
        flyAwayDir = 120;
        sidesDeadZone = 0.2f;
        destroyAfterTraveledDist = 50;
    }
}
