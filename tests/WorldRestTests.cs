// J15, J25 and J31 scripts not reached by the other world tests, each run by the frame loop in a
// small scene: the sea surface and its splashes, bubbles, the water's look and sound, the ride's
// side zones and the griffin's face, the joint and drag helpers, wildlife and foliage.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

static class WorldRestScene
{
    /// <summary>A body with an UnderWater child, as characters and props carry it.</summary>
    public static Rigidbody Diver(string name, Vector3 at)
    {
        var body = new GameObject(name, typeof(Rigidbody));
        body.transform.position = at;
        var uw = new GameObject("Water Detector", typeof(UnderWater));
        // The detector is a child at the body's own position; tests reach it with
        // GetComponentInChildren.
        uw.transform.SetParent(body.transform, false);
        return body.GetComponent<Rigidbody>();
    }

    /// <summary>A splash prefab as the sea's: it rides the waves.</summary>
    public static GameObject Splash() => Engine.Asset(() =>
    {
        // Engine.Asset builds the object through this lambda. The sea and shoal tests find the
        // placed copies by their StayOnWater.
        var go = new GameObject("Splash", typeof(StayOnWater), typeof(Animation));
        Clip(go.GetComponent<Animation>(), "Splash");
        return go;
    });

    public static AnimationClip Clip(Animation anim, string name, float length = 1f)
    {
        // Each call adds a new empty clip, 1 s long by default, under name, and returns it so
        // fields can point at it.
        var clip = new AnimationClip { name = name, length = length };
        anim.AddClip(clip, name);
        return clip;
    }
}

public class WorldRestSea : World
{
    static WaterWaves Sea(string name, float x, GameObject splash)
    {
        var sea = new GameObject(name, typeof(WaterWaves)).GetComponent<WaterWaves>();
        sea.transform.position = new Vector3(x, 0, 0);
        // Nine children are named "Wave -4" to "Wave 4".
        for (int i = -4; i <= 4; i++)
            new GameObject("Wave " + i).transform.SetParent(sea.transform, false);
        // Substring(5) strips "Wave " to leave the number, which becomes the local x. The waves
        // therefore sit 1 apart, from x-4 to x+4.
        foreach (Transform w in sea.transform) w.localPosition = new Vector3(float.Parse(w.name.Substring(5)), 0, 0);
        // Both seas share one splash asset, and the waves are 0.1 high.
        sea.splashPrefab = splash;
        sea.waveHeight = 0.1f;
        return sea;
    }

    // A body falling into the sea starts a ripple and a splash that rides the two waves around it;
    // the sea's leftmost wave is joined to its left neighbour's rightmost one.
    [Fact]
    public void AFallingBodyRipplesTheSeaAndItsSplashRidesTheWaves()
    {
        WaterWaves sea = null, left = null; Rigidbody diver = null;
        Engine.Build(() =>
        {
            WorldScene.MainCamera();
            // The water box is 10 tall and centred at y -5, so its top is y 0, where the waves
            // sit.
            LevelWorld.Water(new Vector3(0, -5, 0), new Vector3(40, 10, 4));
            GameObject splash = WorldRestScene.Splash();
            sea = Sea("Sea", 0, splash);
            // The left sea at -8 spans -12 to -4, so its "Wave 4" and this sea's "Wave -4" both
            // sit at x -4.
            left = Sea("Sea Left", -8, splash);
            // The crate drops from y 4 at x 0.5, between "Wave 0" and "Wave 1".
            diver = WorldRestScene.Diver("Crate", new Vector3(0.5f, 4, 0));
        });
        Run(90);
        Assert.True(diver.GetComponentInChildren<UnderWater>().isUnderwater.current);
        // Single fails unless exactly one of the sea's splashes has a start time set.
        WaveSplash ripple = sea.waveSplashes.Single(s => s.startTime > 0);
        Assert.Equal(0.5f, ripple.position, 1);
        Assert.True(ripple.size > 0.3f);                                // fell fast
        var stay = UnityEngine.Object.FindObjectsOfType<StayOnWater>().Single();
        Assert.Equal("Wave 0", stay.leftWater.name);
        Assert.Equal("Wave 1", stay.rightWater.name);
        // The splash's y is the mean of its two waves: heights 0.04 and 0.02 put it at 0.03.
        Assert.Equal((stay.leftWater.position.y + stay.rightWater.position.y) / 2, stay.transform.position.y, 3);
        Assert.Equal(left, sea.hasLoopableRight);
        Assert.Equal(sea.waterWaves.Last().position, left.waterWaves[0].position);
        Assert.Empty(Engine.Errors);
    }

