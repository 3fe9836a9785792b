/*
 * Drives one alpha value, mainAlpha, and applies it each frame to color animations, glows,
 * renderer materials and audio volumes. The value can come from a curve over time, from a smoothed
 * in/out state for a tagged object inside a box, or from both multiplied. It is then forced to
 * zero by several gates: activation, a door state, a trigger state and nearby enemies. Awake can
 * hide renderers, and Update shows them again on its second call. The component can also destroy
 * its object once it has been viewed and then faded out.
 */
using UnityEngine;
using UnityScript.Lang;

//setting / values for the color animations
[System.Serializable]
public class AlphaControl_ColorAnimation {
	/// <summary>
	/// Holds the color animation's original multiply color, captured in Start, which is used as the
	/// fully visible end of the fade.
	/// </summary>
	public Color defColor;
	public ColorAnimation cAnim;
}

// shows / hides things 
[System.Serializable]
public class AlphaControl : MonoBehaviour
{

    public float mainAlpha;

    public bool viewed;

    [Space(20)]
    public AlphaControl_ColorAnimation[] cAnims;
    public GlowItem[] glows;
    public Renderer[] rends;
    /// <summary>
    /// Filled at runtime by GetRend and faded together with rends.
    /// </summary>
    public Array rendsArray;

    public float audioMainMultiply = 1;
    public AudioSource[] audioSources;


    //animation
    [Space(40)]
    public bool animate;
    public AnimationCurve curve;
    public float startTime;
    public bool dontSetStartTimeOnStart;
    public bool playAgain;
    public float animSpeed = 1;

    [Space(20)]
    public bool dontControlOutsideAnimation;
    public bool dontControl;

    //bounds
    [Space(40)]
    public bool useBounds;
    public Bounds bounds;
    public float delay;
    /// <summary>
    /// Counts down while the object is in the box; the object only counts as inside after it has
    /// stayed there for delay seconds.
    /// </summary>
    public float delay_TimeLeft;
    public Transform boundsCenter;

    public ToggleBoolean inBounds;
    public string checkTag = "Player";
    public Timer getTimer;
    public GameObject checkObj;

    public FloatLerp lerpAlpha;


    [Space(20)]
    public float boundsTimeLimit;
    public bool timeOut;

    //destroy on unview
    [Space(20)]
    public bool viewOnlyOnce;
    public bool destroyNow;

    [Space(20)]
    public bool needsActivate;
    public bool activated;
    public Bounds activateBounds;

    [Space(20)]
    public OpenDoor doorActivate;
    public DoorState activateWhen;

    [Space(20)]
    public Trigger triggerActivate;
    public TriggerState activateWhen_Trigger;

    [Space(20)]
    public bool boundsRequire_Ride;
    public bool boundsRequire_NotRide;
    public Ride ride;

    [Space(20)]
    public bool forceHideFirstFrame;
    public bool unHide;


    //no enemy bounds
    [Space(20)]
    public Bounds noEnemyBounds;
    public GameObject[] enemies;
    public string enemyTag = "Enemy";
    public bool enemyFound;


    //---------------------------------

    //GET
    public virtual void GetObj()
    {
        // The ride component is only looked up when one of the ride requirements is set.
        checkObj = GameObject.FindWithTag(checkTag);
        if (boundsRequire_Ride || boundsRequire_NotRide)
        {
            if (checkObj != null) ride = checkObj.GetComponentInChildren<Ride>();
        }
    }

    public virtual void PlayAgain()
    {
        startTime = Time.time;
        for (int i = 0; i < cAnims.Length; i++)
        {
            cAnims[i].cAnim.startTime = Time.time;
        }
    }

    public virtual void Awake()
    {
        // Renderers are hidden here. Update turns forceHideFirstFrame into unHide on its first
        // call and re-enables them on its second, so they stay hidden through the first rendered
        // frame.
        if (forceHideFirstFrame)
        {
            for (int i = 0; i < rends.Length; i++)
            {
                rends[i].enabled = false;
            }
            for (int i = 0; i < cAnims.Length; i++)
            {
                if (cAnims[i].cAnim.rend == null) cAnims[i].cAnim.GetRend();
                cAnims[i].cAnim.rend.enabled = false;
            }
        }

    }

