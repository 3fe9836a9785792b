/*
 * Drives the island level-select screen. A title prompt gives way to a save-slot menu. Once a slot
 * loads, the stick moves a selection across a graph of unlocked levels, and the camera pivot
 * glides to each level's stored position. Update tracks selection changes and the slot-step lock.
 * FixedUpdate runs the menu state machine, where quit and the question_ flags decide what each
 * button means. Confirming a level closes the spiral, waits enterLevelDelay, then loads that
 * level's scene; currentLevel is -1 while no slot is loaded and otherwise indexes levels.
 */
using UnityEngine;

[System.Serializable]
public class IslandLevel
{
	public Vector3 cameraPosition;
	public bool completed;
	public bool catOneSaved;
	public bool catTwoSaved;
	public bool catThreeSaved;
	public string levelNameString;
}
[System.Serializable]
public class StartScreen : MonoBehaviour
{
	/// <summary>
	/// Mirrors gameSelect.currentGame and names the slot that DeleteGame clears.
	/// </summary>
	public int currentGame;
	// 0 = game A
	// 1 = game B
	// 2 = game C
	// Each Game will have it's own save levels
	
	public ControllerInput input;
	public Title titleScript;
	public GameObject pressButtonToStart;
	
	public ScreenSpiral spiral;
	
	public Transform charPos;
	/// <summary>
	/// Looked up by name in Start to find charPos, the point the camera closes in on when a level
	/// is entered.
	/// </summary>
	public string charPosName = "Island Animation Path";
	
	public float disableControllerDurationAtStart = 2.5f;
	// How long to disable controller for. (because animation)
	public float disableControllerDurationOnTransition = 1.0f;
	
	public Transform cameraPivot;
	/// <summary>
	/// Captured in Start from the main camera's local position and subtracted from charPos when
	/// building the entry zoom target.
	/// </summary>
	public Vector3 cameraStartingLocalPos;

	/// <summary>
	/// SmoothDamp's running velocity; it must persist between steps for the damping to stay
	/// continuous.
	/// </summary>
	public Vector3 cameraVelocity;
	public float startLevelZoomBackDistance = 1;
	public float cameraTime = 1;
	
	/// <summary>
	/// -1 means no level selected: Start plays the camera animation and FixedUpdate skips the
	/// level-map branch.
	/// </summary>
	public int currentLevel = -1;
	/// <summary>
	/// Compared with currentLevel each Update to detect a change of selection from any source.
	/// </summary>
	public int previousLevel;
	
	public IslandLevel[] levels;
	
	public Vector3 camTargetPos;

	/// <summary>
	/// Once set, the camera target switches to charPos and the scene loads after
	/// enterLevelTriggerTime, an absolute Time.time value.
	/// </summary>
	public bool enteringLevel;
	public float enterLevelTriggerTime;
	public float enterLevelDelay = 1.0f;
	/// <summary>
	/// True only during the Update in which currentLevel changed; comingFromLevel then holds the
	/// earlier value.
	/// </summary>
	public bool changedLevel;
	public int comingFromLevel;
	public float disableInputAfterLVLChangeDuration = 1.0f;
	
	/// <summary>
	/// These IDs double as indices into levels, so levels needs at least 14 entries; no ID here
	/// uses index 0.
	/// </summary>
	[System.NonSerialized]
	public static int level_Prologue = 1;
	[System.NonSerialized]
	public static int level_Tower = 2;
	[System.NonSerialized]
	public static int level_DarkForest = 3;
	[System.NonSerialized]
	public static int level_LostTemple = 4;
	[System.NonSerialized]
	public static int level_CrossRoads = 5;
	[System.NonSerialized]
	public static int level_DeepLake = 6;
	[System.NonSerialized]
	public static int level_GriffinTower = 7;
	[System.NonSerialized]
	public static int level_Mushrooms = 8;
	[System.NonSerialized]
	public static int level_Mines = 9;
	[System.NonSerialized]
	public static int level_Ruins = 10;
	[System.NonSerialized]
	public static int level_TreeVillage = 11;
	[System.NonSerialized]
	public static int level_PirateShip = 12;
	[System.NonSerialized]
	public static int level_Dragon = 13;
	