    // The vertex sea: only the vertices inside its bounds wave, and a fall makes a splash and a wave.
    [Fact]
    public void TheVertexSeaMovesItsTopRowAndSplashesWhereABodyFalls()
    {
        WaterWavesVertex sea = null; Rigidbody diver = null; Mesh mesh = null;
        Engine.Build(() =>
        {
            WorldScene.MainCamera();
            LevelWorld.Water(new Vector3(0, -5, 0), new Vector3(40, 10, 4));
            sea = new GameObject("Sea", typeof(MeshFilter), typeof(MeshRenderer), typeof(WaterWavesVertex)).GetComponent<WaterWavesVertex>();
            mesh = new Mesh();
            // The ten vertices form two rows: indices 0 to 4 at y 0 and indices 5 to 9 at y -2,
            // both with x from -2 to 2.
            mesh.vertices = Enumerable.Range(0, 10).Select(i => new Vector3(i % 5 - 2, i < 5 ? 0 : -2, 0)).ToArray();
            sea.GetComponent<MeshFilter>().sharedMesh = mesh;
            // The one wave bound is 0.2 tall around y 0, so only the top row falls inside it.
            sea.waveVertsBounds = new[] { new Bounds(Vector3.zero, new Vector3(10, 0.2f, 1)) };
            sea.splashPrefab = WorldRestScene.Splash();
            diver = WorldRestScene.Diver("Crate", new Vector3(0.5f, 3, 0));
        });
        Run(80);
        // Take(5) and Skip(5) below split the vertices back into the two rows.
        Vector3[] v = sea.GetComponent<MeshFilter>().mesh.vertices;
        Assert.Equal(5, sea.waveVerts.Length);
        Assert.Contains(v.Take(5), p => Mathf.Abs(p.y) > 0.01f);
        Assert.All(v.Skip(5), p => Assert.Equal(-2f, p.y, 3));
        // Exactly one started splash lies within 0.1 of x 0.5, and exactly one splash object
        // exists.
        Assert.Single(sea.waveSplashes, s => s.startTime > 0 && Mathf.Abs(s.position - 0.5f) < 0.1f);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<StayOnWater>());
        Assert.Empty(Engine.Errors);
    }
}

