// J06, J07, J15, J25, J28–J31: the rest of the world, each run from its start in a small scene.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// A level always has its main camera; Health and the HUD read it.
static class WorldScene
{
    /// <summary>
    /// Calls LevelCommon.Prefabs before anything else, then places a camera ten units back on z
    /// with the "MainCamera" tag that Camera.main looks for.
    /// </summary>
    public static Camera MainCamera()
    {
        LevelCommon.Prefabs();
        var cam = new GameObject("Main Camera", typeof(Camera));
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        return cam.GetComponent<Camera>();
    }

    /// <summary>
    /// A HUD gauge as the GUI scenes hold it: four balls (Shakiness children) whose frames are
    /// vertex-colour groups of one mesh, one group per ball, with frames 0–4 as UV offsets.
    /// </summary>
    public static GameObject Gauge(string name, params Type[] gauge)
    {
        // Each vertex carries one of four colours, and each ScrollGroup takes one colour in the
        // same order, so vertex i belongs to ball i. Every ball's UVFrameGroup lists five offsets,
        // 0 to 0.8 in steps of 0.2. Frame 4 of ball 3 therefore puts vertex 3, the yellow one, at
        // UV (0.8, 0).
        var go = new GameObject(name, gauge);
        var mesh = new Mesh();
        var colors = new[] { Color.red, Color.green, Color.blue, Color.yellow };
        mesh.vertices = new Vector3[4];
        mesh.uv = new Vector2[4];
        mesh.colors = colors;
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshRenderer>();
        var vcg = go.AddComponent<VertexColorGroups>();
        vcg.scrollGroups = colors.Select(c => new ScrollGroup { color = c }).ToArray();
        var fg = go.AddComponent<UVFrameGroups>();
        fg.uvOffsetGroups = Enumerable.Range(0, 4).Select(g => new UVFrameGroup
        {
            name = "Ball " + g,
            uvOffset = Enumerable.Range(0, 5).Select(f => new UVFrameOffset { name = "F" + f, offset = new Vector2(0.2f * f, 0) }).ToArray()
        }).ToArray();
        // The four children are added after the groups; SetParent with false leaves them at the
        // gauge's origin.
        for (int i = 0; i < 4; i++) new GameObject("Ball " + i, typeof(Shakiness)).transform.SetParent(go.transform, false);
        return go;
    }
}

public class WorldJob15Water : World
{
    // A body with the water parts under it, as the character carries them.
    static (Rigidbody body, UnderWater uw, Stamina st, Health hp) Swimmer(Vector3 at)
    {
        GameObject body = Make("Swimmer", typeof(Rigidbody));
        body.transform.position = at;
        // The detector is a child at local zero, so it shares the body's position. Health starts
        // at 100, the baseline the drowning test subtracts from.
        GameObject c = Make("Water Detector", typeof(UnderWater), typeof(Stamina), typeof(Health));
        c.transform.parent = body.transform;
        c.transform.localPosition = Vector3.zero;
        c.GetComponent<Health>().health = 100;
        return (body.GetComponent<Rigidbody>(), c.GetComponent<UnderWater>(), c.GetComponent<Stamina>(), c.GetComponent<Health>());
    }

    static WaterArea Water(Vector3 center, Vector3 size)
    {
        var w = Make("Water", typeof(WaterArea)).GetComponent<WaterArea>();
        w.bounds = new[] { new Bounds(center, size) };
        return w;
    }

