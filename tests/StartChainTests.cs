// J01–J05: the start chain from the first scene, "Island", driven by typed keys: the title, the
// save slots, the island map, entering a level and coming back with the progress saved.
using UnityEngine;
using Xunit;

public class StartChainTests : StartChainMoreWorld
{
    /// <summary>
    /// Writes the PlayerPrefs keys a saved slot is read from. For example, SaveLevel(1, 2, false)
    /// sets "Game 1 - Level 2 - Completed" to 1 and writes no cat key.
    /// </summary>
    static void SaveLevel(int game, int level, bool catOne)
    {
        PlayerPrefs.SetInt("Game " + game + " - Level " + level + " - Completed", 1);
        if (catOne) PlayerPrefs.SetInt("Game " + game + " - Level " + level + " - Cat One Saved", 1);
    }

    [Fact]
    public void J01_TitleFallsKeyLiftsItGameSelectOpensSpiralClosesOverSceneChange()
    {
        // Island() returns the StartScreen that the checks below read.
        StartScreen s = Island();
        Title title = s.titleScript;
        // After 120 frames with no input the title has started and shows, while game select is
        // still hidden.
        Run(120);
        Assert.True(title.started);
        Assert.True(title.titleRenderer.enabled);
        Assert.False(s.gameSelect.show);

        // The x press lifts the title at once. Game select opens 65 frames later, and the title
        // hides after 60 more.
        Hold(5, "x");
        Assert.True(title.wentUp);
        Run(65);
        Assert.True(s.gameSelect.show);
        Run(60);
        Assert.False(title.titleRenderer.enabled);

        ChooseSlot();
        Hold(5, "x"); Run(30);            // "enter level?"
        Hold(5, "x");                     // yes: the spiral starts closing
        ScreenSpiral spiral = s.spiral;
        bool closedOnLastIslandFrame = false;
        // Each frame the loop records the spiral's state while Island is active, so after the
        // change the flag holds the last Island frame. Time.time < 20 ends the loop if the scene
        // never changes.
        while (Engine.ActiveScene == "Island" && Time.time < 20f) { closedOnLastIslandFrame = spiral.IsClosed(); Run(1); }
        Assert.Equal("Prologue", Engine.ActiveScene);
        Assert.True(closedOnLastIslandFrame);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J02_NewSlotStartsAtPrologue()
    {
        StartScreen s = Island();
        ToGameSelect();
        Assert.Equal("EMPTY", s.gameAText.displayText);
        ChooseSlot();
        Assert.Equal(0, s.currentGame);
        // A fresh slot starts at the Prologue level.
        Assert.Equal(StartScreen.level_Prologue, s.currentLevel);
        Assert.False(s.gameSelect.show);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J02_SlotChoiceStopsAtTheLastSlot()
    {
        StartScreen s = Island();
        ToGameSelect();
        // Three right presses from slot 0 would go past slot 2, but the cursor stops at slot 2.
        for (int i = 0; i < 3; i++) { Hold(5, "right"); Run(5); }
        Assert.Equal(2, s.gameSelect.currentGame);
        Assert.Equal(2, s.currentGame);
    }

    [Fact]
    public void J02_SavedSlotLoadsItsLevelCompletedLevelsAndCats()
    {
        PlayerPrefs.SetInt("Game 1 - Current Level", 3);
        SaveLevel(1, 1, true);
        SaveLevel(1, 2, false);
        StartScreen s = Island();
        ToGameSelect();
        // Two completed levels plus one saved cat make the three points. 3/46 is about 6.5, shown
        // as 6.
        Assert.Equal("SCORE 6%", s.gameBText.displayText);   // 3 points of 46

        Hold(5, "right"); Run(5);
        ChooseSlot();
        Assert.Equal(1, s.currentGame);
        Assert.Equal(3, s.currentLevel);
        // Level 3, the current one, is not yet completed.
        Assert.True(s.levels[1].completed && s.levels[2].completed && !s.levels[3].completed);
        Assert.True(s.levels[1].catOneSaved);
        Assert.False(s.levels[2].catOneSaved);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J02_DeleteAsksFirstBAnswersNoAThenDeletes()
    {
        PlayerPrefs.SetInt("Game 0 - Current Level", 2);
        SaveLevel(0, 1, true);
        StartScreen s = Island();
        ToGameSelect();
        // Down moves the cursor to row 1, where x asks to delete.
        Hold(5, "down"); Run(5);
        Assert.Equal(1, s.gameSelect.currentRow);

        Hold(5, "x"); Run(5);
        Assert.Equal("delete game?", Question(s));
        // z answers no, and the saved keys are untouched.
        Hold(5, "z"); Run(5);
        Assert.False(s.question_DeleteGame);
        Assert.Equal(1, PlayerPrefs.GetInt("Game 0 - Level 1 - Completed"));

        // x asks again and the second x confirms. Every key of the slot reads 0 afterwards, and
        // the slot shows EMPTY.
        Hold(5, "x"); Run(5);
        Hold(5, "x"); Run(5);
        Assert.Equal(0, PlayerPrefs.GetInt("Game 0 - Level 1 - Completed"));
        Assert.Equal(0, PlayerPrefs.GetInt("Game 0 - Level 1 - Cat One Saved"));
        Assert.Equal(0, PlayerPrefs.GetInt("Game 0 - Current Level"));
        Assert.Equal("EMPTY", s.gameAText.displayText);
        Assert.True(s.gameSelect.show);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J02_SelectAsksExitGameAndAQuits()
    {
        StartScreen s = Island();
        ToGameSelect();
        Hold(5, "backspace"); Run(5);
        Assert.Equal("exit game?", Question(s));
        // Quit is requested only after x answers yes, checked with no extra frames run.
        Assert.False(Engine.QuitRequested);
        Hold(5, "x");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J03_WalksTheMapAlongUnlockedLinksOnly()
    {
        SaveLevel(0, 1, false);           // the Prologue done: the Tower is open, the Dark Forest not
        StartScreen s = Island();
        ToGameSelect();
        ChooseSlot();
        Assert.Equal(1, s.currentLevel);

        // Right moves from the Prologue to the Tower along an unlocked link. The path animation
        // runs forward at speed 1.
        Hold(5, "right"); Run(5);
        Assert.Equal(StartScreen.level_Tower, s.currentLevel);
        AnimationState path = GameObject.Find("Island Animation Path").GetComponent<Animation>()["Path House-Tower"];
        Assert.True(path.enabled);                               // Prospero walks the path to the Tower
        Assert.Equal(1f, path.speed);
        Run(155);

        Hold(5, "right"); Run(160);
        Assert.Equal(StartScreen.level_Tower, s.currentLevel);   // the Dark Forest is locked
        Hold(5, "up"); Run(160);
        Assert.Equal(StartScreen.level_Tower, s.currentLevel);   // no link up from the Tower

        Hold(5, "left"); Run(160);
        Assert.Equal(StartScreen.level_Prologue, s.currentLevel);
        // Walking back plays the same path at speed -1.
        Assert.Equal(-1f, path.speed);                           // the same path walked back
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J04_TooFewCatsMeowsAndShowsTheBalloonWithoutLoading()
    {
        PlayerPrefs.SetInt("Game 0 - Current Level", 3);   // the Dark Forest asks for one cat
        SaveLevel(0, 1, false);
        SaveLevel(0, 2, false);
        StartScreen s = Island();
        ToGameSelect();
        ChooseSlot();
        RescueMoreCats more = Object.FindObjectOfType<RescueMoreCats>();
        // With no cats saved, one more is needed and the balloon shows.
        Assert.Equal(1, more.catsNeeded);
        Assert.True(more.show.current);

        // x on a level that needs cats meows instead of asking. Ninety frames later there is no
        // question, no entering and still the Island.
        Hold(5, "x");
        Assert.Contains(more.meowSounds, m => m.isPlaying);
        Run(90);
        Assert.False(s.question_EnterThisLevel);
        Assert.False(s.enteringLevel);
        Assert.Equal("Island", Engine.ActiveScene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J04_EnoughCatsAsksEnterLevelThenALoadsThatLevel()
    {
        PlayerPrefs.SetInt("Game 0 - Current Level", 3);
        // The cat saved in level 1 covers the need, so catsNeeded is 0.
        SaveLevel(0, 1, true);
        SaveLevel(0, 2, false);
        StartScreen s = Island();
        ToGameSelect();
        ChooseSlot();
        Assert.Equal(0, Object.FindObjectOfType<RescueMoreCats>().catsNeeded);

        Hold(5, "x"); Run(5);
        Assert.Equal("enter level?", Question(s));
        Assert.Equal("Island", Engine.ActiveScene);
        // The second x answers yes, and the Dark Forest is active within 90 frames.
        Hold(5, "x"); Run(90);
        Assert.Equal("Dark Forest", Engine.ActiveScene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J04_SelectAsksGoBackAndAReturnsToGameSelect()
    {
        StartScreen s = Island();
        ToGameSelect();
        ChooseSlot();
        // Select on the map asks "go back?". Yes leaves the map, with currentLevel -1 and game
        // select shown.
        Hold(5, "backspace"); Run(5);
        Assert.Equal("go back?", Question(s));
        Hold(5, "x"); Run(5);
        Assert.Equal(-1, s.currentLevel);
        Assert.True(s.gameSelect.show);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J05_OneGlobalCopySurvivesAndACompletedLevelIsSavedBackOnTheIsland()
    {
        StartScreen s = Island();
        // The holder from the Island is kept so that identity can be checked after each scene
        // change.
        HoldGlobalValues global = Object.FindObjectOfType<HoldGlobalValues>();
        ToGameSelect();
        ChooseSlot();
        Hold(5, "x"); Run(5);
        Hold(5, "x"); Run(90);
        Assert.Equal("Prologue", Engine.ActiveScene);
        // The same instance is found in the Prologue: it survived the load.
        Assert.Same(global, Object.FindObjectOfType<HoldGlobalValues>());
        Assert.Equal(1, global.currentLevel);

        // what the end machine does when the level is finished
        global.completedLevels[1] = true;
        global.catOneSaved[1] = true;
        // saveChanges marks these flags to be written once the island is back.
        global.saveChanges = true;
        Hold(5, "return"); Run(30);       // pause, "go back?", yes
        Hold(5, "x"); Run(30);
        Hold(5, "x"); Run(90);

        Assert.Equal("Island", Engine.ActiveScene);
        Run(2);
        // Two frames after the change, exactly one holder exists, and it is the original instance.
        Assert.Single(Object.FindObjectsOfType<HoldGlobalValues>());
        Assert.Same(global, Object.FindObjectOfType<HoldGlobalValues>());
        // The StartScreen is looked up again because the Island scene was rebuilt.
        s = Object.FindObjectOfType<StartScreen>();
        Assert.Equal(1, s.currentLevel);
        // On return the title has not started and the map stands on level 1.
        Assert.False(s.titleScript.started);
        Assert.True(s.levels[1].completed);
        // The flags set in the level end up in PlayerPrefs under game 0.
        Assert.Equal(1, PlayerPrefs.GetInt("Game 0 - Level 1 - Completed"));
        Assert.Equal(1, PlayerPrefs.GetInt("Game 0 - Level 1 - Cat One Saved"));
        Assert.Equal(1, PlayerPrefs.GetInt("Game 0 - Current Level"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J05_QuitKeyAsksExitGameBKeepsPlayingAQuits()
    {
        StartScreen s = Island();
        HoldGlobalValues global = Object.FindObjectOfType<HoldGlobalValues>();
        ToGameSelect();
        ChooseSlot();
        Hold(5, "escape"); Run(5);
        // Escape asks "exit game?" through the holder's popup and disables the StartScreen
        // meanwhile. z answers no and enables it again.
        Assert.Equal("exit game?", global.popupQuestion_InputQ.setText[0]);
        Assert.False(s.enabled);
        Hold(5, "z"); Run(5);
        Assert.True(s.enabled);
        Assert.False(Engine.QuitRequested);

        Hold(5, "escape"); Run(5);
        Hold(5, "x");
        Assert.True(Engine.QuitRequested);
        Assert.Empty(Engine.Errors);
    }
}