	/// <summary>
	/// Pending-question flags: while any is set, CleanPopupQuestion keeps the popup alive and the
	/// buttons answer that question.
	/// </summary>
	public bool question_DeleteGame;
	public bool question_GoBack;
	public bool question_EnterThisLevel;
	public GameSelect gameSelect;
	public bool showGameSelect;
	public float gameSelectDelay = .5f;
	public float gameSelectTime;
	public UVFrameText gameAText;
	public UVFrameText gameBText;
	public UVFrameText gameCText;
	public string gameSelectName = "Game Select";
	/// <summary>
	/// Set after a horizontal slot step so a held stick moves only one slot; Update clears it once
	/// the stick is back inside inputAxisDeadZone.
	/// </summary>
	public bool lockInputAxis;
	public float inputAxisDeadZone = .1f;
	public SaveLoad saveLoad;
	public string saveLoadName = "Save Load";
	public ProsperoIsland prosperoIsland;
	public string prosperoIslandName = "Prospero (Island)";
	
	public AudioSource enterLevelAudio;

	/// <summary>
	/// One-shot requests consumed by FixedUpdate: tP_EnterLevel acts like a confirm press on the
	/// level map, tP_SetGame picks a slot and is reset to -1.
	/// </summary>
	public bool tP_EnterLevel;
	public int tP_SetGame = -1;

	public RescueMoreCats moreCats;

	public AlphaControl invAlpha;
	public float invFadeSpeed = 4;

	[Space(30)]
	public GameObject popupQuestionPrefab;
	public GameObject popupQuestion;
	public InputQuestion popupQuestion_InputQ;

	/// <summary>
	/// Loads the prefab from Resources only when none is assigned, spawns a new popup and caches
	/// its InputQuestion; input.GetTouchPoints runs once the popup exists.
	/// </summary>
	public void CreatePopupQuestion()
	{
		if(popupQuestionPrefab == null)
			popupQuestionPrefab = Resources.Load("Prefabs/GUI/Popup Question", typeof(GameObject)) as GameObject;

		popupQuestion = Instantiate(popupQuestionPrefab) as GameObject;
		popupQuestion_InputQ = popupQuestion.GetComponent<InputQuestion>();
		if(input != null)
			input.GetTouchPoints();
	}
	
	/// <summary>
	/// Both return false when no popup exists, so callers need no null check.
	/// </summary>
	public bool PopupQuestionToggledTrue()
	{
		return (popupQuestion_InputQ != null && popupQuestion_InputQ.showingSign.toggledTrue);
	}

	public bool PopupQuestionToggledFalse()
	{
		return (popupQuestion_InputQ != null && popupQuestion_InputQ.showingSign.toggledFalse);
	}
	
    /// <summary>
    /// Reuses the cached popup or creates one, then shows it with the given text; the answer is
    /// read from button presses in later FixedUpdate steps.
    /// </summary>
    public void BringPopupQuestion( string question ) 
	{
    	if( popupQuestion_InputQ == null )
			CreatePopupQuestion();
		if(popupQuestion_InputQ != null)
		{
			popupQuestion_InputQ.showingSign.current = true;
			popupQuestion_InputQ.SetTextLine( question );
		}
   	}

    public void HidePopupQuestion() 
	{
    	if(popupQuestion_InputQ != null)
	    	popupQuestion_InputQ.showingSign.current = false;
   	}

   	/// <summary>
   	/// Called every FixedUpdate outside quit mode. The popup is destroyed only when no question or
   	/// quit is pending and it reports hidden; BringPopupQuestion then builds a new one on next use.
   	/// </summary>
   	public void CleanPopupQuestion()
   	{
		if( popupQuestion_InputQ != null)
			if( !quit && !question_DeleteGame && !question_EnterThisLevel && !question_GoBack && popupQuestion_InputQ.hidden)
				Destroy( popupQuestion );
   	}

	/// <summary>
	/// GameObject.Find returns null when no object has that name, so the GetComponent call then
	/// throws.
	/// </summary>
	public void FindSaveLoad()
	{
		saveLoad = GameObject.Find(saveLoadName).GetComponent<SaveLoad>();
	}
	