    public virtual void Start()
    {

        //SETUP modifier default color
        for (int i = 0; i < cAnims.Length; i++)
        {
            cAnims[i].defColor = cAnims[i].cAnim.multiplyColor;
        }

        //SETUP glow
        for (int i = 0; i < glows.Length; i++)
        {
            // Glows are switched to manual fade so that the color written below takes effect.
            glows[i].manualFade = true;
        }

        if (!dontSetStartTimeOnStart) startTime = Time.time;

        if (checkObj == null) GetObj();

        // A zero timer interval defaults to one second, and a zero lerp speed defaults to 5.
        if (getTimer.every == 0) getTimer.every = 1f;
        if (lerpAlpha.speed == 0) lerpAlpha.speed = 5f;
        delay_TimeLeft = delay;
    }

    public virtual void GetRend(Renderer newRend)
    {
        if (rendsArray == null) rendsArray = new Array();
        rendsArray.Add(newRend);
    }

    public virtual void Update()
    {

        if (unHide)
        {
            unHide = false;
            for (int i = 0; i < rends.Length; i++)
            {
                rends[i].enabled = true;
            }
            for (int i = 0; i < cAnims.Length; i++)
            {
                cAnims[i].cAnim.rend.enabled = true;
            }
        }

        if (forceHideFirstFrame)
        {
            unHide = true;
            forceHideFirstFrame = false;
        }


        getTimer.Update();
        if (getTimer.current)
        {
            // Lookups are retried on the timer tick while the object, or a required ride, is still
            // missing.
            if (checkObj == null || ((boundsRequire_Ride || boundsRequire_NotRide) && ride == null))
            {
                GetObj();
            }
        }

        if (playAgain)
        {
            playAgain = false;
            startTime = Time.time;
        }

        // Boxes are measured relative to boundsCenter, or to the world origin when none is set.
        Vector3 pos = Vector3.zero;
        if (boundsCenter != null) pos = boundsCenter.position;


        if (activated || !needsActivate)
        {
            if (animate)
            {
                // The curve is sampled at the elapsed time times animSpeed. For example, 2 seconds
                // at speed 0.5 reads the curve at 1.
                mainAlpha = curve.Evaluate((Time.time - startTime) * animSpeed);
            }

            if (useBounds)
            {
                if (checkObj != null)
                {
                    bool check = false;
                    check = bounds.Contains(checkObj.transform.position - pos);
                    if (boundsRequire_Ride && ride != null && !ride.ride.current) check = false;
                    if (boundsRequire_NotRide && ride != null && ride.ride.current) check = false;
                    // enemyFound still holds the previous frame's result here, because it is reset
                    // and recomputed further down. Leaving the box or seeing an enemy resets the
                    // countdown to the full delay.
                    if (check && !enemyFound) delay_TimeLeft -= Time.deltaTime;
                    else delay_TimeLeft = delay;
                    // The test is strict, so even with delay 0 the object only counts as inside
                    // once a frame's deltaTime has been subtracted.
                    inBounds.current = delay_TimeLeft < 0;
                }


                inBounds.Update();

                if (inBounds.current && !timeOut)
                {

                    lerpAlpha.target = 1;
                }
                else
                {
                    lerpAlpha.target = 0;
                }

                if (!animate)
                {
                    mainAlpha = lerpAlpha.current;
                }
                else
                {
                    // While animating, the curve value is scaled by the bounds fade, so both must
                    // be high for the object to show.
                    mainAlpha *= lerpAlpha.current;
                }

                if (boundsTimeLimit > 0)
                {
                    if (inBounds.current)
                    {
                        // When boundsTimeLimit is set, staying inside longer than that since
                        // entering makes the object hide. Leaving the box clears the timeout.
                        if (Time.time > inBounds.toggledTrueTime + boundsTimeLimit)
                        {
                            timeOut = true;
                        }
                    }
                }
                if (inBounds.toggledFalse) timeOut = false;

                if (viewed && viewOnlyOnce)
                {
                    // Once the object has been seen at over 0.9 alpha, leaving the box marks it
                    // for destruction when viewOnlyOnce is set.
                    if (inBounds.toggledFalse) destroyNow = true; ;
                }
            }
        }

        enemyFound = false;
        // The enemy check only runs when the box has a positive x size. It comes after the target
        // was set above, so an enemy inside overrides the fade target to 0.
        if (noEnemyBounds.size.x > 0)
        {
            if (getTimer.current) GetEnemies();
            if (enemies != null)
            {
                for (int i = 0; i < enemies.Length; i++) {
                    if (enemies[i] == null) continue;

                    if (noEnemyBounds.Contains(enemies[i].transform.position - pos))
                    {
                        lerpAlpha.target = 0;
                        enemyFound = true;
                        break;
                    }
                }
            }
        }

        // The lerp steps only after every rule has set its target, so the value shown this frame
        // already follows this frame's decision.
        lerpAlpha.Lerp();

        if (needsActivate)
        {
            // Until activateBounds is entered, the alpha is held at 0. Activation is never cleared
            // afterwards.
            if (!activated) mainAlpha = 0;
            if (checkObj != null)
            {
                if (activateBounds.Contains(checkObj.transform.position - pos)) activated = true;
            }
        }

        if (doorActivate != null)
        {
            if (activateWhen == DoorState.Open)
            {
                // A door or trigger in the wrong state forces zero after all the other rules have
                // run, so it wins over them.
                if (!doorActivate.alreadyOpened) mainAlpha = 0;
            }
            if (activateWhen == DoorState.Close)
            {
                if (doorActivate.alreadyOpened) mainAlpha = 0;
            }
        }

        if (triggerActivate != null)
        {
            if (activateWhen_Trigger == TriggerState.On)
            {
                if (!triggerActivate.stepped.current) mainAlpha = 0;
            }
            if (activateWhen_Trigger == TriggerState.Off)
            {
                if (triggerActivate.stepped.current) mainAlpha = 0;
            }
        }

        if (destroyNow)
        {
            // The object is destroyed only once it has faded below 0.1, so it disappears after the
            // fade-out rather than at once.
            if (mainAlpha < 0.1f) Destroy(gameObject);
        }
        if (mainAlpha > 0.9f) viewed = true;



        dontControl = false;
        if (animate)
        {
            if (dontControlOutsideAnimation)
            {
                // Once Time.time is past startTime plus the time of the curve's last key, nothing
                // below is written, so other code can set these values.
                if (Time.time > startTime + curve.keys[curve.keys.Length - 1].time)
                {
                    dontControl = true;
                }
            }
        }


        if (!dontControl)
        {
            for (int i = 0; i < cAnims.Length; i++)
            {
                // Only alpha changes: the lerp runs from defColor with zero alpha to defColor. For
                // example, defColor alpha 1 with mainAlpha 0.5 gives alpha 0.5 at the same RGB.
                cAnims[i].cAnim.multiplyColor = Color.Lerp(cAnims[i].defColor * new Color(1, 1, 1, 0), cAnims[i].defColor, mainAlpha);
            }

            for (int i = 0; i < glows.Length; i++)
            {
                glows[i].color = Color.Lerp(glows[i].startColor * new Color(1, 1, 1, 0), glows[i].startColor, mainAlpha);
            }

            for (int i = 0; i < rends.Length; i++)
            {
                if (rends[i] == null) continue;
                // Reading Renderer.material gives each renderer its own material instance, so
                // fading one renderer leaves others that share the material unchanged.
                Color c = rends[i].material.color;
                c.a = mainAlpha;
                rends[i].material.color = c;
            }

            if (rendsArray != null)
            {
                for (int i = 0; i < rendsArray.length; i++)
                {
                    // The UnityScript Array stores items untyped, so each one is cast back to
                    // Renderer.
                    Renderer r = (Renderer)rendsArray[i];
                    
                    
                    Color c = r.material.color;
                    c.a = mainAlpha;
                    r.material.color = c;
                }
            }

            for (int i = 0; i < audioSources.Length; i++)
            {
                audioSources[i].volume = mainAlpha * audioMainMultiply;
            }
            
            
        }
    }

    public virtual void GetEnemies()
    {
        enemies = GameObject.FindGameObjectsWithTag(enemyTag);
    }

    public virtual void OnDrawGizmosSelected()
    {


    }
}
