// J34: the value helpers that most jobs rest on, driven over frames by a script in the loop, and
// SaveLoad (J02/J05) writing a slot's progress to PlayerPrefs and reading it back.
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts from the fresh world World builds, with its own PlayerPrefs file, and moves
/// time only through Run, so every timing check below is counted in frames at 60 a second.
/// </summary>
public class ValueHelperTests : World
{
    /// <summary>
    /// Calls the timer from the MonoBehaviour's own Update and counts the frames on which it
    /// reports current.
    /// </summary>
    class Driver : MonoBehaviour
    {
        public Timer timer = new Timer { every = 0.5f };
        public int fired;
        void Update() { timer.Update(); if (timer.current) fired++; }
    }

    // Calls the step from Update each frame, as the game's scripts call their helpers.
    class Loop : MonoBehaviour { public System.Action step; void Update() { step(); } }
    /// <summary>
    /// The Loop object is made on the spot, so the step starts running on the next frame that Run
    /// drives.
    /// </summary>
    static void Drive(System.Action step) { Make("loop").AddComponent<Loop>().step = step; }

    [Fact]
    public void TimerFiresEveryInterval()
    {
        var d = Make("driver").AddComponent<Driver>();
        Run(60); // one second at 60 frames a second
        // At 60 frames a second the run covers one second, and a 0.5 s interval in that second
        // gives two fires: one at 0.5 s and one at 1.0 s.
        Assert.Equal(2, d.fired);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ToggleBooleanReportsEachEdgeOnceWithItsTime()
    {
        var t = new ToggleBoolean();
        int frame = 0, ups = 0, downs = 0, flips = 0;
        // The input is true on frames 11 to 20 only, so there is one rising edge at frame 11 and
        // one falling edge at frame 21; justToggled counts both.
        Drive(() => { frame++; t.Update(frame > 10 && frame <= 20); if (t.toggledTrue) ups++; if (t.toggledFalse) downs++; if (t.justToggled) flips++; });
        Run(30);
        Assert.Equal((1, 1, 2), (ups, downs, flips));
        // The frame-11 edge is stamped with that frame's game time, which is 11/60 when frame n
        // sits at n/60 seconds.
        Assert.Equal(11 / 60f, t.toggledTrueTime, 4);
        Assert.Equal(21 / 60f, t.toggledFalseTime, 4);
        // toggledTime follows the later of the two edges.
        Assert.Equal(t.toggledFalseTime, t.toggledTime);
    }

    [Fact]
    public void EasesSettleOnTheirTargets()
    {
        var lerp = new FloatLerp { target = 1, speed = 5, magnet = 0.01f };
        var damp = new FloatSmoothDamp { target = 1, time = 0.2f };
        var move = new FloatMoveTowards { target = 1, speed = 2 };
        var v3 = new Vector3Lerp { target = new Vector3(1, 2, 3), speed = 5 };
        float moveAtHalf = 0;
        // Frame 29 comes just before half a second has passed, so the sample catches the
        // constant-rate move while it is still on its way to 1.
        Drive(() => { lerp.Lerp(); damp.SmoothDamp(); move.MoveTowards(); v3.Lerp(); if (Time.frameCount == 29) moveAtHalf = move.current; });
        Run(120);
        Assert.Equal(1f, lerp.current);          // the magnet snaps what the lerp only approaches
        Assert.False(lerp.changed);
        Assert.Equal(1f, damp.current, 2);
        Assert.True(moveAtHalf < 1f);           // constant rate: 2/s takes half a second
        Assert.Equal(1f, move.current);
        Assert.True(Vector3.Distance(v3.current, v3.target) < 0.01f);
    }

    [Fact]
    public void SpringsOvershootThenRestWhereGravitySagsThem()
    {
        var f = new FloatSpring { target = 1, springForce = 1, damp = 10 };
        // Worked rest point: 1 + (-15) / (15 × 1) = 0 on y, and x stays at its target of 1.
        var v = new Vector3Spring { target = Vector3.one, springForce = 1, damp = 10, gravity = new Vector3(0, -15, 0) };
        float peak = 0;
        Drive(() => { f.Spring(); v.Spring(); peak = Mathf.Max(peak, f.current); });
        Run(600);
        // The spring's peak above 1.05 shows that it passed its target before settling.
        Assert.True(peak > 1.05f);
        Assert.Equal(1f, f.current, 2);
        Assert.Equal(0f, v.current.y, 2);       // rest = target + gravity / (15 * springForce)
        Assert.Equal(1f, v.current.x, 2);
    }

    [Fact]
    public void TimerToggleAlternatesStartingWithB()
    {
        // Both durations are fixed ranges, so B is held for 0.5 s and A for 0.2 s, and the second
        // B window starts at 0.7 s.
        var tt = new TimerToggle { A = new ToggleBoolean(), B = new ToggleBoolean(), ADuration = new Vector2(0.2f, 0.2f), BDuration = new Vector2(0.5f, 0.5f) };
        Drive(() => tt.Update());
        Run(1);
        Assert.True(tt.B.current && tt.B.toggledTrue && !tt.A.current);
        // After this run 33 frames have passed, which is past B's 0.5 s window.
        Run(32);                                  // t = 0.55
        Assert.True(tt.A.current && !tt.B.current);
        // After this run 48 frames have passed, which is past the 0.7 s switch back to B.
        Run(15);                                  // t = 0.8
        Assert.True(tt.B.current && !tt.A.current);
    }

    [Fact]
    public void TimedEventTriggerOnceDoesNotRestartARunningWindow()
    {
        var e = new TimedEvent { duration = 0.505f };
        // Before any trigger the event has no time left.
        Assert.Equal(0f, e.TimeLeft());
        int starts = 0; float last = -1;
        // A window counts as started only when lastTriggerTime changes, so TriggerOnce calls made
        // inside a running window add nothing.
        Drive(() => { e.TriggerOnce(); if (e.lastTriggerTime != last) { starts++; last = e.lastTriggerTime; } });
        // Worked from 0.505 s: 1/60 + 0.505 is about 31.3/60, so the second window starts on frame
        // 32, and 32/60 + 0.505 is about 62.3/60, so the third starts on frame 63.
        Run(72);                                  // 1.2 s: windows start at 1/60, 32/60, 63/60
        Assert.Equal(3, starts);
        Assert.True(e.IsActive());
        // At frame 72 the third window has run (72 − 63)/60 = 9/60 s.
        Assert.Equal(9 / 60f, e.EventTime(), 4);
    }

    // The objects SaveLoad finds: "Start Screen" and "Hold Global Values" (both only read and
    // written here, so left disabled), and its save-disk icon.
    SaveLoad BuildSaveLoad(out StartScreen screen, out HoldGlobalValues hgv)
    {
        StartScreen s = null; HoldGlobalValues h = null; SaveLoad sl = null;
        // Engine.Build holds back Awake until the lambda ends, so every object SaveLoad looks for
        // exists before any of them wakes.
        Engine.Build(() =>
        {
            s = Make("Start Screen").AddComponent<StartScreen>();
            s.enabled = false;
            s.levels = new IslandLevel[10];
            for (int i = 0; i < 10; i++) s.levels[i] = new IslandLevel();
            h = Make("Hold Global Values").AddComponent<HoldGlobalValues>();
            h.enabled = false;
            var disk = Make("Save Disk", typeof(MeshRenderer)).AddComponent<BlinkMaterial>();
            disk.show = new ToggleBoolean();
            disk.blink = new TimerToggle { A = new ToggleBoolean(), B = new ToggleBoolean() };
            sl = Make("Save Load").AddComponent<SaveLoad>();
            sl.saveDiskGUI = disk;
            sl.delete_Reset_SizeShowHide = new SizeShowHide[0];
        });
        // One frame lets SaveLoad wake and find the objects before the tests set any values.
        Run(1);
        screen = s; hgv = h;
        return sl;
    }

    [Fact]
    public void SaveLoadWritesASlotAndReadsItBack()
    {
        var sl = BuildSaveLoad(out var screen, out var hgv);
        screen.currentGame = 1; screen.currentLevel = 4;
        // Level 2 gets completed and cat one, and level 3 gets cat three only; level 3 is left not
        // completed so the load can show that the flags are kept apart.
        screen.levels[2].completed = screen.levels[2].catOneSaved = screen.levels[3].catThreeSaved = true;
        hgv.hasFireball = 1;
        hgv.invSlots = new[] { Inv_ItemType.Empty, Inv_ItemType.Fireball_Potion, Inv_ItemType.Health_Potion };
        sl.saveNow = true;
        Run(1);
        Assert.Equal(4, PlayerPrefs.GetInt("Game 1 - Current Level"));
        Assert.Equal(1, PlayerPrefs.GetInt("Game 1 - Level 3 - Cat Three Saved"));
        // The slot's item is stored as its enum value, so index 2 holds Health_Potion's number.
        Assert.Equal(3, PlayerPrefs.GetInt("Game 1 - Inv Slot 2"));
        Assert.Equal(10f, sl.gameBScore, 3);     // 3 points of (10-1)*4-6
        Assert.Equal(0f, sl.gameAScore);
        // The two cats counted are cat one on level 2 and cat three on level 3.
        Assert.Equal(2, sl.GetCatsSaved());
        var icon = sl.saveDiskGUI.GetComponent<Renderer>();
        // Here 26 frames, about 0.43 s, have passed since the save; after the next run 66 frames,
        // 1.1 s, have passed.
        Run(25);
        Assert.True(icon.enabled);                // shown from 0.3 s to 0.9 s after the save
        Run(40);
        Assert.False(icon.enabled);

        // Clearing every saved field first means that each value the asserts find afterwards can
        // only have come from the load.
        screen.levels[2] = new IslandLevel(); screen.levels[3] = new IslandLevel(); screen.currentLevel = 0;
        hgv.hasFireball = 0; hgv.invSlots = null;
        sl.loadNow = true;
        Run(1);
        Assert.Equal(4, screen.currentLevel);
        Assert.True(screen.levels[2].completed && screen.levels[2].catOneSaved && screen.levels[3].catThreeSaved);
        Assert.False(screen.levels[3].completed);
        Assert.Equal(1, hgv.hasFireball);
        Assert.Equal(Inv_ItemType.Health_Potion, hgv.invSlots[2]);
        // The load raises setInvItems as well as filling the slots.
        Assert.True(hgv.setInvItems);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DeleteGameWipesOnlyThatSlot()
    {
        var sl = BuildSaveLoad(out var screen, out _);
        var reset = Make("Score Bar").AddComponent<SizeShowHide>();
        // The bar is disabled so that only DeleteGame can set its resetValue.
        reset.enabled = false;
        sl.delete_Reset_SizeShowHide = new[] { reset };
        screen.levels[0].completed = true;
        // Slots 0 and 2 get the same progress, so only the delete can make their scores differ.
        screen.currentGame = 0; sl.SaveGame();
        screen.currentGame = 2; sl.SaveGame();
        sl.DeleteGame(2);
        sl.LoadGameScore();
        Assert.Equal(0f, sl.gameCScore);
        Assert.True(sl.gameAScore > 0);
        Assert.False(PlayerPrefs.HasKey("Game 2 - Level 0 - Completed"));
        // DeleteGame also sets the reset flag on each SizeShowHide in delete_Reset_SizeShowHide.
        Assert.True(reset.resetValue);
        Assert.Empty(Engine.Errors);
    }
}
