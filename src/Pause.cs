/*
 * Freezes and resumes gameplay from a pause button, darkens the screen with a shader lerp, and
 * offers a "go back" question that returns to the island level. Each physics step, FixedUpdate
 * reads the controller and flips the pause toggle. When the toggle turns on, StopGame and
 * StopAudio disable scripts, rigidbodies, animations and sounds and record which ones were already
 * off. When it turns off, UnStopGame and UnstopAudio bring back everything except those recorded
 * items. Both pairs rely on the arrays filled during the stop call, so each stop must come before
 * its matching resume.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;
using Array = UnityScript.Lang.Array;

[System.Serializable]
public class Pause : MonoBehaviour
{
	/// <summary>
	/// Taken from this object in Start; StopAudio and UnstopAudio skip it, so the pause sound still
	/// plays while everything else is silenced.
	/// </summary>
	public AudioSource pauseSound;

    public Renderer overlay;

    public ControllerInput controller;

    public ScreenSpiral spiral;

    public HoldGlobalValues globalValues;

    public Inventory inventory;
    public Transform [] inventoryChildren;
    
    [Space(10f)]
    public Renderer pauseText;
	public Renderer infoText;
    public Renderer info_AButton;

    [Space(50f)]
    public string overlayName = "Overlay";
    public string pauseTextName = "Paused";
	public string info_AButtonName = "Go Back - Pause/A Button Anim Pause";
    public string spiralName = "Screen Spiral";
    public string globalValuesName = "Hold Global Values";
    public string islandLevelName = "Island";
    public string playerTag = "Player";

    /// <summary>
    /// Shader float on the overlay material that receives overlayLerp.current every physics step;
    /// darkenAmount is the target while paused.
    /// </summary>
    public string _propName = "_LerpVal";
    public float darkenAmount = 0.5f;

    [Space(50f)]
    public ToggleBoolean pause;
    public bool stop;
    public FloatLerp overlayLerp;

    /// <summary>
    /// These three lists hold indices into allScripts, allRbs and allAnims, stored as boxed ints,
    /// for items that were already off or kinematic when StopGame ran, so UnStopGame leaves them as
    /// they were.
    /// </summary>
    public Array alreadyDisabled;
    public Array alreadyDisabledAnim;
    public Array alreadyDisabledKinematicRB;
    public bool exitingLevel;
	public bool userPaused;
    /// <summary>
    /// Set by UnStopGame and cleared at the start of the next FixedUpdate pass before the unpause
    /// check, so it reads true only until the following physics step.
    /// </summary>
    public bool unStoppedThisFrame;
    public MonoBehaviour[] allScripts;
    public Rigidbody[] allRbs;
    public Animation[] allAnims;

    [Space(30f)]
    public MonoBehaviour [] cursorComponents;

    [Space(30f)]
    public string[] noPauseNames;

    [Space(30f)]
    public GameObject popupQuestionPrefab;
    public GameObject popupQuestion;
    public InputQuestion popupQuestion_InputQ;

    [Space(30f)]
    public bool popup_GoBack;

	[Space(30f)]
    public AudioSource[] allSounds;

	/// <summary>
	/// Loads the prefab from Resources the first time only and reuses the cached reference after
	/// that. It then asks the controller to gather its touch points again once the popup exists.
	/// </summary>
	public void CreatePopupQuestion()
	{
		if(popupQuestionPrefab == null)
			popupQuestionPrefab = (GameObject)Resources.Load("Prefabs/GUI/Popup Question", typeof(GameObject));

        popupQuestion = Instantiate(popupQuestionPrefab);
        popupQuestion_InputQ = popupQuestion.GetComponent<InputQuestion>();

        if (controller == null)
            GetController();

        if (controller != null)
            controller.GetTouchPoints();
	}

	/// <summary>
	/// Matches by reference against the inspector list; a null list means no script counts as a
	/// cursor component.
	/// </summary>
	public bool IsCursorScript(MonoBehaviour script)
    {
        if (cursorComponents != null)
            foreach (MonoBehaviour i in cursorComponents)
            {
                if (script == i)
                    return true;
            }

        return false;
    }

    void Start()
    {
        pauseSound = GetComponent<AudioSource>();

        // The overlay and pause text are found as named children of the main camera; the A-button
        // info is the only one of these that may be missing.
        overlay = Camera.main.transform.Find(overlayName).GetComponent<Renderer>();
        pauseText = Camera.main.transform.Find(pauseTextName).GetComponent<Renderer>();

		Transform info_AButtonTrans = Camera.main.transform.Find(info_AButtonName);
		if(info_AButtonTrans != null)
			info_AButton = info_AButtonTrans.GetComponent<Renderer>();

        spiral = FindObjectOfType(typeof(ScreenSpiral)) as ScreenSpiral;
        
        pauseText.enabled = false;
        if(info_AButton != null) info_AButton.enabled = false;

        inventory = FindObjectOfType(typeof(Inventory)) as Inventory;
        // Cached once here, so IsInventoryComp only recognises transforms that were under the
        // inventory at Start.
        inventoryChildren = inventory.GetComponentsInChildren<Transform>();

        GameObject getGlobal = GameObject.Find(globalValuesName);
        if(getGlobal != null)
            globalValues = getGlobal.GetComponent(typeof(HoldGlobalValues)) as HoldGlobalValues;

        // A speed of zero is replaced with 15, so the overlay still fades when the inspector
        // leaves it unset.
        if (overlayLerp.speed == 0)
            overlayLerp.speed = 15;

        alreadyDisabledKinematicRB = new Array();
        alreadyDisabled = new Array();
        alreadyDisabledAnim = new Array();
    }
    
    void FixedUpdate()
    {
        // After the go-back flow is cancelled, the popup is destroyed once it reports hidden, and
        // a later A press builds a new one.
        if(!popup_GoBack && popupQuestion_InputQ != null)
        {
            if(popupQuestion_InputQ.hidden)
				Destroy(popupQuestion);
        }

        pause.Update();
        overlayLerp.Lerp();

        // Until a player with a ControllerInput is found, input is ignored, but toggle edges and
        // the overlay fade are still processed below.
        if (controller == null)
            GetController();
        else
        {
            if (exitingLevel)
            {
                // After confirming, the level waits until the spiral's x offset drops below 0.001,
                // then loads the island and asks the global values to place the player there.
                if (spiral.offsetMaterial.offset.x >= 0.001f)
                {
                }
                else
                {
                    SceneManager.LoadScene(islandLevelName);
                    if (globalValues != null)
                        globalValues.setPlayerIslandPos = true;
                }
            }
            else
            {
				//if paused and asking to go back
				if(pause.current && popup_GoBack)
				{
					//confirm
					if(controller.inputButtonA.down)
					{
                        spiral.enabled = true;
                        spiral.offsetMaterial.enabled = true;
                        spiral.open = false;
                        exitingLevel = true;

                        if(popupQuestion_InputQ != null)
                            popupQuestion_InputQ.showingSign.current = false;
					}
					//cancel
					else if( controller.inputButtonB.down || controller.selectButton.down)
					{
						if(popupQuestion_InputQ != null)
							popupQuestion_InputQ.showingSign.current = false;

						popup_GoBack = false;
					}
				}

				else if (controller.startButton.down && !inventory.show.current)
                    pause.current = !pause.current;

                if (pause.current)
                {
					//first screen
					if(!popup_GoBack)
					{
						//pressed button to go back
						if( controller.inputButtonA.down)
						{
							if(popupQuestion_InputQ == null)
								CreatePopupQuestion();

							popupQuestion_InputQ.showingSign.current = true;
							popupQuestion_InputQ.SetTextLine( "go back?" );

							popup_GoBack = true;
						}
					}
                    
                    // Select also arrives here after cancelling a popup, so a single Select press
                    // both closes the question and unpauses.
                    if(controller.selectButton.down)
                        pause.current = false;

					// The "Paused" text stays hidden while the question is shown.
					pauseText.enabled = !popup_GoBack;
                }
            }
        }

        // On the pause edge, the overlay target is set, the UI is shown unless a question is open,
        // and then all scripts, bodies, animations and sounds are frozen.
        if (pause.toggledTrue)
        {
			pauseSound.Play();
			
            Darken();
			
			if(!popup_GoBack)
			{
				pauseText.enabled = true;
	            if(info_AButton != null) info_AButton.enabled = true;
				if(infoText != null) infoText.enabled = true;
			}
			
            StopGame();
			StopAudio();
        }

        unStoppedThisFrame = false;

        // On the unpause edge, the UI and any open question are hidden and popup_GoBack is reset,
        // so the next pause starts on the first screen.
        if (pause.toggledFalse)
        {
            UnDarken();
            pauseText.enabled = false;
            if(info_AButton != null) info_AButton.enabled = false;
			if(infoText != null) infoText.enabled = false;
			
			if(popupQuestion_InputQ != null)
				popupQuestion_InputQ.showingSign.current = false;
			popup_GoBack = false;
			
			UnStopGame();
            UnstopAudio();
        }

        // Written every step so the fade toward the Darken or UnDarken target shows while paused.
        overlay.material.SetFloat(_propName, overlayLerp.current);
    }

    public void Darken()
    {
        overlayLerp.target = darkenAmount;
    }

    public void UnDarken()
    {
        overlayLerp.target = 0;
    }

	public void StopAudio()
	{
		// The array is refreshed only here; UnstopAudio resumes this same set, so sources created
		// during the pause are not unpaused.
		allSounds = FindObjectsOfType<AudioSource>();
		
		for(int i = 0; i < allSounds.Length; i++)
		{
			if(allSounds[i] == pauseSound)
				continue;
			
			allSounds[i].Pause();
		}
	}
	
	public void UnstopAudio()
	{
		for(int i = 0; i < allSounds.Length; i++)
		{
			if(allSounds[i] == pauseSound)
				continue;
			
			allSounds[i].UnPause();
		}
	}

    /// <summary>
    /// Walks the arrays filled by the last StopGame and re-enables every entry whose index is not
    /// in the matching already-disabled list. For example, if alreadyDisabled holds 3,
    /// allScripts[3] stays off and the rest turn back on. Scripts StopGame kept running are set to
    /// enabled again, which changes nothing.
    /// </summary>
    public void UnStopGame()
    {
        stop = false;

        int idNum;
        bool alreadyDis;

        for (idNum = 0; idNum < allScripts.Length; idNum++)
        {
            if (allScripts[idNum] == null)
                continue;

            alreadyDis = false;
            for (int i = 0; i < alreadyDisabled.length; i++)
                if (object.Equals(alreadyDisabled[i], idNum))
                {
                    alreadyDis = true;
                    break;
                }

            if (alreadyDis)
                continue;
            
            allScripts[idNum].enabled = true;
        }

        for (int i = 0; i < allRbs.Length; i++)
        {
            alreadyDis = false;
            for (int j = 0; j < alreadyDisabledKinematicRB.length; j++)
                if (object.Equals(alreadyDisabledKinematicRB[j], i))
                {
                    alreadyDis = true;
                    break;
                }

            if (alreadyDis)
                continue;

            allRbs[i].isKinematic = false;
        }

        for (int i = 0; i < allAnims.Length; i++)
        {
            alreadyDis = false;
            for (int j = 0; j < alreadyDisabledAnim.length; j++)
                if (object.Equals(alreadyDisabledAnim[j], i))
                {
                    alreadyDis = true;
                    break;
                }

            if (alreadyDis)
                continue;

            if (allAnims[i] == null)
                continue;

            allAnims[i].enabled = true;
        }

        unStoppedThisFrame = true;
    }

    public void StopGame()
    {
        // Rigidbodies whose isKinematic already equals this true value are recorded and left
        // alone; the rest are made kinematic so physics stops moving them.
        bool resetThisFrame = true;
        stop = true;

        alreadyDisabled.Clear();

        bool allIdIgnoreThis;
		allIdIgnoreThis = false;
		
        allScripts = FindObjectsOfType<MonoBehaviour>();
        int idNum, i;
        for (idNum = 0; idNum < allScripts.Length; idNum++)
		{
			// Disabled scripts are recorded by their index in allScripts, not by reference, so
			// UnStopGame can leave them off, the ones kept running below too; this only holds
			// while allScripts is the same array StopGame filled, which is why UnStopGame never
			// re-queries it.
			if(allScripts[idNum].enabled == false)
			{
				alreadyDisabled.Push(idNum);
				continue;
			}
			// Scripts this component depends on, UI, sprite and screen effects, menus, the spiral
			// used to leave the level, and cursor components keep running during the pause.
			if(allScripts[idNum] == this
			   || allScripts[idNum] == controller
			   || allScripts[idNum] == globalValues
               || allScripts[idNum] is PreserveAfterSceneChange
				 || allScripts[idNum] is Parent
				 || allScripts[idNum] is SpriteSheetLoop
				 || allScripts[idNum] is SpriteSheetUV
				 || allScripts[idNum] is OffsetFramesAnim
				 || allScripts[idNum] is OffsetFrames
                 || allScripts[idNum] is TouchPoint
				 || allScripts[idNum] is ControllerInput
                 || allScripts[idNum] is TouchPointDialog
                 || allScripts[idNum] is FaceCameraFix
			 	 || allScripts[idNum] is DefaultTransformUpdate
			     || allScripts[idNum] is DefaultTransformLateUpdate
			     || allScripts[idNum] is DefaultTransformFixedUpdate
			  	 || allScripts[idNum] is Inventory
                 || allScripts[idNum] is TriggerAnimation
				 || allScripts[idNum] is AlphaControl
			  	 || allScripts[idNum] is ScreenPosition
			  	 || allScripts[idNum] is OffsetFrames
				 || allScripts[idNum] is OffsetFramesAnim
				 || allScripts[idNum] is ButtonPressAnimation
				 || allScripts[idNum] is DPadAnimation
				 || allScripts[idNum] is ListAnimWeights
			 	 || allScripts[idNum] is ScreenSpiral
			 	 || allScripts[idNum] is OffsetMaterial
			 	 || allScripts[idNum] is GroundAngle
			     || allScripts[idNum] is InputQuestion
			     || allScripts[idNum] is FontMeshArrange
                   || allScripts[idNum] is Death
                      || allScripts[idNum] is Animation
				    || allScripts[idNum] is LoadingText
					|| allScripts[idNum] is StartScreen
					 || allScripts[idNum] is MenuSound
                       || allScripts[idNum] is SaveLoad
					     || allScripts[idNum] is INTRO_Control
                        || allScripts[idNum] is TutorialControl_LVL1
                        || IsCursorScript(allScripts[idNum] as MonoBehaviour))
                continue;
			
			// Any component on the inventory object or its children stays on, so the inventory
			// still works while paused.
			if(IsInventoryComp(allScripts[idNum]) )
				continue;
            
            allIdIgnoreThis = false;
			for(i = 0; i < noPauseNames.Length; i++)
			{
				if(allScripts[idNum].gameObject.name == noPauseNames[i])
				{
                    allIdIgnoreThis = true;
                    break;
				}
			}
			if(allIdIgnoreThis)
				continue;
			
            allScripts[idNum].enabled = false;
        }

        alreadyDisabledKinematicRB.Clear();
        allRbs = FindObjectsOfType<Rigidbody>();
        for (idNum = 0; idNum < allRbs.Length; idNum++)
            if (allRbs[idNum].isKinematic == resetThisFrame)
                alreadyDisabledKinematicRB.Push(idNum);
            else
                allRbs[idNum].isKinematic = true;

        alreadyDisabledAnim.Clear();
        allAnims = FindObjectsOfType<Animation>();
        for (idNum = 0; idNum < allAnims.Length; idNum++)
        {
            // Animations on the inventory object itself, or on objects named in noPauseNames, are
            // skipped and not recorded.
            if(allAnims[idNum].gameObject.GetComponent<Inventory>() != null)
                continue;

            allIdIgnoreThis = false;
			for(i = 0; i < noPauseNames.Length; i++)
			{
				if(allAnims[idNum].gameObject.name == noPauseNames[i])
				{
                    allIdIgnoreThis = true;
                    break;
				}
			}
			if(allIdIgnoreThis)
				continue;
			
			if(allAnims[idNum].enabled == false)
				alreadyDisabledAnim.Push(idNum);
			else
                allAnims[idNum].enabled = false;
        }
    }

    public void GetController()
    {
        // Finds the object tagged as the player and takes the first ControllerInput on it or its
        // children; if none is found, controller stays null and FixedUpdate tries again next step.
        GameObject getCon = GameObject.FindGameObjectWithTag(playerTag);
        if(getCon != null)
            controller = getCon.GetComponentInChildren<ControllerInput>();
    }

	public bool IsInventoryComp(MonoBehaviour comp)
	{
		for(int i = 0; i < inventoryChildren.Length; i++)
			if(comp.transform == inventoryChildren[i])
				return true;
		
		return false;
	}

	/// <summary>
	/// Sets infoText from outside, since Start does not look it up; the pause and unpause edges
	/// then show or hide it.
	/// </summary>
	public void GetInfoTextRend(Renderer setRend)
	{
		infoText = setRend;
	}
	
	public void Main(){}
}