    [Fact]
    public void EnteringWaterSwimsAndBreathRunsDown()
    {
        (Rigidbody body, UnderWater uw, Stamina st, Health hp) s = default;
        // The water spans y -10 to 0 and the swimmer starts at y 2 with gravity on, so it must
        // fall in within the 120 frames for the checks to hold.
        Engine.Build(() => { WorldScene.MainCamera(); Water(new Vector3(0, -5, 0), new Vector3(20, 10, 4)); s = Swimmer(new Vector3(0, 2, 0)); s.body.useGravity = true; });
        Run(120);
        Assert.True(s.uw.isUnderwater.current);
        Assert.True(s.st.stamina < 100);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DrowningHurtsEveryFourSecondsAndBreathRefillsAbove()
    {
        (Rigidbody body, UnderWater uw, Stamina st, Health hp) s = default;
        Engine.Build(() =>
        {
            WorldScene.MainCamera(); Water(Vector3.zero, new Vector3(20, 10, 4));
            // isKinematic keeps the body still inside the water for the whole run.
            s = Swimmer(Vector3.zero); s.body.isKinematic = true; s.st.holdBreathRate = 100; // out of breath in 1 s
        });
        // Nine seconds: breath runs out after one, and damage lands at four and eight, leaving 100
        // - 2 × 30 = 40.
        Run(60 * 9);
        Assert.Equal(0, s.st.stamina);
        Assert.Equal(40, s.hp.health); // hit at 4 s and 8 s, 30 each
        // y 20 is well above the water's top at y 5.
        s.body.transform.position = new Vector3(0, 20, 0);
        Run(60);
        Assert.False(s.uw.isUnderwater.current);
        Assert.InRange(s.st.stamina, 40, 99); // the surfacing boost beats the plain 20/s recharge
        // Three more seconds fill the stamina to 100 with no further damage.
        Run(180);
        Assert.Equal(100, s.st.stamina);
        Assert.Equal(40, s.hp.health);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// At a hold-breath rate of 50, one second under water spends about half the breath. Spread
    /// over four balls, that leaves ball 3 on its last frame, ball 2 partly spent and ball 0 full.
    /// </summary>
    [Fact]
    public void HudShowsBreathAndTheDropUnderWater()
    {
        (Rigidbody body, UnderWater uw, Stamina st, Health hp) s = default;
        StaminaGUI balls = null; BlinkMaterial drop = null;
        Engine.Build(() =>
        {
            WorldScene.MainCamera(); Water(Vector3.zero, new Vector3(20, 10, 4));
            s = Swimmer(Vector3.zero); s.body.isKinematic = true; s.body.tag = "Player"; s.st.holdBreathRate = 50;
            balls = WorldScene.Gauge("Stamina GUI", typeof(StaminaGUI)).GetComponent<StaminaGUI>();
            var hud = WorldScene.Gauge("Stamina Gauge", typeof(GaugeGUI));
            hud.GetComponent<GaugeGUI>().type = GaugeType.Stamina;
            hud.GetComponent<GaugeGUI>().gaugeIcons = 4;
            // The drop sits under the stamina gauge and is expected to show while the swimmer is
            // under water.
            var d = new GameObject("Drop", typeof(MeshFilter), typeof(MeshRenderer), typeof(BlinkMaterial), typeof(ad));
            d.transform.SetParent(hud.transform, false);
            drop = d.GetComponent<BlinkMaterial>();
        });
        Run(60);
        Assert.True(drop.show.current);
        Assert.True(drop.GetComponent<Renderer>().enabled);
        var frames = balls.GetComponent<UVFrameGroups>().currentFrame;
        Assert.Equal(4, frames[3]);               // the top quarter is spent
        Assert.True(frames[2] > 0 && frames[0] == 0);
        Assert.Equal(new Vector2(0.8f, 0), balls.GetComponent<MeshFilter>().sharedMesh.uv[3]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FloatHoldsItsRiseSpeed()
    {
        Rigidbody log = null;
        Engine.Build(() =>
        {
            log = Make("Log", typeof(Rigidbody), typeof(Float)).GetComponent<Rigidbody>();
            log.GetComponent<Float>().targetYVelocity = 1;
            log.GetComponent<Float>().forceMutliplier = 20;
        });
        // With targetYVelocity 1 and forceMutliplier 20, the balance point is 1 - 9.81 / 20 ≈ 0.51
        // m/s, inside the asserted range.
        Run(120);
        Assert.InRange(log.velocity.y, 0.45f, 0.55f); // where the pull toward +1 m/s meets gravity: 20(1 - v) = 9.81
        Assert.True(log.transform.position.y > 0);
    }
}

public class WorldJob25Gadgets : World
{
    // The level's ground, camera and pad, and the player with its swim and ride parts.
    static GameObject Level(Action more = null) { return Level(Vector3.zero, true, p => more?.Invoke()); }

    /// <summary>
    /// Three frames of "z" jump the player onto the seat. Riding makes the body kinematic and turns
    /// JumpSwim off. Holding "up" then lifts the griffin more than a unit, with the player kept
    /// within half a unit of its Seat. Pressing "z" again ends the ride and frees the body.
    /// </summary>
    [Fact]
    public void JumpOntoTheGriffinRidesItAndBDismounts()
    {
        GameObject griffin = null;
        // The griffin is made through the level's extra-setup callback, 1.5 above the origin.
        GameObject player = Level(() => griffin = LevelWorld.Griffin(new Vector3(0, 1.5f, 0)));
        var ride = player.GetComponentInChildren<Ride>();
        Run(30);
        Hold(3, "z");
        Run(90);                                    // up, and down onto the seat
        Assert.True(ride.ride.current);
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
        Assert.False(player.GetComponentInChildren<JumpSwim>().enabled);
        float y = griffin.transform.position.y;
        Hold(30, "up");                             // both wings flap
        Assert.True(griffin.transform.position.y > y + 1);
        Assert.True(Vector3.Distance(player.transform.position, griffin.transform.Find("Seat").position) < 0.5f);
        Hold(3, "z");
        Run(2);
        Assert.False(ride.ride.current);
        Assert.False(player.GetComponent<Rigidbody>().isKinematic);
        Assert.Empty(Engine.Errors);
        Assert.False(player.GetComponentInChildren<Health>().riding);
    }
}

public class WorldJob28Music : World
{
    /// <summary>
    /// The boss bounds span x 15 to 25. Outside them the boss track is silent and the game music
    /// sits at 0.3. Inside, the boss track plays at 0.15 and the game music drops to 0.
    /// </summary>
    [Fact]
    public void BossMusicTakesOverInsideItsBounds()
    {
        TriggerMusic trigger = null; GameObject player = null;
        Engine.Build(() =>
        {
            player = Make("Player"); player.tag = "Player";
            trigger = Make("Boss Music", typeof(TriggerMusic)).GetComponent<TriggerMusic>();
            trigger.music = Make("Boss", typeof(AudioSource)).GetComponent<AudioSource>();
            trigger.music.clip = AudioClip.Create("boss", 60);
            trigger.music.playOnAwake = false;
            trigger.gameMusic = Make("Game", typeof(AudioSource)).GetComponent<AudioSource>();
            trigger.bounds = new Bounds(new Vector3(20, 0, 0), new Vector3(10, 10, 10));
        });
        Run(60);
        Assert.False(trigger.music.isPlaying);
        Assert.Equal(0.3f, trigger.gameMusic.volume, 2);
        player.transform.position = new Vector3(20, 0, 0);
        Run(60);
        Assert.True(trigger.music.isPlaying);
        Assert.Equal(0.15f, trigger.music.volume, 2);
        Assert.Equal(0f, trigger.gameMusic.volume, 2);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldJob29Streaming : World
{
    /// <summary>
    /// From the origin, Near is about 5.4 units away and Far about 30. From x 28, Near is about 23
    /// away and Far about 2.8, so the two swap states when the player moves.
    /// </summary>
    [Fact]
    public void ObjectsNearThePlayerAreActiveAndFarOnesOff()
    {
        GameObject player = null, near = null, far = null;
        Engine.Build(() =>
        {
            player = Make("Player"); player.tag = "Player";
            near = Make("Near"); near.transform.position = new Vector3(5, 2, 0);
            far = Make("Far"); far.transform.position = new Vector3(30, 2, 0);
            Make("Active By Distance", typeof(ActiveByDistance)).GetComponent<ActiveByDistance>().objectList = new[] { near.transform, far.transform };
        });
        Run(2);
        Assert.True(near.activeSelf);
        Assert.False(far.activeSelf);
        player.transform.position = new Vector3(28, 0, 0);
        Run(2);
        Assert.False(near.activeSelf);
        Assert.True(far.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldJob30Look : World
{
    /// <summary>
    /// At 0.5 per second, 60 frames give an offset of 0.5 and 150 frames give 1.25 before wrapping.
    /// materials[0] reads the renderer's own material copy.
    /// </summary>
    [Fact]
    public void MaterialScrollsAtItsSpeedAndWraps()
    {
        Renderer rend = null;
        Engine.Build(() =>
        {
            var go = Make("River", typeof(MeshFilter), typeof(MeshRenderer), typeof(ScrollMaterial));
            go.GetComponent<ScrollMaterial>().speed = new Vector2(0.5f, 0);
            rend = go.GetComponent<Renderer>();
        });
        Run(60);
        Assert.Equal(0.5f, rend.materials[0].mainTextureOffset.x, 1);
        Run(90);
        Assert.Equal(0.25f, rend.materials[0].mainTextureOffset.x, 2); // 1.25 wraps to 0.25
        Assert.Empty(Engine.Errors);
    }
}
