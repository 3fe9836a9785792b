/*
 * Saves and loads progress for three save slots in PlayerPrefs, under keys of the form "Game
 * {slot} - ...". StartScreen supplies the current slot, current level and per-level flags, and
 * HoldGlobalValues supplies power-ups and inventory. Saving writes these values, starts the
 * save-disk timers that Update turns into a short icon flash, and recomputes scores. LoadGameScore
 * reads all three slots to build completion percentages and cat totals. Start must find both
 * helpers before any save, load or score call, because those calls use them directly.
 */
using UnityEngine;

[System.Serializable]
public class SaveLoad : MonoBehaviour {

	public StartScreen startScreen;
	/// <summary>
	/// Start looks up this name, and if it is found, it replaces the inspector-assigned
	/// StartScreen.
	/// </summary>
	public string startScreenName = "Start Screen";

	/// <summary>
	/// These inspector toggles are consumed once by Update, which clears them after running the
	/// matching call.
	/// </summary>
	public bool saveNow;
	public bool loadNow;
	public bool loadGameScore;

	public float gameAScore;
	public float gameBScore;
	public float gameCScore;

	public int gameACatsSaved;
	public int gameBCatsSaved;
	public int gameCCatsSaved;

	public BlinkMaterial saveDiskGUI;
	public bool showSaveDisk;
	/// <summary>
	/// The icon appears saveDiskDelay seconds after a save and stays for saveDiskDuration seconds;
	/// with the defaults, that is from about 0.3 s to 0.9 s after saving.
	/// </summary>
	public float saveDiskDelay = .3f;
	public float saveDiskTime;
	public float saveDiskDuration = .6f;
	public float saveDiskUntil;

	public HoldGlobalValues globalValues;
	public string globalValuesName = "Hold Global Values";

	/// <summary>
	/// DeleteGame sets resetValue on each of these.
	/// </summary>
	public SizeShowHide[] delete_Reset_SizeShowHide;

	public void Start () {

		GameObject _startScreen = GameObject.Find(startScreenName);
		if(_startScreen != null) startScreen = (StartScreen)_startScreen.GetComponent<StartScreen>();

		// The disk icon starts hidden; afterwards, Update drives its show flag.
		saveDiskGUI.gameObject.GetComponent<Renderer>().enabled = false;

		GameObject _globalValues = GameObject.Find(globalValuesName);
		if(_globalValues != null) globalValues = (HoldGlobalValues)_globalValues.GetComponent<HoldGlobalValues>();

	}

	public void Update () {
		//DEBUG SAVES/LOADS
		if(saveNow) {

			SaveGame();
			saveNow = false;

		}
		if(loadNow) {

			LoadGame();
			loadNow = false;

		}
		if(loadGameScore) {

			LoadGameScore();
			loadGameScore = false;

		}

		if(Time.time < saveDiskUntil) saveDiskGUI.show.current = true;
		else saveDiskGUI.show.current = false;

		// When the delay has passed, this opens the display window once and clears the pending
		// flag.
		if(showSaveDisk && Time.time > saveDiskTime){

			showSaveDisk = false;
			saveDiskUntil = Time.time + saveDiskDuration;

		}

		// Checked again so a window opened this frame takes effect immediately rather than one
		// frame later.
		if(Time.time < saveDiskUntil) saveDiskGUI.show.current = true;
		else saveDiskGUI.show.current = false;
	}

	public int GetCatsSaved () {

		// Totals are refreshed from PlayerPrefs first, so the result reflects saved data, not
		// unsaved in-memory flags; any slot other than 0 to 2 returns 0.
		LoadGameScore();

		int rtn = 0;

		if(startScreen.currentGame == 0) rtn=gameACatsSaved;
		else if(startScreen.currentGame == 1) rtn=gameBCatsSaved;
		else if(startScreen.currentGame == 2) rtn=gameCCatsSaved;

		return rtn;

	}