	/// <summary>
	/// Unlocks form a graph, not a line: a level opens when its parent is completed. Both DeepLake
	/// and GriffinTower open from CrossRoads, and Mines, TreeVillage and PirateShip all open from
	/// Mushrooms. Prologue is always open, and any other ID, including -1, gives false.
	/// </summary>
	public bool IsLevelAvailable( int levelID )
	{
		if(levelID == level_Prologue)
			return true;
		else if( levelID == level_Tower)
		{
			if(levels[level_Prologue].completed)	
				return true;
		}
		else if( levelID == level_DarkForest)
		{
			if(levels[level_Tower].completed)	
				return true;
		}
		else if( levelID == level_LostTemple)
		{
			if(levels[level_DarkForest].completed)	
				return true;
		}
		else if( levelID == level_CrossRoads)
		{
			if(levels[level_LostTemple].completed)	
				return true;
		}
		else if( levelID == level_DeepLake)
		{
			if(levels[level_CrossRoads].completed)	
				return true;
		}
		else if( levelID == level_GriffinTower)
		{
			if(levels[level_CrossRoads].completed)	
				return true;
		}
		else if( levelID == level_Mushrooms)
		{
			if(levels[level_DeepLake].completed)	
				return true;
		}
		else if( levelID == level_Mines)
		{
			if(levels[level_Mushrooms].completed)	
				return true;
		}
		else if( levelID == level_Ruins)
		{
			if(levels[level_Mines].completed)	
				return true;
		}
		else if( levelID == level_TreeVillage)
		{
			if(levels[level_Mushrooms].completed)	
				return true;
		}
		else if( levelID == level_PirateShip)
		{
			if(levels[level_Mushrooms].completed)	
				return true;
		}
		else if( levelID == level_Dragon)
		{
			if(levels[level_GriffinTower].completed)	
				return true;
		}
		return false;
	}

	/// <summary>
	/// Caches scene objects by name; each name must exist in the scene or the GetComponent call on
	/// the null result throws.
	/// </summary>
	public void Start ()
	{
		invAlpha = Camera.main.transform.Find("Inventory").GetComponent<AlphaControl>();
		invAlpha.rends = invAlpha.GetComponentsInChildren<Renderer>();
		// The inventory starts fully transparent; Update fades it in once a level is selected.
		invAlpha.mainAlpha = 0;

		moreCats = FindObjectOfType<RescueMoreCats>();

		// Matching the two values keeps the first Update from treating the starting level as a
		// change.
		previousLevel = currentLevel;
		
		// Only a start with no level selected plays the camera animation, with the controller
		// disabled while it runs.
		if(currentLevel == -1)
		{
			Camera.main.transform.parent.GetComponent<Animation>().Play();
			input.disableUntil = Time.time + disableControllerDurationAtStart;
		}
		spiral.Set( spiral.closeOffset );
		
		charPos = GameObject.Find( charPosName ).transform;
		cameraStartingLocalPos = Camera.main.transform.localPosition;

		gameSelect = GameObject.Find( gameSelectName ).GetComponent<GameSelect>();
		saveLoad = GameObject.Find( saveLoadName ).GetComponent<SaveLoad>();
		
		// Find the texts in the game selection menu
		UVFrameText[] uvFrameTexts = FindObjectsOfType<UVFrameText>();
		// Labels are matched by their parent's name; if several share a parent name, the last one
		// found wins.
		for( var i = 0; i < uvFrameTexts.Length; i++ )
			if( uvFrameTexts[ i ].transform.parent != null)	
			{
				var foundParentName = uvFrameTexts[ i ].transform.parent.name;
				switch(foundParentName)
				{
					case "Game A":
						gameAText = uvFrameTexts[i];
						break;
					case "Game B":
						gameBText = uvFrameTexts[i];
						break;
					case "Game C":
						gameCText = uvFrameTexts[i];
						break;
				}
			}

		prosperoIsland = GameObject.Find( prosperoIslandName ).GetComponent<ProsperoIsland>();
	}
	
	public void Update ()
	{
		// Lerp by deltaTime*invFadeSpeed: at 60 fps with speed 4, each frame closes about 6.7% of
		// the remaining gap to full alpha.
		if(currentLevel > 0)
			invAlpha.mainAlpha = Mathf.Lerp(invAlpha.mainAlpha,1,Time.deltaTime*invFadeSpeed);
		else	
			invAlpha.mainAlpha = 0;

		changedLevel = false;
		// Catches changes made anywhere, including the level map and the go-back reset, and blocks
		// input for disableInputAfterLVLChangeDuration.
		if( previousLevel != currentLevel)
		{
			input.disableUntil = Time.time + disableInputAfterLVLChangeDuration;
			changedLevel = true;
			comingFromLevel = previousLevel;
			previousLevel = currentLevel;
		}

		if(lockInputAxis)
			if(!(Mathf.Abs(input.inputAxis.current.magnitude) >= inputAxisDeadZone))
				lockInputAxis = false;
	}
	
