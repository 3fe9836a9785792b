// J01–J05, the island's other parts, from the first scene, "Island": the cat flags of a loaded
// game, touches on the map and on the save slots, the trails, the island's name, the run smoke,
// the loading text and the object kept across loads.
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class StartChainMoreWorld : World
{
    // The example's scenes, each level swapped for one with only the shared pieces and a player
    // carrying the ControllerInput that Pause reads.
    protected static StartScreen Island()
    {
        Scenes.Register();
        for (int i = 1; i < Scenes.LevelNames.Length; i++) Engine.RegisterScene(Scenes.LevelNames[i], BareLevel);
        Engine.LoadScene("Island");
        return Object.FindObjectOfType<StartScreen>();
    }

    static void BareLevel()
    {
        Common.Prefabs();
        Common.CameraRig();
        Common.Spiral();
        Common.InputPad(false);
        Common.Pause();
        Common.MenuSounds();
        GameObject player = Common.Obj("Prospero");
        player.tag = "Player";
        Common.Obj("Controller Input", player.transform).AddComponent<ControllerInput>();
    }

    // Waits out the intro lock and the fall, lifts the title and waits for the slots to take input;
    // picks the slot under the cursor and waits out the lock that follows.
    protected static void ToGameSelect() { Run(120); Hold(5, "x"); Run(65); }
    protected static void ChooseSlot() { Hold(5, "x"); Run(160); }

    /// <summary>
    /// Writes the PlayerPrefs keys a saved level is read from, for example Save(1, 2) sets "Game 1
    /// - Level 2 - Completed" to 1. Only the cats passed as true are written and nothing is
    /// cleared. Game 0 is the first slot and game 1 is the one the cursor reaches after one
    /// "right", as the cat flag tests show.
    /// </summary>
    protected static void Save(int game, int level, bool one = false, bool two = false, bool three = false)
    {
        string k = "Game " + game + " - Level " + level + " - ";
        // Every level passed to Save counts as completed, whether or not any cats are set.
        PlayerPrefs.SetInt(k + "Completed", 1);
        if (one) PlayerPrefs.SetInt(k + "Cat One Saved", 1);
        if (two) PlayerPrefs.SetInt(k + "Cat Two Saved", 1);
        if (three) PlayerPrefs.SetInt(k + "Cat Three Saved", 1);
    }

    /// <summary>Touches the screen where the main camera sees a point, for a few frames.</summary>
    protected static void Touch(Vector3 world, int frames = 3)
    {
        // WorldToScreenPoint returns pixel x and y plus depth in z. The depth is dropped because
        // the mouse position is a flat screen point.
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // The touch and its position are both set before the frames run, so every frame in the run
        // sees a press at that point. Clearing Touching afterwards puts a release between two
        // Touch calls.
        Engine.Touching = true;
        Engine.MousePosition = new Vector3(p.x, p.y, 0);
        Run(frames);
        Engine.Touching = false;
    }

    /// <summary>
    /// GameObject.Find returns null when no active object has that name, so a wrong name fails here
    /// with a NullReferenceException.
    /// </summary>
    protected static Vector3 At(string name) { return GameObject.Find(name).transform.position; }

    /// <summary>
    /// Gives the first line of the popup's text only while its sign is showing, and null otherwise,
    /// which is what the tests use to assert that no question is up. The null check comes first so
    /// a scene without the popup doesn't throw.
    /// </summary>
    protected static string Question(StartScreen s) { return s.popupQuestion_InputQ != null && s.popupQuestion_InputQ.showingSign.current ? s.popupQuestion_InputQ.setText[0] : null; }

    /// <summary>
    /// Levels are counted from 1, so Flag(1) reads catFlags[0]. A level past the array's end
    /// throws.
    /// </summary>
    protected static CatFlag Flag(int level) { return Object.FindObjectOfType<CatFlags>().catFlags[level - 1]; }
}