	public void SaveGame () {
		PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Current Level", startScreen.currentLevel);

		for(int i=0; i< startScreen.levels.Length ; i++) {
			
			int completed = 0;
			// PlayerPrefs stores ints, so each flag is written as 1 or 0.
			if(startScreen.levels[i].completed) completed = 1;
			PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Level "+i+" - Completed", completed);

			int catOneSaved = 0;
			if(startScreen.levels[i].catOneSaved) catOneSaved = 1;
			int catTwoSaved = 0;
			if(startScreen.levels[i].catTwoSaved) catTwoSaved = 1;
			int catThreeSaved = 0;
			if(startScreen.levels[i].catThreeSaved) catThreeSaved = 1;

			PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Level "+i+" - Cat One Saved", catOneSaved);
			PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Level "+i+" - Cat Two Saved", catTwoSaved);
			PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Level "+i+" - Cat Three Saved", catThreeSaved);

		}

		PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Fireball", globalValues.hasFireball);
		PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Wings", globalValues.hasWings);

		// Inventory is written only when there are exactly three slots; otherwise, the slot's
		// earlier stored values stay.
		if(globalValues.invSlots != null && globalValues.invSlots.Length == 3) {

			PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Inv Slot 1", (int)globalValues.invSlots[0]);
			PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Inv Slot 2", (int)globalValues.invSlots[1]);
			PlayerPrefs.SetInt("Game "+startScreen.currentGame+" - Inv Slot 3", (int)globalValues.invSlots[2]);

		}

		// The save is flushed to storage before the icon timer starts.
		PlayerPrefs.Save();

		saveDiskTime = Time.time + saveDiskDelay;
		showSaveDisk = true;
		// Scores are recomputed so they include what was just written.
		LoadGameScore();
	}

	public void LoadGame () {
		// GetInt returns 0 for a missing key, so an empty slot loads level 0, all flags false, and
		// inventory values of 0.
		startScreen.currentLevel = PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Current Level");

		for(int i=0 ; i<startScreen.levels.Length ; i++){
			
			int completed = PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Level "+i+" - Completed");
			// Only a stored 1 counts as true.
			if(completed == 1) startScreen.levels[i].completed = true;
			else startScreen.levels[i].completed = false;

			int catOneSaved = PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Level "+i+" - Cat One Saved");
			int catTwoSaved = PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Level "+i+" - Cat Two Saved");
			int catThreeSaved = PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Level "+i+" - Cat Three Saved");
			
			if(catOneSaved == 1) startScreen.levels[i].catOneSaved = true;
			else startScreen.levels[i].catOneSaved = false;
			if(catTwoSaved == 1) startScreen.levels[i].catTwoSaved = true;
			else startScreen.levels[i].catTwoSaved = false;
			if(catThreeSaved == 1) startScreen.levels[i].catThreeSaved = true;
			else startScreen.levels[i].catThreeSaved = false;

		}


		// A fresh three-element array replaces any existing inventory.
		globalValues.invSlots = new Inv_ItemType[3];
		globalValues.invSlots[0] = (Inv_ItemType)PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Inv Slot 1");
		globalValues.invSlots[1] = (Inv_ItemType)PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Inv Slot 2");
		globalValues.invSlots[2] = (Inv_ItemType)PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Inv Slot 3");

		globalValues.hasFireball = PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Fireball");
		globalValues.hasWings = PlayerPrefs.GetInt("Game "+startScreen.currentGame+" - Wings");
		// Called after both power-up values are set, so SetPowerUps sees the loaded pair.
		globalValues.SetPowerUps();

		globalValues.setInvItems = true;

	}

