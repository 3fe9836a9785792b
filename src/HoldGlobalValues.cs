/*
 * Keeps game progress, power-ups, inventory slots and the current level on an object that survives
 * scene loads through DontDestroyOnLoad, reading level data from the StartScreen every frame while
 * one exists (GetLevels) and writing it back after a load (SetLevels). On each load the surviving
 * object briefly renames itself so that a same-named object in the new scene can be found and
 * destroyed. LateUpdate also runs a quit confirmation: the quit key suspends the start screen or
 * the game's Pause state and shows a popup; button A quits, and button B restores what was
 * suspended. saveChanges, setPlayerIslandPos and setInvItems are requests handled once in
 * LateUpdate.
 */
using UnityEngine;

// Contains values that need to be kept between scenes //

public class HoldGlobalValues : MonoBehaviour{

	public int currentGame;

	[Space(30)]
	public bool recentlyCreated = true;

	[Space(30)]
	public int currentLevel;
	public bool[] completedLevels;
	public bool[] catOneSaved;
	public bool[] catTwoSaved;
	public bool[] catThreeSaved;

	[Space(30)]
	public int lastDefeatedLevel;

	[Space(30)]
	public bool autoFindComponents = true;
	public StartScreen startScreen;
	public string startScreenName = "Start Screen";
	[Space(30)]
	public bool saveChanges;
	public bool setPlayerIslandPos;

	[Space(30)]
	public int hasFireball;
	public int hasWings;

	[Space(30)]
	public Inventory inv;
	public Inv_ItemType[] invSlots;
	public bool setInvItems;

	[Space(30)]
	public KeyCode quitKey;
	public bool quit;
	public bool selectingGame;
	public bool inventory;

	[Space(30)]
	public GameObject cursorPrefab;
	public GameObject cursorObj;
	public bool createCursor = true;

	[Space(30)]
	public Pause pause;

	[Space(30)]
	public GameObject popupQuestionPrefab;
	public GameObject popupQuestion;
	public InputQuestion popupQuestion_InputQ;

	[Space(12)]
	public ControllerInput input;
	public GameObject player;
	public string playerTag = "Player";

	public virtual void CreatePopupQuestion(){
		// Resources.Load reads the prefab by path from a Resources folder; the prefab needs an
		// InputQuestion, or popupQuestion_InputQ stays null.
		if(popupQuestionPrefab == null) popupQuestionPrefab = (GameObject)Resources.Load("Prefabs/GUI/Popup Question", typeof(GameObject));
		popupQuestion = Instantiate(popupQuestionPrefab) as GameObject;
		popupQuestion_InputQ = popupQuestion.GetComponent<InputQuestion>();

		if(input == null) GetInput();
		if(input != null) input.GetTouchPoints();
	}

	public virtual void CreateCursor(){
		if(!createCursor) return;

		if(cursorPrefab == null) cursorPrefab = (GameObject)Resources.Load("Prefabs/GUI/Cursor", typeof(GameObject));
		cursorObj = Instantiate(cursorPrefab) as GameObject;

		if(pause == null) pause = FindObjectOfType<Pause>();
		if(pause != null) pause.cursorComponents = cursorObj.GetComponentsInChildren<MonoBehaviour>();
	}

	public virtual void GetInput(){
		// Input is looked for in order: the start screen's input, then a ControllerInput under the
		// tagged player, then one under a root object named Input; it stays null if none is found.
		if(startScreen != null) input = startScreen.input;
		else{
			player = GameObject.FindWithTag(playerTag);
			if(player != null)
				input = player.GetComponentInChildren<ControllerInput>();
		}

		if(input == null){
			GameObject inputObj = GameObject.Find("/Input");
			if(inputObj != null)
				input = inputObj.GetComponentInChildren<ControllerInput>();
		}
	}