	public bool quit;

	/// <summary>
	/// The quit branch handles only the exit popup; all other menu logic is in the else branch,
	/// where early returns end the step after an action so one press is not handled twice.
	/// </summary>
	public void FixedUpdate()
	{
		if(quit)
		{
			// While the exit popup shows, A or Start quits the application and B or Select returns
			// to the slot menu; if the popup is not showing, quit mode ends at once.
			if( popupQuestion_InputQ != null && popupQuestion_InputQ.showingSign.current)
			{
				if(input.inputButtonA.down || input.startButton.down)
				{
					HidePopupQuestion();
					Debug.Log("Quit.");
					Application.Quit();
				}
				else if(input.inputButtonB.down || input.selectButton.down)
				{
					HidePopupQuestion();
					quit = false;
					gameSelect.show = true;
				}
			}
			else
			{
				quit = false;
				gameSelect.show = true;
			}
		}
		else
		{
			CleanPopupQuestion();
			
		// The slot menu ignores input while a delete question is pending.
		if(gameSelect.show && !question_DeleteGame)
		{
			if(input.selectButton.down)
			{
				// Select swaps the slot menu for the exit popup and ends this step.
				BringPopupQuestion( "exit game?" );
				quit = true;
				gameSelect.show = false;
				return;
			}
			// Row 0 is the slot row: the stick steps between slots 0 to 2, and any confirm button
			// loads the chosen slot.
			if(gameSelect.currentRow == 0)
			{
				if(!lockInputAxis)
				{
					// The negated tests fire when x is past the dead zone, e.g. x = -0.3 with a
					// dead zone of 0.1 steps one slot left.
					if(!( input.inputAxis.current.x >= -inputAxisDeadZone))
					{
						if(gameSelect.currentGame > 0)
							gameSelect.currentGame = gameSelect.currentGame-1;
						currentGame = gameSelect.currentGame;
						lockInputAxis = true;
					}
					if(!( input.inputAxis.current.x <=  inputAxisDeadZone))
					{
						// The slot stops at 2, the last save slot named in currentGame's
						// comment.
						if(gameSelect.currentGame < 2)
							gameSelect.currentGame = gameSelect.currentGame+1;
						currentGame = gameSelect.currentGame;
						lockInputAxis = true;
					}
					
					// A requested slot is applied only while the axis is unlocked.
					if(tP_SetGame != -1)
					{
						gameSelect.currentGame = tP_SetGame;
						currentGame = gameSelect.currentGame;
						tP_SetGame = -1;
					}
				}
				
				// After LoadGame, a level of 0 or -1 falls back to Prologue. The step then ends so
				// the same press is not taken as an enter-level request by the level-map branch
				// below.
				if(input.inputButtonA.down || input.inputButtonB.down || input.startButton.down)
				{
					gameSelect.show = false;
					saveLoad.LoadGame();
					
					foreach(SizeShowHide sizeShowHide in sizeShowHide_State_Load)
					    sizeShowHide.loadCurrentValue = true;
				    
				    if(currentLevel <= 0)
				    	currentLevel = level_Prologue;
						
					input.disableUntil = Time.time + disableInputAfterLVLChangeDuration;
					prosperoIsland.PathSetLevelPos( currentLevel );
					return;
				}

				// Pushing the stick below -0.5 moves to row 1, the delete row; pushing above 0.5
				// there moves back.
				if(!(input.inputAxis.current.y >= -0.5f))
					gameSelect.currentRow = 1;
			}

			if(gameSelect.currentRow == 1)
			{
				if(!(input.inputAxis.current.y <= 0.5f))
					gameSelect.currentRow = 0;
				
				// Confirming on row 1 only asks; the delete itself runs in the question_DeleteGame
				// handler on a later step.
				if(input.inputButtonA.down || input.inputButtonB.down || input.startButton.down)
				{
					question_DeleteGame = true;
					BringPopupQuestion( "delete game?" );
					gameSelect.show = false;
					return;
				}
			}
		}
		// The menu object is deactivated only once it is hidden and no longer visible, and
		// reactivated, with touch points refreshed, as soon as show is set.
		if(!gameSelect.IsVisible() && !gameSelect.show && gameSelect.gameObject.activeSelf)
		{
			gameSelect.gameObject.SetActive( false );
		}
		if(gameSelect.show && !gameSelect.gameObject.activeSelf)
		{
			gameSelect.gameObject.SetActive( true );
			input.GetTouchPoints();
		}
			
			
		// Deleting game press A to confirm.
		if(question_DeleteGame)
		{
			// A or Start deletes the currentGame slot, then reloads scores so all three labels are
			// rebuilt.
			if(input.inputButtonA.down || input.startButton.down)
			{
				HidePopupQuestion();
				question_DeleteGame = false;
				saveLoad.DeleteGame( currentGame );
				saveLoad.LoadGameScore();
				UpdateGameSelectText();
				gameSelect.show = true;
				return;
			}
			else if(input.inputButtonB.down || input.selectButton.down)
			{
				HidePopupQuestion();
				question_DeleteGame = false;
				gameSelect.show = true;
				return;
			}
		}
		
		// Go back
		if(question_GoBack)
		{
			// Confirming resets the selection to -1, reopens the slot menu and replays the start
			// camera animation with the controller disabled.
			if(input.inputButtonA.down || input.startButton.down)
			{
				question_GoBack = false;
				HidePopupQuestion();
				currentLevel = -1;
				gameSelect.show = true;
				Camera.main.transform.parent.GetComponent<Animation>().Play();
				input.disableUntil = Time.time + disableControllerDurationAtStart;
			}
			if(input.inputButtonB.down || input.selectButton.down)
			{
				question_GoBack = false;
				HidePopupQuestion();
			}
		}
		else if(question_EnterThisLevel && !enteringLevel)
		{
			if(input.inputButtonA.down || input.startButton.down)
			{
				// Entry closes the spiral, plays the sound and schedules the scene load
				// enterLevelDelay seconds later; the load itself happens in the enteringLevel
				// check further down.
				spiral.open = false;
				enteringLevel = true;
				enterLevelTriggerTime = Time.time + enterLevelDelay;
				question_EnterThisLevel = false;
				HidePopupQuestion();
				enterLevelAudio.Play();
				input.disableUntil = Time.time + disableInputAfterLVLChangeDuration;
			}
			if(input.inputButtonB.down || input.selectButton.down)
			{
				question_EnterThisLevel = false;
				HidePopupQuestion();
			}
		}
		
		else if(currentLevel != -1)
		{	
			// While entering, the target is charPos minus the camera's starting local offset and
			// minus startLevelZoomBackDistance along the camera's forward, instead of the level's
			// stored camera position.
			if(enteringLevel)
				camTargetPos = charPos.position - cameraStartingLocalPos - Camera.main.transform.forward*startLevelZoomBackDistance;
			else
				camTargetPos = levels[currentLevel].cameraPosition;

			// smoothTime is cameraTime, 1 by default, so the pivot eases toward the target over
			// roughly a second.
			cameraPivot.position = Vector3.SmoothDamp(cameraPivot.position, camTargetPos, ref cameraVelocity, cameraTime);
			
			if(!question_GoBack)
			if(input.inputButtonA.down || input.inputButtonB.down || input.startButton.down || tP_EnterLevel)
			{
				tP_EnterLevel = false;
				// The enter question is offered only when moreCats reports no cats still needed.
				if(moreCats.catsNeeded <= 0)
				{
					question_EnterThisLevel = true;
					BringPopupQuestion( "enter level?" );
				}
				else
				moreCats.MoreCatsNeeded();
			}
			if(!question_GoBack)
			if(input.selectButton.down)
			{
				question_GoBack = true;
				BringPopupQuestion( "go back?" );
			}
			
			// The start prompt is destroyed outright once the level map is active.
			if(pressButtonToStart != null)
				Destroy( pressButtonToStart );
		}
		// Once Time.time passes enterLevelTriggerTime, the scene named by the current level's
		// entry is loaded.
		if(enteringLevel)
			if(!(Time.time <= enterLevelTriggerTime))
			{
				UnityEngine.SceneManagement.SceneManager.LoadScene( levels[currentLevel].levelNameString );
			}

		// The first touch, key or mapped button after the title has started sends the title up. It
		// also fades the prompt, loads scores for the labels and schedules the slot menu
		// gameSelectDelay seconds later.
		if( titleScript != null && titleScript.started && !titleScript.wentUp)
			if( Input.touchCount > 0 || Input.anyKey || Input.GetButtonDown( input.p1_ButtonA ) || Input.GetButtonDown( input.p1_ButtonB ) || Input.GetButtonDown( input.p1_Start ))
			{
				titleScript.goUp = true;
				gameSelect.gameObject.SetActive( true );
				input.GetTouchPoints();
				showGameSelect = true;
				gameSelectTime = Time.time + gameSelectDelay;
				DestroyPressButtonToStart();
				input.disableUntil = Time.time + disableControllerDurationOnTransition;
				saveLoad.LoadGameScore();
				UpdateGameSelectText();
			}
		if(showGameSelect)
		{
			if(!(Time.time <= gameSelectTime))
			{
				showGameSelect = false;
				gameSelect.show = true;
			}
		}
		
		// Snapshot so that a move made below can be detected afterwards.
		var previousLevelSelection = currentLevel;
		
		// Level map: each level lists its neighbours by stick direction, and a move happens only
		// to an unlocked neighbour. Checks run in order against the unchanged selectedLevel, so a
		// diagonal can pass two; at Mushrooms, up-left with Mines and PirateShip open ends on
		// PirateShip.
		if(!question_EnterThisLevel && !question_GoBack)
		{
			int selectedLevel = currentLevel;
			if(selectedLevel == level_Prologue)
			{
				if(PressedRight())
					if(IsLevelAvailable(level_Tower))
						currentLevel = level_Tower;
			}
			else if(selectedLevel == level_Tower)
			{
				if(PressedLeft())
					currentLevel = level_Prologue;
				if(PressedRight())
					if(IsLevelAvailable(level_DarkForest))
						currentLevel = level_DarkForest;
			}
			else if(selectedLevel == level_DarkForest)
			{
				if(PressedLeft())
					if(IsLevelAvailable(level_Tower))
						currentLevel = level_Tower;
				if(PressedUp())
					if(IsLevelAvailable(level_LostTemple))
						currentLevel = level_LostTemple;
			}
			else if(selectedLevel == level_LostTemple)
			{
				if(PressedDown())
					if(IsLevelAvailable(level_DarkForest))
						currentLevel = level_DarkForest;
				if(PressedLeft())
					if(IsLevelAvailable(level_CrossRoads))
						currentLevel = level_CrossRoads;
			}
			else if(selectedLevel == level_CrossRoads)
			{
				if(PressedRight())
					if(IsLevelAvailable(level_LostTemple))
						currentLevel = level_LostTemple;
				if(PressedLeft())
					if(IsLevelAvailable(level_DeepLake))
						currentLevel = level_DeepLake;
				if(PressedUp())
					if(IsLevelAvailable(level_GriffinTower))
						currentLevel = level_GriffinTower;
			}
			else if(selectedLevel == level_DeepLake)
			{
				if(PressedRight())
					if(IsLevelAvailable(level_CrossRoads))
						currentLevel = level_CrossRoads;
				if(PressedLeft())
					if(IsLevelAvailable(level_Mushrooms))
						currentLevel = level_Mushrooms;
			}
			else if(selectedLevel == level_GriffinTower)
			{
				if(PressedDown())
					if(IsLevelAvailable(level_CrossRoads))
						currentLevel = level_CrossRoads;
				if(PressedLeft())
					if(IsLevelAvailable(level_Dragon))
						currentLevel = level_Dragon;
			}
			else if(selectedLevel == level_Mushrooms)
			{
				if(PressedRight())
					if(IsLevelAvailable(level_DeepLake))
						currentLevel = level_DeepLake;
				if(PressedUp())
					if(IsLevelAvailable(level_Mines))
						currentLevel = level_Mines;
				if(PressedLeft())
					if(IsLevelAvailable(level_PirateShip))
						currentLevel = level_PirateShip;
				if(PressedDown())
					if(IsLevelAvailable(level_TreeVillage))
						currentLevel = level_TreeVillage;
			}
			else if(selectedLevel == level_Mines)
			{
				if(PressedDown())
					if(IsLevelAvailable(level_Mushrooms))
						currentLevel = level_Mushrooms;
				if(PressedRight())
					if(IsLevelAvailable(level_Ruins))
						currentLevel = level_Ruins;
			}
			else if(selectedLevel == level_Ruins)
			{
				if(PressedLeft())
					if(IsLevelAvailable(level_Mines))
						currentLevel = level_Mines;
			}
			else if(selectedLevel == level_TreeVillage)
			{
				if(PressedUp())
					if(IsLevelAvailable(level_Mushrooms))
						currentLevel = level_Mushrooms;
			}
			else if(selectedLevel == level_PirateShip)
			{
				if(PressedRight())
					if(IsLevelAvailable(level_Mushrooms))
						currentLevel = level_Mushrooms;
			}
			else if(selectedLevel == level_Dragon)
			{
				if(PressedRight())
					if(IsLevelAvailable(level_GriffinTower))
						currentLevel = level_GriffinTower;
			}
		}
		// If we changed level, disable input for a bit.
		if(previousLevelSelection != currentLevel)
			input.disableUntil = Time.time + disableControllerDurationAtStart;
		}
	}
	