	public void LoadGameScore () {

		// These fields accumulate with +=, so they must be zeroed first or repeated calls would
		// keep adding.
		gameAScore = 0;
		gameBScore = 0;
		gameCScore = 0;

		gameACatsSaved = 0;
		gameBCatsSaved = 0;
		gameCCatsSaved = 0;

		for(int i=0 ; i<startScreen.levels.Length ; i++){

			// Slots are read by the fixed numbers 0, 1 and 2 regardless of the current game, so
			// all three scores are always rebuilt.
			int gameAcompleted = PlayerPrefs.GetInt("Game "+"0"+" - Level "+i+" - Completed");
			int gameBcompleted = PlayerPrefs.GetInt("Game "+"1"+" - Level "+i+" - Completed");
			int gameCcompleted = PlayerPrefs.GetInt("Game "+"2"+" - Level "+i+" - Completed");

			int gameACatOneSaved = PlayerPrefs.GetInt("Game "+"0"+" - Level "+i+" - Cat One Saved");
			int gameBCatOneSaved = PlayerPrefs.GetInt("Game "+"1"+" - Level "+i+" - Cat One Saved");
			int gameCCatOneSaved = PlayerPrefs.GetInt("Game "+"2"+" - Level "+i+" - Cat One Saved");

			int gameACatTwoSaved = PlayerPrefs.GetInt("Game "+"0"+" - Level "+i+" - Cat Two Saved");
			int gameBCatTwoSaved = PlayerPrefs.GetInt("Game "+"1"+" - Level "+i+" - Cat Two Saved");
			int gameCCatTwoSaved = PlayerPrefs.GetInt("Game "+"2"+" - Level "+i+" - Cat Two Saved");

			int gameACatThreeSaved = PlayerPrefs.GetInt("Game "+"0"+" - Level "+i+" - Cat Three Saved");
			int gameBCatThreeSaved = PlayerPrefs.GetInt("Game "+"1"+" - Level "+i+" - Cat Three Saved");
			int gameCCatThreeSaved = PlayerPrefs.GetInt("Game "+"2"+" - Level "+i+" - Cat Three Saved");


			//AGAME ADD COMPLETED LEVELS
			gameAScore += gameAcompleted;
			// Each level can add up to 4 points per slot: one for completion and one per saved
			// cat.
			gameBScore += gameBcompleted;
			gameCScore += gameCcompleted;


			//AGAME ADD CATS BASED ON CATS UNLOCKED
			gameAScore += gameACatOneSaved;
			gameBScore += gameBCatOneSaved;
			gameCScore += gameCCatOneSaved;

			gameAScore += gameACatTwoSaved;
			gameBScore += gameBCatTwoSaved;
			gameCScore += gameCCatTwoSaved;

			gameAScore += gameACatThreeSaved;
			gameBScore += gameBCatThreeSaved;
			gameCScore += gameCCatThreeSaved;


			//CATS SAVED
			gameACatsSaved += gameACatOneSaved;
			// Cat totals count only cats, without completion points.
			gameBCatsSaved += gameBCatOneSaved;
			gameCCatsSaved += gameCCatOneSaved;

			gameACatsSaved += gameACatTwoSaved;
			gameBCatsSaved += gameBCatTwoSaved;
			gameCCatsSaved += gameCCatTwoSaved;

			gameACatsSaved += gameACatThreeSaved;
			gameBCatsSaved += gameBCatThreeSaved;
			gameCCatsSaved += gameCCatThreeSaved;

		}

		// The divisor counts 4 points for every level but the first, minus 6. For example, with 10
		// levels it is 9*4-6 = 30, so a slot with 15 points scores 15/30*100 = 50.
		int maxScore = (startScreen.levels.Length-1)*4;
		maxScore -= 6;

		// Scores are floats, so this is not integer division.
		gameAScore /= maxScore;
		gameBScore /= maxScore;
		gameCScore /= maxScore;

		gameAScore *= 100;
		gameBScore *= 100;
		gameCScore *= 100;

	}

	/// <summary>
	/// Removes every stored key for the given slot; the in-memory StartScreen and HoldGlobalValues
	/// state is left untouched.
	/// </summary>
	public void DeleteGame (int game) {

		for(int i=0 ; i<startScreen.levels.Length ; i++){
			PlayerPrefs.DeleteKey("Game "+game+" - Current Level");
			PlayerPrefs.DeleteKey("Game "+game+" - Level "+i+" - Completed");
			PlayerPrefs.DeleteKey("Game "+game+" - Level "+i+" - Cat One Saved");
			PlayerPrefs.DeleteKey("Game "+game+" - Level "+i+" - Cat Two Saved");
			PlayerPrefs.DeleteKey("Game "+game+" - Level "+i+" - Cat Three Saved");
		}

		PlayerPrefs.DeleteKey("Game "+game+" - Inv Slot 1");
		PlayerPrefs.DeleteKey("Game "+game+" - Inv Slot 2");
		PlayerPrefs.DeleteKey("Game "+game+" - Inv Slot 3");
		PlayerPrefs.DeleteKey("Game "+game+" - Fireball");
		PlayerPrefs.DeleteKey("Game "+game+" - Wings");

		// Flags each listed SizeShowHide to reset itself.
		for(int i=0 ; i<delete_Reset_SizeShowHide.Length ; i++) delete_Reset_SizeShowHide[i].resetValue = true;

	}

}