public class StartChainMoreCatFlags : StartChainMoreWorld
{
    [Fact]
    public void TheLoadedGameShowsEachOpenLevelsFlagWithItsSavedCats()
    {
        // Game 1 has the Prologue done with cats one and two, and level 2 done with no cats. Level
        // 3 is left open but not done.
        Save(1, 1, one: true, two: true);
        Save(1, 2);
        StartScreen s = Island();
        ToGameSelect();
        // On the game select screen no game is loaded yet, so the Prologue pole has no flag.
        Assert.Null(Flag(1).currentFlagPrefab);
        // Level 3's no-cat asset is replaced before the game loads. Its flag is therefore built
        // from an object with a Renderer and two Standard materials but no Animation.
        Flag(3).flagPrefabNoCats = Engine.Asset(() =>                      // a flag with no Animation
        {
            GameObject cloth = Common.Art("Flag Without Animation");
            cloth.GetComponent<Renderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")), new Material(Shader.Find("Standard")) };
            return cloth;
        });
        // One step right moves to the second slot, which is game 1, the game the Save calls above
        // wrote.
        Hold(5, "right"); Run(5);
        ChooseSlot();

        CatFlag prologue = Flag(1);
        Assert.StartsWith("Flag 2 Cats", prologue.currentFlagPrefab.name);
        Assert.Equal(1f, prologue.rend.materials[1].color.a);                // completed: the cloth is solid
        // The cat faces fill material slots 2 and 3 in cat order.
        Assert.Equal("Cat 1", prologue.rend.materials[2].mainTexture.name);
        Assert.Equal("Cat 2", prologue.rend.materials[3].mainTexture.name);
        Assert.Equal(1f, prologue.animComp["Flag Raise"].normalizedTime);  // raised
        // Level 2 is completed without cats, so it gets the no-cat flag.
        Assert.StartsWith("Flag 0 Cats", Flag(2).currentFlagPrefab.name);
        Assert.StartsWith("Flag Without Animation", Flag(3).currentFlagPrefab.name);  // open, not done yet
        Assert.Equal(0f, Flag(3).rend.materials[1].color.a);
        Assert.Null(Flag(4).currentFlagPrefab);                              // still locked
        // The flag object is put under the pole's animated transform, so the raise animation
        // carries it.
        Assert.Same(prologue.animComp.transform, prologue.currentFlagPrefab.transform.parent);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GoingBackLowersTheFlagsAndAnotherGameReplacesThemFacesFillingFromTheFirstSlot()
    {
        // The first slot has cats two and three and the second slot has only cat three, so the
        // face slots are filled differently in each.
        Save(0, 1, two: true, three: true);
        Save(1, 1, three: true);
        StartScreen s = Island();
        ToGameSelect();
        ChooseSlot();
        CatFlag prologue = Flag(1);
        GameObject first = prologue.currentFlagPrefab;
        Assert.StartsWith("Flag 2 Cats", first.name);
        // Cat two goes in the first face slot, material 2, even though cat one is missing.
        Assert.Equal("Cat 2", prologue.rend.materials[2].mainTexture.name);
        Assert.Equal("Cat 3", prologue.rend.materials[3].mainTexture.name);

        Hold(5, "backspace"); Run(5);
        Hold(5, "x"); Run(5);                                            // "go back?" yes
        Assert.False(prologue.show.current);
        // Lowering the flag winds Flag Raise back to its start.
        Assert.Equal(0f, prologue.animComp["Flag Raise"].normalizedTime);

        // After the wait, one step right reaches the second slot, game 1.
        Run(160);
        Hold(5, "right"); Run(5);
        ChooseSlot();
        Assert.Equal(1, s.currentGame);
        // Unity's == reports a destroyed object as null while the C# reference itself stays set,
        // so this checks that the first game's flag was destroyed. Assert.Null would not see that.
        Assert.True(first == null);                                      // one flag per pole
        Assert.StartsWith("Flag 1 Cats", prologue.currentFlagPrefab.name);
        Assert.Equal("Cat 3", prologue.rend.materials[2].mainTexture.name);
        // Cast<Transform> enumerates the pole's direct children, and Single requires exactly one.
        Assert.Single(prologue.animComp.transform.Cast<Transform>());
        Assert.Empty(Engine.Errors);
    }
}

public class StartChainMoreTouch : StartChainMoreWorld
{
    [Fact]
    public void TouchingANeighbourWalksThereAndTouchingTheCurrentLevelAsksToEnter()
    {
        // Only the Prologue is done, which makes the Tower the open neighbour.
        Save(0, 1);
        StartScreen s = Island();
        ToGameSelect();
        ChooseSlot();
        Assert.Equal(1, s.currentLevel);

        // The first touch on a neighbour changes currentLevel at once and starts the path
        // animation between the two places.
        Touch(At("Touch Tower"));
        Assert.Equal(StartScreen.level_Tower, s.currentLevel);
        Assert.True(GameObject.Find("Island Animation Path").GetComponent<Animation>()["Path House-Tower"].enabled);
        // The walk is waited out, so the next touch lands on the level that is now current.
        Run(200);

        Touch(At("Touch Tower"));
        Run(5);
        Assert.Equal("enter level?", Question(s));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TouchingAGameSlotSelectsItAndASecondTouchLoadsIt()
    {
        // Nothing is saved here, so each slot is an empty game.
        StartScreen s = Island();
        ToGameSelect();
        // The first touch on a slot that isn't selected only selects it and sets currentGame. The
        // select screen stays up.
        Touch(At("Touch Game B"));
        Run(5);
        Assert.Equal(1, s.gameSelect.currentGame);
        Assert.Equal(1, s.currentGame);
        Assert.True(s.gameSelect.show);

        // The wait lets the select screen take input again before the second touch.
        Run(30);
        Touch(At("Touch Game B"));
        Run(5);
        Assert.False(s.gameSelect.show);
        // An empty game starts at the Prologue.
        Assert.Equal(StartScreen.level_Prologue, s.currentLevel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ATrashTouchPicksTheRowOnlyOnTheChosenGameThenAsksDelete()
    {
        StartScreen s = Island();
        ToGameSelect();
        Touch(At("Touch Game B Trash"));                 // another game: that game, its game row
        Run(30);
        Assert.Equal(1, s.gameSelect.currentGame);
        Assert.Equal(0, s.gameSelect.currentRow);

        Touch(At("Touch Game B Trash"));                 // the chosen game: its trash bin row
        Run(30);
        Assert.Equal(1, s.gameSelect.currentRow);
        // Moving onto the trash row asks nothing yet.
        Assert.Null(Question(s));

        Touch(At("Touch Game B Trash"));                 // that row again: A
        Run(5);
        Assert.Equal("delete game?", Question(s));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ALockedOrFarLevelIgnoresTheTouch()
    {
        Save(0, 1);
        StartScreen s = Island();
        ToGameSelect();
        ChooseSlot();
        // The touch point markers are drawn only for levels that can be reached from the current
        // one, as the two renderer checks below show.
        Touch(At("Touch Dark Forest"));                  // open once the Tower is done; not yet
        Run(30);
        Touch(At("Touch Deep Lake"));                    // not next to the Prologue
        Run(30);
        Assert.Equal(StartScreen.level_Prologue, s.currentLevel);
        Assert.False(GameObject.Find("Touch Dark Forest").GetComponent<TouchPoint>().pointRenderer.enabled);
        Assert.True(GameObject.Find("Touch Tower").GetComponent<TouchPoint>().pointRenderer.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WhileAQuestionShowsTheLevelTouchIsOffAndLeavesNoEnterQuestionBehind()
    {
        StartScreen s = Island();
        ToGameSelect();
        ChooseSlot();
        Hold(5, "backspace"); Run(5);
        Assert.Equal("go back?", Question(s));
        // This touch arrives while "go back?" is showing.
        Touch(At("Touch Prologue"));
        Run(30);
        Hold(5, "z"); Run(30);                            // no: stay on the map
        Assert.Null(Question(s));
        // The touch made during the question was not stored, so the map asks nothing once the
        // question closes.
        Assert.False(s.tP_EnterLevel);
        Assert.Empty(Engine.Errors);
    }
}

public class StartChainMoreTrails : StartChainMoreWorld
{
    [Fact]
    public void TheTrailOutOfTheCurrentLevelShowsItsParticlesAlongTheLink()
    {
        Save(0, 1);
        Island();
        ToGameSelect();
        ChooseSlot();
        ParticleFollowTrail toTower = GameObject.Find("Trail Prologue-Tower").GetComponent<ParticleFollowTrail>();
        // The trail leading from the current level to its open neighbour is shown forward. A trail
        // further along stays hidden.
        Assert.True(toTower.show);
        Assert.False(toTower.reverse);
        Assert.False(GameObject.Find("Trail Tower-Dark Forest").GetComponent<ParticleFollowTrail>().show);
        Assert.True(toTower.pRenderer.material.color.a > 0.9f);
        // The particles are read back after the slot loads, and the range checks below hold each
        // one along the link's span.
        Particle[] particles = toTower.pEmitter.particles;
        Assert.NotEmpty(particles);
        Assert.All(particles, p => Assert.InRange(p.position.x, -0.1f, 5.1f));
        Assert.All(particles, p => Assert.InRange(p.position.y, -0.1f, 1f));
        // Each particle lives its whole energy (trail length / speed), so the trail stays full.
        Assert.True(particles.Length >= (int)(toTower.pEmitter.maxEnergy * toTower.rate) - 1, particles.Length + " particles");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TrailsHideWhileWalkingAndComeBackReversedFromTheNewLevel()
    {
        Save(0, 1);
        StartScreen s = Island();
        ToGameSelect();
        ChooseSlot();
        ParticleFollowTrail link = GameObject.Find("Trail Prologue-Tower").GetComponent<ParticleFollowTrail>();
        // Holding right walks from the Prologue to the Tower. The level changes within the first
        // frames of the walk.
        Hold(5, "right"); Run(60);
        Assert.Equal(StartScreen.level_Tower, s.currentLevel);
        Assert.False(link.show);                          // the path is being walked
        Run(200);
        Assert.True(link.show);
        Assert.True(link.reverse);                        // back toward the Prologue
        Assert.Empty(Engine.Errors);
    }
}

public class StartChainMoreIslandName : StartChainMoreWorld
{
    [Fact]
    public void TheScrollUnrollsAfterAGameLoadsAndRollsUpOnGoingBack()
    {
        StartScreen s = Island();
        ScrollIslandName scroll = Object.FindObjectOfType<ScrollIslandName>();
        ToGameSelect();
        // The scroll's renderers stay off until a game is loaded.
        Assert.All(scroll.scrollRenderers, r => Assert.False(r.enabled));
        ChooseSlot();
        Assert.All(scroll.scrollRenderers, r => Assert.True(r.enabled));
        // A speed of 1 plays Scroll Open forward, which unrolls the scroll.
        Assert.Equal(1f, scroll.GetComponent<Animation>()["Scroll Open"].speed);

        Hold(5, "backspace"); Run(5);
        // Answering yes to "go back?" hides the scroll and winds its animation back to the start.
        Hold(5, "x"); Run(5);
        Assert.All(scroll.scrollRenderers, r => Assert.False(r.enabled));
        Assert.Equal(0f, scroll.GetComponent<Animation>()["Scroll Open"].time);
        Assert.Empty(Engine.Errors);
    }
}

public class StartChainMoreSmoke : StartChainMoreWorld
{
    [Fact]
    public void DustPuffsFollowTheRunOnly()
    {
        Save(0, 1);
        Island();
        ToGameSelect();
        ChooseSlot();
        PrefabGenerator puffs = Object.FindObjectOfType<ProsperoIslandSmoke>().prefGen;
        // While Prospero stands, the puff generator stays off.
        Assert.False(puffs.enabled);
        Hold(5, "right"); Run(20);
        Assert.True(puffs.enabled);
        Transform prospero = GameObject.Find("Prospero (Island)").transform;
        // First throws if no puff was made, so this also checks that running spawned one.
        GameObject puff = Object.FindObjectsOfType<GameObject>().First(g => g.name.StartsWith("Run Smoke Puff"));
        // Each puff is half the player's x scale. Abs is used on both sides so that either sign of
        // the scale compares equal.
        Assert.Equal(Mathf.Abs(prospero.localScale.x) * 0.5f, Mathf.Abs(puff.transform.localScale.x));
        Run(200);
        // When the walk is over, the generator is switched off again.
        Assert.False(puffs.enabled);
        Assert.Empty(Engine.Errors);
    }
}

public class StartChainMoreLoading : StartChainMoreWorld
{
    [Fact]
    public void TheLoadingTextShowsWhileALevelLoadsAndFollowsTheLevelsCamera()
    {
        StartScreen s = Island();
        Renderer text = GameObject.Find("Loading Text").GetComponentInChildren<Renderer>();
        // After a single frame the text is still hidden.
        Run(1);
        Assert.False(text.enabled);                       // the first seconds: hidden even though the spiral is shut
        ToGameSelect();
        Assert.False(text.enabled);                       // the spiral is open
        ChooseSlot();
        // The first "x" after choosing a slot brings up "enter level?" for the current level.
        Hold(5, "x"); Run(30);
        Hold(5, "x"); Run(20);                            // "enter level?" yes: the spiral closes
        Assert.True(text.enabled);
        while (Engine.ActiveScene == "Island" && Time.time < 30f) Run(1);
        // The loop above stops on a scene change or when Time.time reaches 30. This line fails if
        // the load never happened.
        Assert.Equal("Prologue", Engine.ActiveScene);
        Run(1);
        Assert.True(text.enabled);
        // After the load, the text's Parent component follows the Prologue's main camera rather
        // than the Island's.
        Assert.Same(Camera.main.transform, text.transform.parent.GetComponent<Parent>().target);
        Run(90);
        Assert.False(text.enabled);                       // the level's spiral is open
        Assert.Empty(Engine.Errors);
    }
}

public class StartChainMorePreserve : StartChainMoreWorld
{
    [Fact]
    public void TheKeptObjectSurvivesTheLoadsAndTheIslandsNewCopyGoes()
    {
        Island();
        // The object is taken before any load, so the assert below can compare it to what
        // survives.
        GameObject kept = GameObject.Find("Loading Text");
        ToGameSelect();
        ChooseSlot();
        Hold(5, "x"); Run(30);
        Hold(5, "x"); Run(90);
        Assert.Equal("Prologue", Engine.ActiveScene);
        // The same instance is still there after the Prologue loads.
        Assert.Same(kept, GameObject.Find("Loading Text"));

        // Return and two yeses lead back to the Island, as the scene check below confirms.
        Hold(5, "return"); Run(30);
        Hold(5, "x"); Run(30);
        Hold(5, "x"); Run(90);
        Assert.Equal("Island", Engine.ActiveScene);
        Run(1);
        // Loading the Island builds a new Loading Text. Single requires exactly one
        // PreserveAfterSceneChange, and Same requires it to be the kept one, so the Island's new
        // copy is gone.
        Assert.Same(kept, Object.FindObjectsOfType<PreserveAfterSceneChange>().Single().gameObject);
        Assert.Equal("Loading Text", kept.name);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithDeleteCopyOffTheNewScenesCopyStays()
    {
        GameObject kept = null;
        // The first scene holds a Keeper with deleteCopy turned off.
        Engine.Build(() => { kept = Make("Keeper", typeof(PreserveAfterSceneChange)); kept.GetComponent<PreserveAfterSceneChange>().deleteCopy = false; });
        // "Next" builds a second Keeper plus an unrelated object.
        Engine.RegisterScene("Next", () => { Make("Keeper", typeof(PreserveAfterSceneChange)); Make("Other"); });
        Run(2);
        Engine.LoadScene("Next");
        Run(2);
        // Both Keepers exist after the load: the kept one and the new scene's copy.
        Assert.Equal(2, Object.FindObjectsOfType<GameObject>().Count(g => g.name == "Keeper"));
        // The kept object was neither destroyed nor replaced.
        Assert.False(kept == null);
        Assert.Empty(Engine.Errors);
    }
}