public class WorldRestPools : World
{
    // With two pools, a swimmer in one stays under water whichever pool updates last.
    [Fact]
    public void ASwimmerInOnePoolIsUnderWaterWhateverTheOtherPoolSays()
    {
        Rigidbody diver = null;
        Engine.Build(() =>
        {
            LevelWorld.Water(new Vector3(0, -5, 0), new Vector3(20, 10, 4));
            LevelWorld.Water(new Vector3(100, -5, 0), new Vector3(20, 10, 4));
            // The pools are at x 0 and x 100, each spanning 20 wide and y -10 to 0. The diver at
            // (-5,-5) lies only inside the first and, with no gravity, stays there.
            diver = WorldRestScene.Diver("Diver", new Vector3(-5, -5, 0));
            diver.useGravity = false;
        });
        // 40 frames give both pools several updates, in whatever order they run.
        Run(40);
        Assert.True(diver.GetComponentInChildren<UnderWater>().isUnderwater.current);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldRestBubbles : World
{
    // A swimmer moving under water leaves a trail of bubbles that show while in water — in a
    // level with more than one body of water too.
    [Fact]
    public void ASwimmerLeavesVisibleBubblesInALevelWithTwoPools()
    {
        Rigidbody diver = null; ParticleEmitter emitter = null;
        Engine.Build(() =>
        {
            // The pools are built in the opposite order from the previous test, the far one first.
            LevelWorld.Water(new Vector3(100, -5, 0), new Vector3(20, 10, 4));
            LevelWorld.Water(new Vector3(0, -5, 0), new Vector3(20, 10, 4));
            emitter = new GameObject("Bubbles", typeof(ParticleEmitter), typeof(WaterBubbles_Trail)).GetComponent<ParticleEmitter>();
            diver = WorldRestScene.Diver("Diver", new Vector3(-5, -5, 0));
            diver.useGravity = false;
            // The diver sits inside the near pool and moves at 3 along x without gravity.
            diver.velocity = new Vector3(3, 0, 0);
        });
        Run(40);
        Particle[] bubbles = emitter.particles;
        Assert.True(bubbles.Length > 2);
        // More than two particles must exist, and at least one must have alpha above 0.01.
        Assert.Contains(bubbles, b => b.color.a > 0.01f);
        Assert.Empty(Engine.Errors);
    }

    // A sea bubble drifts on its waves and is gone when its size curve ends.
    [Fact]
    public void ABubbleRisesAndIsDestroyedAtTheEndOfItsCurve()
    {
        Bubble bubble = null;
        Engine.Build(() =>
        {
            bubble = new GameObject("Bubble", typeof(Bubble)).GetComponent<Bubble>();
            bubble.ySinWaveOffset = 1;
            // A range of (1,1) fixes the random size factor at exactly 1. The size curve runs from
            // 0.5 to 1.
            bubble.sizeRandomRange = new Vector2(1, 1);
            bubble.sizeCurve = new AnimationCurve(new Keyframe(0, 0.5f), new Keyframe(1, 1));
        });
        Run(30);
        Assert.True(bubble.transform.position.y > 0.3f);
        // After 30 frames the bubble has risen above 0.3, and its y scale lies between 0.6 and
        // 0.9, between the curve's ends.
        Assert.InRange(bubble.transform.localScale.y, 0.6f, 0.9f);
        Run(35);
        // 35 more frames take it past the end of its curve. == null is Unity's overloaded
        // comparison and is true once the object is destroyed.
        Assert.True(bubble == null);
        Assert.Empty(Engine.Errors);
    }

    // The player's sea particles follow it with a lag and emit only while it is under water.
    [Fact]
    public void SeaBubblesLagBehindThePlayerAndEmitUnderWater()
    {
        WaterBubbles_Sea sea = null; GameObject player = null;
        Engine.Build(() =>
        {
            LevelWorld.Water(new Vector3(0, -5, 0), new Vector3(20, 10, 4));
            // The Player-tagged diver starts at y 3, above the water's top at y 0, and falls into
            // it.
            player = WorldRestScene.Diver("Diver", new Vector3(0, 3, 0)).gameObject;
            player.tag = "Player";
            var go = new GameObject("Sea Bubbles", typeof(Follow), typeof(ParticleSystem), typeof(WaterBubbles_Sea));
            go.GetComponent<Follow>().target = player.transform;
            sea = go.GetComponent<WaterBubbles_Sea>();
            sea.maxOffset = new Bounds(Vector3.zero, new Vector3(4, 4, 4));
            // The rate curve is 10 at speeds 0 and 10, flat between.
            sea.particles_rateByRBVel = new AnimationCurve(new Keyframe(0, 10), new Keyframe(10, 10));
        });
        Run(20);
        // 20 frames in, the diver is still falling through air: emission is off and the follow
        // offset's y is below -0.1.
        Assert.False(sea.particleSyst.emission.enabled);
        Assert.True(sea.follow.offset.y < -0.1f);                      // falling: the bubbles trail above
        Run(60);
        // After 60 more frames it is under water and emission is on.
        Assert.True(sea.playerUnderwater.isUnderwater.current);
        Assert.True(sea.particleSyst.emission.enabled);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldRestWaterLook : World
{
    // The water-level material, the scrolling sea, the muffled music under water and the breath
    // flash, all following the player as it sinks.
    [Fact]
    public void UnderWaterTheMusicMufflesAndTheBreathFlashes()
    {
        UnderwaterMusic music = null; StaminaFlash flash = null; MaterialWaterLevel level = null; SeaWaveOffset scroll = null;
        GameObject player = World.Level(new Vector3(0, 4, 0), true, p =>
        {
            // The pool spans y 0 to 10, so the player placed at (0,4,0) starts inside it.
            LevelWorld.Water(new Vector3(0, 5, 0), new Vector3(20, 10, 4));
            music = new GameObject("Music", typeof(AudioSource), typeof(AudioLowPassFilter), typeof(UnderwaterMusic)).GetComponent<UnderwaterMusic>();
            flash = new GameObject("Breath", typeof(MeshRenderer), typeof(ColorAnimation), typeof(StaminaFlash)).GetComponent<StaminaFlash>();
            level = new GameObject("Sand", typeof(MeshRenderer), typeof(MaterialWaterLevel)).GetComponent<MaterialWaterLevel>();
            level.transform.position = new Vector3(0, 2, 0);
            // The Sand's MaterialWaterLevel sits at y 2 with offset 0.5.
            level.offset = 0.5f;
            scroll = new GameObject("Sea", typeof(MeshRenderer), typeof(SeaWaveOffset)).GetComponent<SeaWaveOffset>();
            scroll.waveStartPos = 1; scroll.waveSpeed = 2;
        });
        Run(120);
        Assert.True(player.GetComponentInChildren<UnderWater>().isUnderwater.current);
        // The music's low-pass cutoff must lie between 600 and 2000 while the player is under
        // water.
        Assert.InRange(music.GetComponent<AudioLowPassFilter>().cutoffFrequency, 600f, 2000f);
        Assert.True(level.GetComponent<Renderer>().material.HasProperty("_WaterLevel"));
        // The red channel of _Scroll is waveStartPos + Time.time·waveSpeed. At Time.time 2 that is
        // 1 + 2·2 = 5.
        Assert.Equal(1 + Time.time * 2, scroll.GetComponent<Renderer>().material.GetColor("_Scroll").r, 3);
        // The loop below stops as soon as stamina runs out, or at 60 s, so it cannot spin forever.
        var stamina = player.GetComponentInChildren<Stamina>();
        while (!stamina.noStamina.current && Time.time < 60) Run(1);
        Assert.True(stamina.noStamina.current);
        Run(2);
        // Two frames after noStamina the flash's colorAnim is on. 70 frames later it is off again
        // and the colour is back to white.
        Assert.True(flash.colorAnim.enabled);
        Run(70);
        Assert.False(flash.colorAnim.enabled);
        Assert.Equal(Color.white, flash.GetComponent<Renderer>().material.GetColor("_Color"));
        Assert.Empty(Engine.Errors);
    }
}

public class WorldRestRide : World
{
    // A side zone turns the ridden griffin and its rider; the griffin's face takes its air frame
    // from its tilt and its ground frame when grounded.
    [Fact]
    public void ASideZoneTurnsTheMountAndItsFaceFollowsTheTilt()
    {
        GameObject griffin = null; FaceAnim_Griffin face = null;
        GameObject player = WorldGadgetScene.Level(() =>
        {
            griffin = WorldGadgetScene.Griffin(new Vector3(0, 3, 0), false);
            var zone = new GameObject("Turn Left", typeof(RideChangeSideBounds)).GetComponent<RideChangeSideBounds>();
            zone.transform.position = new Vector3(0, 3, 0);
            zone.setSide = -1;
            // The zone covers a 6-unit cube around the griffin's spot at (0,3,0).
            zone.bounds = new Bounds(Vector3.zero, new Vector3(6, 6, 6));
            var f = new GameObject("Face", typeof(FaceAnim), typeof(FaceAnim_Griffin));
            f.transform.SetParent(griffin.transform, false);
            // The FaceAnim is disabled. The Seat and its Angle Handle are found by name under the
            // griffin.
            f.GetComponent<FaceAnim>().enabled = false;
            face = f.GetComponent<FaceAnim_Griffin>();
            face.ride = griffin.transform.Find("Seat");
            face.angleHandle = face.ride.Find("Angle Handle");
            face.airFrames = new[] { 7, 8, 9 };
            // The curve maps angle -90 to 0, 0 to 1 and 90 to 2, as indices into airFrames. A
            // level angle of 0 gives index 1, which is frame 8.
            face.airAngleFrameCurve = new AnimationCurve(new Keyframe(-90, 0), new Keyframe(0, 1), new Keyframe(90, 2));
            face.groundedFrame = 4;
        });
        var ride = player.GetComponentInChildren<Ride>();
        Run(30);
        ride.StartOutRiding();
        Run(30);
        Assert.True(ride.ride.current);
        // Once mounted inside the zone, ride.side is -1, and both griffin and player are mirrored
        // with negative x scale.
        Assert.Equal(-1, ride.side);
        Assert.True(griffin.transform.localScale.x < 0);
        Assert.True(player.transform.localScale.x < 0);
        Assert.Equal(-1, face.side);
        // RoundToInt turns the curve value into an index, so defaultEyes must be the air frame for
        // the current angle.
        Assert.Equal(face.airFrames[Mathf.RoundToInt(face.airAngleFrameCurve.Evaluate(face.angle))], face.faceAnim.defaultEyes);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldRestJoints : World
{
    static T Body<T>(string name, Vector3 at, params Type[] more) where T : Component
    {
        // Components are added in array order: Rigidbody, then more, then T last.
        var go = new GameObject(name, new[] { typeof(Rigidbody) }.Concat(more).Concat(new[] { typeof(T) }).ToArray());
        go.transform.position = at;
        go.GetComponent<Rigidbody>().useGravity = false;
        return go.GetComponent<T>();
    }

    // The joint helpers: spring stiffness by distance, the hinge motor by message, the swinging
    // hinge, mass by angle and the angle keeper.
    [Fact]
    public void JointHelpersSetTheirJointsFromTheBodysPose()
    {
        SpringJointForceCurve spring = null; RBHingeSwing swing = null; MassByAngle mass = null; MaintainAngle keep = null;
        Engine.Build(() =>
        {
            spring = Body<SpringJointForceCurve>("Spring", new Vector3(0, 0, 0), typeof(SpringJoint));
            // The curve runs from 0 at distance 0 to 4 at distance 4.
            spring.forceCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(4, 4));
            swing = Body<RBHingeSwing>("Swing", new Vector3(100, 0, 0), typeof(HingeJoint), typeof(SetHingeJointMotor));
            swing.toggleTimer.every = 1;
            // HingeJoint.spring returns a JointSpring struct copy, so it is read, given a target
            // of 30, and written back.
            var s = swing.GetComponent<HingeJoint>().spring; s.targetPosition = 30; swing.GetComponent<HingeJoint>().spring = s;
            mass = Body<MassByAngle>("Lever", new Vector3(200, 0, 0));
            // The lever's mass runs from 1 at -180 degrees to 5 at 180.
            mass.angleMassCurve = new AnimationCurve(new Keyframe(-180, 1), new Keyframe(180, 5));
            keep = Body<MaintainAngle>("Keel", new Vector3(300, 0, 0));
            keep.torque = 1;
        });
        Run(2);
        // After 2 frames each body is disturbed: the spring body moves 0.5 along x, the lever
        // turns to 90, the keel turns to 30, and the hinge gets a target speed of 5 by message.
        spring.transform.position = new Vector3(0.5f, 0, 0);
        mass.transform.rotation = Quaternion.Euler(0, 0, 90);
        keep.transform.rotation = Quaternion.Euler(0, 0, 30);
        swing.SendMessage("SetHingeJointMotorTargetSpeed", 5f);
        Run(2);
        Assert.Equal(200f, spring.sj.spring, 2);                      // curve(0.5 · 4) · 100
        Assert.Equal(mass.angleMassCurve.Evaluate(90), mass.GetComponent<Rigidbody>().mass, 3);
        // The keel, turned to +30, must spin with negative z angular velocity, back toward 0.
        Assert.True(keep.GetComponent<Rigidbody>().angularVelocity.z < 0);
        Assert.Equal(5f, swing.hJoint.motor.targetVelocity);
        // first is the current target. 65 frames are taken to outlast the 1 s toggle period, after
        // which the target is its negative, for example 30 becoming -30.
        float first = swing.hJoint.spring.targetPosition;
        Run(65);
        Assert.Equal(-first, swing.hJoint.spring.targetPosition);
        Assert.Empty(Engine.Errors);
    }

    // A no-friction area lifts the player's friction while it is inside, and an angle-drag zone
    // sets its angular drag; both lapse once it leaves.
    [Fact]
    public void FrictionAndDragZonesHoldOnlyWhileThePlayerIsInside()
    {
        GameObject player = World.Level(new Vector3(0, 0, 0), false, p =>
        {
            var area = new GameObject("Ice", typeof(DisableFrictionArea)).GetComponent<DisableFrictionArea>();
            // The player starts at the origin, inside the Ice radius of 3.
            area.radius = 3;
            var drag = new GameObject("Slope", typeof(AngleDragBounds)).GetComponent<AngleDragBounds>();
            drag.transform.position = new Vector3(0, 1, 0);
            // The Slope box is 6 on each side around y 1, so it also holds the player at the
            // origin.
            drag.dragBounds = new Bounds(Vector3.zero, new Vector3(6, 6, 6));
            drag.drag = 7;
            drag.searchTag = "Player";
        });
        Run(10);
        var rb = player.GetComponent<Rigidbody>();
        // After 10 frames disableUntil lies ahead of the current time and angularDrag is 7.
        Assert.True(player.GetComponent<ForceFriction>().disableUntil > Time.time);
        Assert.Equal(7f, rb.angularDrag);
        // At x 20 the player is outside both zones. 20 frames later disableUntil has fallen behind
        // the current time.
        player.transform.position = new Vector3(20, 0, 0);
        Run(20);
        Assert.True(player.GetComponent<ForceFriction>().disableUntil < Time.time);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldRestWildlife : World
{
    // A perched bird flies off when the player comes near and is gone once far away; a bird told
    // to attach flies to its friend.
    [Fact]
    public void APerchedBirdFleesThePlayerAndAnotherFliesToItsFriend()
    {
        Bird scared = null, friendly = null; GameObject player = null, tree = null;
        Engine.Build(() =>
        {
            player = new GameObject("Player"); player.tag = "Player";
            // The player starts 10 units from the scared bird at the origin.
            player.transform.position = new Vector3(-10, 0, 0);
            scared = new GameObject("Bird", typeof(Bird)).GetComponent<Bird>();
            tree = new GameObject("Tree"); tree.transform.position = new Vector3(100, 5, 0);
            friendly = new GameObject("Bird 2", typeof(Bird)).GetComponent<Bird>();
            friendly.transform.position = new Vector3(100, 0, 0);
            // Bird 2 is told to attach to the object named "Tree" at (100,5,0), with scare off.
            friendly.attachTo = "Tree";
            friendly.scare = false;
        });
        Run(60);
        Assert.False(scared.flyAway);
        Assert.Equal(Vector3.zero, scared.transform.position);
        // After 60 frames the scared bird has not moved, and Bird 2 sits exactly on the tree.
        Assert.Equal(new Vector3(100, 5, 0), friendly.transform.position);
        // At x 1 the player is 1 unit from the bird. 30 frames later the bird is flying away above
        // y 1.
        player.transform.position = new Vector3(1, 0, 0);
        Run(30);
        Assert.True(scared.flyAway);
        Assert.True(scared.transform.position.y > 1);
        Run(600);
        // After 600 more frames the bird has been destroyed, checked through Unity's null
        // comparison.
        Assert.True(scared == null);
        Assert.Empty(Engine.Errors);
    }

    // A shoal swims its fish toward the shoal's centre, and a fish leaving the water splashes.
    [Fact]
    public void AShoalSwimsItsFishAndAFishBreakingTheSurfaceSplashes()
    {
        Shoal shoal = null;
        Engine.Build(() =>
        {
            shoal = new GameObject("Shoal", typeof(Shoal)).GetComponent<Shoal>();
            // The shoal ranges over x -5 to 5 and y -4 to -1, moving at speed 1, with the surface
            // at 0.
            shoal.shoalMinX = -5; shoal.shoalMaxX = 5; shoal.top = -1; shoal.bottom = -4; shoal.shoalSpeed = 1;
            shoal.waterLevel = 0;
            shoal.splashPrefab = WorldRestScene.Splash();
            for (int i = 0; i < 4; i++)
            {
                var fish = new GameObject("Fish " + i, typeof(Animation));
                fish.transform.SetParent(shoal.transform, false);
                // Fish 0 to 2 sit at y -2. Fish 3 sits at -0.1, just under the surface and above
                // the shoal's top of -1.
                fish.transform.localPosition = new Vector3(i, i == 3 ? -0.1f : -2, 0);
                // Each fish gets its own idle and swim clips. The shoal's fields end up holding
                // fish 3's clips, which carry the same names.
                shoal.fishIdleAnimation = WorldRestScene.Clip(fish.GetComponent<Animation>(), "idle");
                shoal.fishSwimAnimation = WorldRestScene.Clip(fish.GetComponent<Animation>(), "swim");
                // The Body child is what each fish entry's body is expected to reference.
                new GameObject("Body").transform.SetParent(fish.transform, false);
            }
        });
        Run(120);
        // After 120 frames four fish are known, some splash riding the water exists, and fish 0
        // has left its start.
        Assert.Equal(4, shoal.fish.Length);
        Assert.All(shoal.fish, f => Assert.NotNull(f.body));
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<StayOnWater>());
        Assert.True(shoal.fish[0].transform.position != new Vector3(0, -2, 0));
        Assert.Empty(Engine.Errors);
    }

    // A ladybug sitting on its land point takes off when a body comes near and lands again away
    // from it.
    [Fact]
    public void ALadybugFliesFromABodyAndLandsOnAnotherPoint()
    {
        Ladybug bug = null; Rigidbody rat = null;
        Engine.Build(() =>
        {
            // The ground's top is at y 0.
            LevelScene.Ground(new Vector3(0, -0.5f, 0), new Vector3(40, 1, 4));
            bug = new GameObject("Ladybugs", typeof(Ladybug)).GetComponent<Ladybug>();
            new GameObject("Land Point A").transform.SetParent(bug.transform, false);
            // Land point A is at the group's origin, and B is 6 units to the right.
            var b = new GameObject("Land Point B"); b.transform.SetParent(bug.transform, false); b.transform.localPosition = new Vector3(6, 0, 0);
            var lb = new GameObject("Ladybug", typeof(Animation)); lb.transform.SetParent(bug.transform, false);
            // The bug sits 0.1 above point A.
            lb.transform.localPosition = new Vector3(0, 0.1f, 0);
            var anim = lb.GetComponent<Animation>();
            bug.idleAnimation = WorldRestScene.Clip(anim, "idle"); bug.flyAnimation = WorldRestScene.Clip(anim, "fly");
            bug.wingsOutAnimation = WorldRestScene.Clip(anim, "wings out", 0.3f); bug.wingsInAnimation = WorldRestScene.Clip(anim, "wings in", 0.3f);
            bug.fallAnimation = WorldRestScene.Clip(anim, "fall");
            var root = new GameObject("Root"); root.transform.SetParent(lb.transform, false);
            var body = new GameObject("Body"); body.transform.SetParent(root.transform, false);
            // Head and the four wing parts all sit under Root/Body.
            foreach (string n in new[] { "Head", "Left Wing Top", "Right Wing Top", "Left Wing", "Right Wing" })
                new GameObject(n).transform.SetParent(body.transform, false);
            rat = new GameObject("Rat", typeof(Rigidbody)).GetComponent<Rigidbody>();
            rat.isKinematic = true; rat.transform.position = new Vector3(-20, 0, 0);
            // The rat is kinematic and starts at x -20. Its only tagged part is the Affect Grass
            // child.
            var feet = new GameObject("Grass Feet"); feet.tag = "Affect Grass"; feet.transform.SetParent(rat.transform, false);
        });
        Run(60);
        Assert.True(bug.ladybugInLandPoint);
        // After 60 frames the bug is on land point 0.
        Assert.Equal(0, bug.currentLandPoint);
        // At x -0.5 the rat is half a unit from point A. Within 30 frames the bug's current point
        // becomes 1.
        rat.transform.position = new Vector3(-0.5f, 0, 0);
        Run(30);
        Assert.Equal(1, bug.currentLandPoint);
        rat.transform.position = new Vector3(-20, 0, 0);
        Run(600);
        // With the rat gone again, 600 frames later the bug is past x 1, toward point B at x 6.
        Assert.True(bug.ladybug.position.x > 1);
        Assert.Empty(Engine.Errors);
    }

    // A water plant bends along with a body swimming off through it, its bones kept bottom to top.
    [Fact]
    public void AWaterPlantBendsAlongWithABodySwimmingThroughIt()
    {
        UnderwaterPlant plant = null; Rigidbody fish = null;
        Engine.Build(() =>
        {
            plant = new GameObject("Kelp", typeof(UnderwaterPlant)).GetComponent<UnderwaterPlant>();
            plant.waveSize = 0; plant.rigidbodyStrength = 100; plant.smoothTime = 0.1f;
            Transform parent = plant.transform;
            for (int i = 0; i < 3; i++)
            {
                var bone = new GameObject("Bone " + i); bone.transform.SetParent(parent, false);
                // Each bone is 1 above its parent, so the bones sit at y 1, 2 and 3.
                bone.transform.localPosition = new Vector3(0, 1, 0);
                parent = bone.transform;
            }
            fish = new GameObject("Fish", typeof(Rigidbody)).GetComponent<Rigidbody>();
            // The fish starts 0.2 right of the middle bone, with no gravity and an Affect Grass
            // child.
            fish.useGravity = false; fish.transform.position = new Vector3(0.2f, 2, 0);
            new GameObject("Tag") { tag = "Affect Grass" }.transform.SetParent(fish.transform, false);
        });
        Run(2);
        // The fish is sent at 2 along +x only after 2 frames.
        fish.velocity = new Vector3(2, 0, 0);
        Run(20);
        Assert.Equal(new[] { "Bone 0", "Bone 1", "Bone 2" }, plant.bones.Select(b => b.name));
        // The top bone must have moved right by more than 0.01.
        Assert.True(plant.bones[2].position.x > 0.01f);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldRestGrass : World
{
    // Wind sways grass about its rest pose; a body running off through it pushes it back; a wind
    // source raises the wind of secondary bones around it.
    [Fact]
    public void WindAndPassingBodiesSwayTheGrassAboutItsRestPose()
    {
        GrassFlow windy = null, trodden = null; Rigidbody runner = null; SecondaryAnimationBone near = null, far = null;
        Engine.Build(() =>
        {
            var g = new GameObject("Grass", typeof(DefaultTransformFixedUpdate), typeof(GrassFlow), typeof(GrassWind));
            windy = g.GetComponent<GrassFlow>();
            // The windy grass at the origin may move up to 0.5 right.
            windy.positiveOffset = new Vector3(0.5f, 0, 0);
            var wind = g.GetComponent<GrassWind>();
            // The wind runs in absolute mode, with both sine speeds and sizes at 1, curve 1 and
            // offset 1.
            wind.applyMode = ApplyMode.absolute; wind.sinSpeedA = wind.sinSpeedB = 1; wind.waveSizeA = wind.waveSizeB = 1; wind.curve = 1; wind.offset = 1;
            var t = new GameObject("Grass 2", typeof(DefaultTransformFixedUpdate), typeof(GrassFlow), typeof(GrassInteract));
            t.transform.position = new Vector3(100, 0, 0);
            trodden = t.GetComponent<GrassFlow>();
            // The trodden grass at x 100 may move up to 0.5 left.
            trodden.negativeOffset = new Vector3(-0.5f, 0, 0);
            t.GetComponent<GrassInteract>().applyMode = ApplyMode.absolute;
            runner = new GameObject("Runner", typeof(Rigidbody)).GetComponent<Rigidbody>();
            // The runner starts half a unit to its right, with no gravity.
            runner.useGravity = false; runner.transform.position = new Vector3(100.5f, 0, 0);
            new GameObject("Feet") { tag = "Affect Grass" }.transform.SetParent(runner.transform, false);
            var w = new GameObject("Gust", typeof(SecondaryAnimationWind)).GetComponent<SecondaryAnimationWind>();
            w.range = 10;
            near = new GameObject("Leaf", typeof(SecondaryAnimationBone)).GetComponent<SecondaryAnimationBone>();
            // The gust at the origin has range 10. Leaf is 4 from it, and Far Leaf is 40 away, out
            // of range.
            near.transform.position = new Vector3(4, 0, 0);
            far = new GameObject("Far Leaf", typeof(SecondaryAnimationBone)).GetComponent<SecondaryAnimationBone>();
            far.transform.position = new Vector3(40, 0, 0);
            // Both bones are disabled before the frames run.
            near.enabled = far.enabled = false;
        });
        // The runner moves off at 5 along +x, and 8 frames pass.
        runner.velocity = new Vector3(5, 0, 0);
        Run(8);
        Assert.True(windy.masterValue > 0);
        // The windy grass moves right by up to 0.5 and stays at y 0.
        Assert.InRange(windy.transform.position.x, 0.001f, 0.5f);
        Assert.Equal(0f, windy.transform.position.y, 4);
        Assert.True(trodden.masterValue < 0);
        // The trodden grass moves left by up to 0.5.
        Assert.InRange(trodden.transform.position.x, 99.5f, 99.999f);
        // 0.6 equals 1 − 4/10 for a leaf 4 from a gust of range 10.
        Assert.Equal(0.6f, near.wind, 3);
        Assert.Equal(0f, far.wind);
        Assert.Empty(Engine.Errors);
    }
}