	// Use this for initialization
	public virtual void Start () {
		pause = FindObjectOfType<Pause>();

		DontDestroyOnLoad(this.gameObject);
		// A StartScreen must be found here, because the level arrays below are sized from its
		// levels.
		if(startScreen == null) startScreen = (StartScreen) FindObjectOfType(typeof(StartScreen));

		GetInput();
		completedLevels = new bool[startScreen.levels.Length];
		catOneSaved = new bool[startScreen.levels.Length];
		catTwoSaved = new bool[startScreen.levels.Length];
		catThreeSaved = new bool[startScreen.levels.Length];

		// With recentlyCreated at its default true, the StartScreen keeps its own level data,
		// which GetLevels then copies in.
		if(!recentlyCreated) SetLevels();
		SetInventoryVals();
		SetPowerUps();
		CreateCursor();
	}
	
	// Update is called once per frame
	public virtual void LateUpdate () {
		if(quit){
			// If the popup was closed some other way while quit is set, quit is simply cleared.
			if(popupQuestion_InputQ != null && popupQuestion_InputQ.showingSign.current){
				if(input == null) GetInput();

				if(input.inputButtonA.down || input.startButton.down){
					popupQuestion_InputQ.showingSign.current = false;

					Debug.Log("Quit.");

					// Clearing the down flags keeps other code reading them later from seeing the
					// same press.
					input.inputButtonA.down = false;
					input.startButton.down = false;

					// Without a start screen, gameplay resumes only if neither pause nor inventory
					// was open, and the pause menu or inventory is shown again.
					if(startScreen == null){
						if(!pause.pause.current && !pause.inventory.show.current)
							pause.UnStopGame();
						if(pause.pause.current){
							pause.enabled = true;
							pause.pauseText.enabled = true;
						}
						if(inventory) pause.inventory.gameObject.SetActive(true);
					}

					Application.Quit();
				} else if(input.inputButtonB.down || input.selectButton.down){
					popupQuestion_InputQ.showingSign.current = false;
					quit = false;

					input.inputButtonB.down = false;
					input.selectButton.down = false;

					if(startScreen != null){
						if(selectingGame) startScreen.gameSelect.show = true;
						startScreen.enabled = true;
					} else{
						if(!pause.pause.current && !pause.inventory.show.current)
							pause.UnStopGame();
						if(pause.pause.current){
							pause.enabled = true;
							pause.pauseText.enabled = true;
						}
						if(inventory) pause.inventory.gameObject.SetActive(true);
					}
				}
			}
			else quit = false;
		} else{
			// The popup is kept while it is still hiding and destroyed only once hidden.
			if(!quit && popupQuestion_InputQ != null && popupQuestion_InputQ.hidden)
				Destroy(popupQuestion);
			if(setInvItems){
				setInvItems = false;
				SetInventoryVals();
				inv.SetGPItemInstance();
				inv.transform.parent.GetComponent<AlphaControl>().rends = inv.transform.parent.GetComponentsInChildren<Renderer>();
			}
			// The prompt does not open while a start-screen quit is already in progress.
			if(Input.GetKeyDown(quitKey))
			if(startScreen == null || !startScreen.quit){
				if(startScreen != null){
					// Records whether game select was showing or a delete question was pending, so
					// cancelling reopens game select.
					selectingGame = startScreen.gameSelect.show ? true : startScreen.question_DeleteGame ? true : false;
					startScreen.question_DeleteGame = false;
					startScreen.question_EnterThisLevel = false;
					startScreen.question_GoBack = false;
					startScreen.gameSelect.show = false;
					startScreen.HidePopupQuestion();
					startScreen.enabled = false;
				} else{
					// StopGame runs only when neither pause nor inventory is up, matching the
					// resume condition on cancel.
					if(!pause.pause.current && !pause.inventory.show.current)
						pause.StopGame();

					if(pause.pause.current){
						pause.popup_GoBack = false;
						if(pause.popupQuestion_InputQ != null) pause.popupQuestion_InputQ.showingSign.current = false;
						pause.enabled = false;
						pause.pauseText.enabled = false;
					}

					if(pause.inventory.show.current){
						inventory = true;
						pause.inventory.gameObject.SetActive(false);
					} else inventory = false;
				}

				if(popupQuestion_InputQ == null) CreatePopupQuestion();

				popupQuestion_InputQ.showingSign.current = true;
				popupQuestion_InputQ.SetTextLine("exit game?");

				quit = true;
			}

			recentlyCreated = false;

			// While the start screen exists its data is copied here every frame, so these values
			// hold the latest state when the scene changes.
			if(startScreen != null){
				currentLevel = startScreen.currentLevel;
				GetLevels();
			}

			if(startScreen != null){
				// saveChanges also places the player on the island path at currentLevel before
				// saving.
				if(saveChanges || setPlayerIslandPos){
					startScreen.prosperoIsland.PathSetLevelPos(currentLevel);
					setPlayerIslandPos = false;
				}

				if(saveChanges){
					saveChanges = false;
					startScreen.saveLoad.SaveGame();
				}
			}
		}
	}

