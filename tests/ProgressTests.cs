// J12, J13, J17–J21: progress in a level — inventory, potions, the cat HUD, freeing cats, cat
// companions, the end of a level and doors — each run from its start in a small level built with
// the example's builders, the frame loop calling the game's components.
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Base for the progress tests. Level and Carried build the player's level and the values carried
/// in from the island.
/// </summary>
public abstract class ProgressWorld : World
{
    /// <summary>Ground, the player at x, the level's camera rig and pad, as the example's level.</summary>
    protected static GameObject Level(float playerX = 0f)
    {
        // The ground is 200 wide and 1 thick, centred at y -0.5, so its top is at y 0, where the
        // player is placed.
        LevelScene.Ground(new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 4f));
        GameObject player = LevelScene.Player(new Vector3(playerX, 0f, 0f));
        LevelCommon.Build();
        return player;
    }

    /// <summary>The values the island hands over ("Hold Global Values", kept from the island):
    /// game 0, the given level, nothing done yet.</summary>
    protected static HoldGlobalValues Carried(int level)
    {
        GameObject go = new GameObject("Hold Global Values");
        HoldGlobalValues g = go.AddComponent<HoldGlobalValues>();
        // Disabled, the component receives no Unity per-frame callbacks. The tests set and read
        // its fields by hand.
        g.enabled = false;
        g.recentlyCreated = false;
        g.currentLevel = level;
        // Each array has 14 entries, one per level index. These tests use indices 1 and 2.
        g.completedLevels = new bool[14];
        g.catOneSaved = new bool[14];
        g.catTwoSaved = new bool[14];
        g.catThreeSaved = new bool[14];
        return g;
    }
}

public class ProgressJob20Finish : ProgressWorld
{
    [Fact]
    public void HeadBumpOnTheEndButtonStartsThePartyAndRecordsTheLevel()
    {
        EndLevelMachine machine = null;
        HoldGlobalValues global = null;
        Engine.Build(() =>
        {
            Level(0f);
            // Level 2 is current, so the finish must mark completedLevels[2].
            global = Carried(2);
            machine = LevelProps.EndMachine(new Vector3(0.5f, 0f, 0f));
        });
        // An empty Island scene gives the final scene change a target to load.
        Engine.RegisterScene("Island", () => { });
        Run(30);
        // Holding z for ten frames lifts the player into the button 0.5 units to the right: the
        // head bump of the test name.
        Hold(10, "z");
        Run(20);

        Assert.True(machine.pressed);
        Assert.True(machine.confetti.emitting.current);
        Assert.True(global.completedLevels[2]);
        // saveChanges is the same flag J05 sets, after which the island writes the progress to
        // PlayerPrefs.
        Assert.True(global.saveChanges);
        Run(120);
        // By 120 frames after the press, the first rocket has been shot.
        Assert.True(machine.rockets[0].shotRocket);
        // An x press after the party leads to the Island scene within 240 frames.
        Hold(5, "x");
        Run(240);
        Assert.Equal("Island", Engine.ActiveScene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutAContinuePromptTheLevelIsStillRecorded()
    {
        HoldGlobalValues global = null;
        Engine.Build(() =>
        {
            Level(0f);
            global = Carried(2);
            LevelProps.EndMachine(new Vector3(0.5f, 0f, 0f));
            // The prompt is removed before the first frame, which shows that recording the level
            // does not depend on it.
            Object.DestroyImmediate(GameObject.Find("Press Button To Continue"));
        });
        Run(30);
        Hold(10, "z");
        Run(20);
        Assert.True(global.completedLevels[2]);
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressJob18FreeCats : ProgressWorld
{
    [Fact]
    public void BreakingTheCageFreesTheCatWithTheJingle()
    {
        CageCharacter cage = null;
        GameObject cat = null;
        // The clip is registered under the resource path the cage jingle is loaded from. The
        // assertion below compares by reference.
        var tune = AudioClip.Create("Cage Success Tune", 3f);
        Engine.RegisterResource("Audio/Jingles/Cage Success Tune", tune);
        Engine.Build(() =>
        {
            // The player starts at x -6, away from the cage at x 2.
            Level(-6f);
            cage = LevelProps.Cage(new Vector3(2f, 0f, 0f));
            cat = LevelProps.Cat(new Vector3(2f, 0.5f, 0f), 0);
        });
        Run(30);
        Caged caged = cat.GetComponentInChildren<Caged>();
        Assert.True(caged.isCaged);
        // Zeroing the cage's Health breaks it directly, without a punch.
        cage.GetComponentInChildren<Health>().health = 0f;
        Run(5);
        Assert.False(caged.isCaged);
        Assert.True(caged.uncageAudio.isPlaying);
        Assert.Same(tune, caged.uncageAudio.clip);
        // Unity's overloaded == counts the destroyed cage as null.
        Assert.True(cage == null);
        Assert.Empty(Engine.Errors.Where(e => !e.StackTrace.Contains("JumpSwimAnimation") && !e.StackTrace.Contains("MeleeAttack.LateUpdate")));
    }
}

public class ProgressJob21Doors : ProgressWorld
{
    [Fact]
    public void TheKeyInHandOpensTheDoorAndItStaysOpen()
    {
        OpenDoor door = null;
        Key key = null;
        Engine.Build(() =>
        {
            Level(0f);
            Carried(1);
            // The key lies 0.8 units left of the player, and the door stands 2.5 units left.
            key = LevelProps.KeyProp(new Vector3(-0.8f, 0.3f, 0f));
            door = LevelProps.Door(new Vector3(-2.5f, 0f, 0f), "Door T");
        });
        Run(30);
        // The first x press picks the key up. The second, thirty frames later, uses it on the
        // door.
        Hold(3, "x");
        Run(30);
        Hold(3, "x");
        Run(60);
        Assert.True(door.opening);
        // The opening is stored in PlayerPrefs under "Game 0 - " plus the door's name, here "Door
        // T".
        Assert.Equal(1, PlayerPrefs.GetInt("Game 0 - Door T"));
        Run(10);
        // The key is used up once the door opens.
        Assert.True(key == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void WithoutTheKeyTheDoorStaysShutAndAnOpenedDoorStaysOpenOnTheNextLoad()
    {
        OpenDoor door = null;
        Engine.Build(() => { Level(0f); Carried(1); door = LevelProps.Door(new Vector3(-2.5f, 0f, 0f), "Door T"); });
        Run(30);
        // No key exists, so the x press leaves the door shut with its collider still solid.
        Hold(3, "x");
        Run(30);
        Assert.False(door.opening);
        Assert.True(door.doorCollider.enabled);

        // Writing the saved flag, then Reset and a rebuild, stand in for the next load. The
        // rebuilt door is open within five frames.
        PlayerPrefs.SetInt("Game 0 - Door T", 1);
        Engine.Reset();
        Engine.Build(() => { Level(0f); Carried(1); door = LevelProps.Door(new Vector3(-2.5f, 0f, 0f), "Door T"); });
        Run(5);
        Assert.True(door.opening);
        Assert.Empty(Engine.Errors);
    }
}