	/// <summary>
	/// Stick directions use a fixed 0.5 threshold, separate from inputAxisDeadZone.
	/// </summary>
	public bool PressedLeft()
	{
		return input.inputAxis.current.x < -0.5f;
	}
	public bool PressedRight()
	{
		return input.inputAxis.current.x > 0.5f;
	}
	public bool PressedUp()
	{
		return input.inputAxis.current.y > 0.5f;
	}
	public bool PressedDown()
	{
		return input.inputAxis.current.y < -0.5f;
	}
	
	/// <summary>
	/// A score of 0 reads EMPTY, 100 reads COMPLETED, and anything between shows its integer part.
	/// For 57.3, ToString gives "57.3" and Floor gives "57", so the first 2 characters, "57", are
	/// kept. Scores outside 0 to 100 leave the label unchanged.
	/// </summary>
	public void UpdateGameSelectText()
	{
		if(saveLoad.gameAScore == 0)
	    	gameAText.displayText = "EMPTY";
	    if(saveLoad.gameBScore == 0)
	    	gameBText.displayText = "EMPTY";
	    if(saveLoad.gameCScore == 0)
	    	gameCText.displayText = "EMPTY";
	    
	    if(saveLoad.gameAScore == 100)
	    	gameAText.displayText = "COMPLETED";
	    if(saveLoad.gameBScore == 100)
	    	gameBText.displayText = "COMPLETED";
	    if(saveLoad.gameCScore == 100)
	    	gameCText.displayText = "COMPLETED";
	    	
    	if(saveLoad.gameAScore > 0 && saveLoad.gameAScore < 100)
    		gameAText.displayText = "SCORE " + (saveLoad.gameAScore.ToString()).Substring(0,Mathf.Floor(saveLoad.gameAScore).ToString().Length) + "%";
    	if(saveLoad.gameBScore > 0 && saveLoad.gameBScore < 100)
	    	gameBText.displayText = "SCORE " + (saveLoad.gameBScore.ToString()).Substring(0,Mathf.Floor(saveLoad.gameBScore).ToString().Length) + "%";
    	if(saveLoad.gameCScore > 0 && saveLoad.gameCScore < 100)
	    	gameCText.displayText = "SCORE " + (saveLoad.gameCScore.ToString()).Substring(0,Mathf.Floor(saveLoad.gameCScore).ToString().Length) + "%";

	   	gameAText.updateText = true;
	   	gameBText.updateText = true;
	   	gameCText.updateText = true;
	}

	/// <summary>
	/// Stops the prompt's colour animation and attaches a FadeAndDestroy that works on _Color with
	/// a 1-second timer, instead of removing the prompt at once.
	/// </summary>
	public void DestroyPressButtonToStart()
	{
		if( pressButtonToStart != null)
		{
			pressButtonToStart.GetComponent<ColorAnimation>().enabled = false;
			FadeAndDestroy tempFade = pressButtonToStart.AddComponent<FadeAndDestroy>();
			tempFade.useRenderer = pressButtonToStart.GetComponent<Renderer>();
			tempFade.beginDestroy = true;
			tempFade.propertyName = "_Color";
			tempFade.timeLeft = 1;
			tempFade.totalTime = tempFade.timeLeft;
		}
	}
	
	/// <summary>
	/// Each of these is flagged with loadCurrentValue when a save slot is loaded.
	/// </summary>
	[Space(30)]
	public SizeShowHide[] sizeShowHide_State_Load;
}