	// Called when scene loads in
	public virtual void OnLevelWasLoaded(){
		if(!recentlyCreated){
			string objName = gameObject.name;
			// Renaming first makes GameObject.Find return the other same-named object rather than
			// this one.
			gameObject.name = "Temp name";
			GameObject oldGlobal = GameObject.Find(objName);
			if(oldGlobal != null) Destroy(oldGlobal);
			gameObject.name = objName;

			GetInput();

			if(startScreen == null) startScreen = (StartScreen) FindObjectOfType(typeof(StartScreen));

			if(startScreen != null){
				input = startScreen.input;
				startScreen.currentLevel = currentLevel;
			}

			// SetLevels runs after startScreen has been looked up in the new scene and does
			// nothing when there is none.
			SetLevels();

			SetPowerUps();
			SetInventoryVals();

			pause = FindObjectOfType<Pause>();

			CreateCursor();
		}
	}

	public virtual void SetPowerUps(){
		ProsperoIsland prosperoIsland = FindObjectOfType<ProsperoIsland>();
		if(prosperoIsland != null){
			if(hasFireball != 0)
				prosperoIsland.addFireBall = true;
			if(hasWings != 0)
				prosperoIsland.addWings = true;
		}
	}

	// Sets the Start Screen's levels variables to the ones in this object
	public virtual void SetLevels(){
		if(startScreen != null){
			startScreen.currentGame = currentGame;
			// The loop runs over completedLevels.Length, so the StartScreen needs at least that
			// many levels.
			for(int i = 0; i < completedLevels.Length; i++){
				startScreen.levels[i].completed = completedLevels[i];
				startScreen.levels[i].catOneSaved = catOneSaved[i];
				startScreen.levels[i].catTwoSaved = catTwoSaved[i];
				startScreen.levels[i].catThreeSaved = catThreeSaved[i];
			}
		}
	}

	// Sets this object's levels variables to the ones in the Start Screen
	public virtual void GetLevels(){
		if(startScreen != null){
			currentGame = startScreen.currentGame;
			for(int i = 0; i < completedLevels.Length; i++){
				completedLevels[i] = startScreen.levels[i].completed;
				catOneSaved[i] = startScreen.levels[i].catOneSaved;
				catTwoSaved[i] = startScreen.levels[i].catTwoSaved;
				catThreeSaved[i] = startScreen.levels[i].catThreeSaved;
			}
		}
	}

	// Gets the inventory items that the player has
	public virtual void GetInventoryVals(){
		inv = FindObjectOfType<Inventory>();
		if(inv != null) invSlots = inv.slotItem;
	}

	// Sets the inventory with the player's items
	public virtual void SetInventoryVals(){
		inv = FindObjectOfType<Inventory>();
		if(inv != null){
			// Saved slots replace the inventory's only when the lengths match; otherwise the
			// inventory keeps its own, and item instances are rebuilt in both cases.
			if(invSlots != null && invSlots.Length == inv.slotItem.Length)
				inv.slotItem = invSlots;
			inv.SetGPItemInstance();
		}
	}
}
