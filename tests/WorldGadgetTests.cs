// J25 traversal gadgets, each run from its start in a small scene: the bound griffin whose death
// ends the level through Death, vines, stairs, spring and pillow, the hanging bridge, the sailboat,
// the teleport list, the ride gauge and the physics helpers; then the rules they rest on.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

static class WorldGadgetScene
{
    /// <summary>The level's ground, camera, pad and spiral, the player with its ride parts; "Island" loadable.</summary>
    public static GameObject Level(Action more = null)
    {
        // Runs on every level build and before World.Level, so the scene registrations exist
        // before any level object starts; the Death tests later compare Engine.ActiveScene with
        // "Island".
        Scenes.Register();
        // The level sits at the origin. The bool is passed as true here, while the friction test
        // further down builds its level with false. more runs inside World.Level's build callback,
        // whose argument p is ignored, so anything it creates exists alongside the ground, camera
        // and player before the first frame. A null more is allowed through ?.Invoke.
        return World.Level(Vector3.zero, true, p => more?.Invoke());
    }

    /// <summary>The example's griffin with the flight AI a level's griffin carries, its health bound or not.</summary>
    public static GameObject Griffin(Vector3 at, bool bound)
    {
        // LevelWorld.Griffin places the griffin at at. The parts below are added as children with
        // zero local pose, so they sit there too.
        GameObject griffin = LevelWorld.Griffin(at);
        var ai = new GameObject("Flight AI", typeof(WingedFlightAI));
        ai.transform.SetParent(griffin.transform, false);
        // A new Flight AI child is built for each griffin, and its targetPosition is set to the
        // spawn point, the place the flyer is asked to hold.
        ai.GetComponent<WingedFlightAI>().targetPosition = at;
        // The ray origin is 1 unit above the griffin's origin.
        WorldGadgetScene.Part<SideDetection>(griffin, "Side Detection").rayOrigin = new Vector3(0, 1, 0);
        // boundHealth goes on the first Health found under the griffin. The bound-mount theory
        // passes true or false here; the teleport, side-zone and perch tests pass false.
        griffin.GetComponentInChildren<Health>().boundHealth = bound;
        return griffin;
    }

    /// <summary>
    /// Each call makes a new child named name that holds only T. With worldPositionStays false the
    /// child keeps a zero local pose, so it sits exactly at its parent's position and rotation.
    /// Calling it twice with the same name makes two children.
    /// </summary>
    public static T Part<T>(GameObject parent, string name) where T : Component
    {
        var go = new GameObject(name, typeof(T));
        go.transform.SetParent(parent.transform, false);
        return go.GetComponent<T>();
    }
}

/// <summary>
/// Run and Hold come from World. This class follows one bound griffin from its death under the
/// rider to the scene change.
/// </summary>
public class WorldGadgetBoundMount : World
{
    [Fact]
    public void BoundGriffinDyingUnderTheRiderEndsTheLevelAfterItsDelay()
    {
        GameObject griffin = null;
        // The griffin is built inside the level's callback, 3 units above the origin, with bound
        // true. The lambda stores it in the outer variable so the test can kill it later.
        GameObject player = WorldGadgetScene.Level(() => griffin = WorldGadgetScene.Griffin(new Vector3(0, 3, 0), true));
        var ride = player.GetComponentInChildren<Ride>();
        // 30 frames let the level settle. StartOutRiding is then called directly rather than
        // through input, and another 30 frames let the mount take.
        Run(30);
        ride.StartOutRiding();
        Run(30);
        Assert.True(ride.ride.current);
        // The bound flag must already be set while riding, before any damage happens.
        Assert.True(ride.mountLVLEND_Bounded);
        // Writing 0 to health kills the griffin without any hit. Two frames are enough for the
        // rider to be unseated and for Death on the player to raise endLevel, even though the
        // player's own health is untouched.
        griffin.GetComponentInChildren<Health>().health = 0;
        Run(2);
        Assert.False(ride.ride.current);
        Assert.True(player.GetComponent<Death>().endLevel.current);
        float dead = Time.time;
        // The waiting loops step one frame at a time against Time.time. Each check therefore lands
        // just past its mark, 2.4 s and then 3.6 s after the kill, whatever the frame length.
        ScreenSpiral spiral = UnityEngine.Object.FindObjectOfType<ScreenSpiral>();
        while (Time.time < dead + 2.4f) Run(1);
        Assert.True(spiral.open);                         // Ride's spiral delay is 2.5 s
        while (Time.time < dead + 3.6f) Run(1);
        Assert.False(spiral.open);
        Assert.NotEqual("Island", Engine.ActiveScene);   // still the level past Death's own 3.5 s
        Assert.NotNull(player);
        // Only after another 30 frames is "Island" the active scene. Engine.Errors must stay empty
        // across the whole timeline.
        Run(30);
        Assert.Equal("Island", Engine.ActiveScene);
        Assert.Empty(Engine.Errors);
    }
}

/// <summary>
/// Both tests here end in the same "Island" switch that the mounted death leads to: one after a
/// dismount, one from the player's own death.
/// </summary>
public class WorldGadgetBoundMountRules : World
{
    // A griffin ridden and left with B, then killed: a bound one ends the level though the player
    // lives; an unbound one does not.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void AMountKilledAfterTheRiderLeftEndsTheLevelOnlyWhenBound(bool bound)
    {
        GameObject griffin = null;
        // bound comes from the two InlineData rows, so the same setup runs once with a bound
        // griffin and once with an unbound one.
        GameObject player = WorldGadgetScene.Level(() => griffin = WorldGadgetScene.Griffin(new Vector3(0, 3, 0), bound));
        var ride = player.GetComponentInChildren<Ride>();
        Run(30);
        ride.StartOutRiding();
        Run(30);
        // Holding "z" for 3 frames gets the rider off, and two more frames let the dismount finish
        // before it is checked.
        Hold(3, "z");
        Run(2);
        Assert.False(ride.ride.current);
        player.transform.position = new Vector3(8, 0, 0);   // away from the seat
        // The griffin is killed only after the rider has been moved clear of the seat.
        griffin.GetComponentInChildren<Health>().health = 0;
        Run(60);
        // After 60 frames the player's own Health still reads 100, so any level end that follows
        // cannot come from the player dying.
        Assert.Equal(100, player.GetComponentInChildren<Health>().health);
        // 240 more frames carry the run past Death's timer. "Island" must be active in the bound
        // row and must not be active in the unbound row.
        Run(60 * 4);
        Assert.Equal(bound, Engine.ActiveScene == "Island");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DeathKeepsCountingThroughAPause()
    {
        GameObject player = WorldGadgetScene.Level();
        Run(30);
        // Here the player itself is killed. After 30 frames, "return" is held for 3 frames to open
        // the Pause, whose pause flag is checked on the next line.
        player.GetComponentInChildren<Health>().health = 0;
        Run(30);
        Hold(3, "return");
        Assert.True(UnityEngine.Object.FindObjectOfType<Pause>().pause.current);
        // The 240 frames all pass with the game paused, yet "Island" must still load.
        Run(60 * 4);
        Assert.Equal("Island", Engine.ActiveScene);
        Assert.Empty(Engine.Errors);
    }
}

/// <summary>
/// Each test rebuilds the scene through Scene(), which fills the hang, vine and player fields that
/// the asserts read.
/// </summary>
public class WorldGadgetVine : World
{
    HangFromRBVine hang; GameObject vine; GameObject player;

    // The player with the vine parts (a position limiter, spine balance and angle keeper), and a
    // vine of four bodies at x -3 whose lowest hangs just above the hands (the stand-in has no
    // layer collision matrix, so the bodies carry no colliders).
    void Scene()
    {
        player = WorldGadgetScene.Level(() =>
        {
            // The player is looked up by its Player tag because World.Level has not yet returned
            // it while this callback runs.
            var p = GameObject.FindWithTag("Player");
            p.AddComponent<MaxRigidbodyDeltaPos>().maxDelta = 1f;
            p.AddComponent<MaintainAngle>();
            WorldGadgetScene.Part<RigidbodyAccelerationInfo>(p, "Acceleration");
            WorldGadgetScene.Part<SpineBalance>(p, "Spine Balance");
            // The hang component is a child of the player, created through Part. rotationBone is
            // the player's child named "Body", found by name.
            hang = WorldGadgetScene.Part<HangFromRBVine>(p, "Hang From Vine");
            hang.characterIsParent = true;
            hang.rotationBone = p.transform.Find("Body");
            hang.hangOffset = new Vector3(0, -1.8f, 0);
            hang.pickVineDist = 0.8f;
            hang.posIterpolation = 10f;
            hang.vineForceMultiplier = 5f;
            hang.jumpForce = new Vector3(100f, 200f, 0f);
            // Layer 2 is the layer both tests expect on every vine body while the player hangs and
            // just after it lets go. jumpForce and slideDownSpeed are set but not checked here.
            hang.dontCollideLayer = 2;
            hang.slideDownSpeed = 0.1f;
            vine = new GameObject("Vine") { tag = "Vine" };
            // The Vine-tagged root sits at y 6.6. Its four bodies step down 1.4 each, so they sit
            // at y 6.6, 5.2, 3.8 and 2.4.
            vine.transform.position = new Vector3(-3, 6.6f, 0);
            for (int i = 0; i < 4; i++)
            {
                var b = new GameObject("Vine Body " + i, typeof(Rigidbody));
                b.transform.SetParent(vine.transform, false);
                b.transform.localPosition = new Vector3(0, -i * 1.4f, 0);
                // Kinematic bodies are not moved by the physics step, so the vine itself stays
                // put.
                b.GetComponent<Rigidbody>().isKinematic = true;
            }
        });
    }

    [Fact]
    public void WalkingUnderAVineGrabsItAndBLetsGo()
    {
        Scene();
        Run(20);
        // Holding "right" for 50 frames walks the player from the origin to the vine. The grip
        // must have happened within those frames.
        Hold(50, "right");
        Assert.True(hang.hanging.current);
        Run(30);
        var rb = player.GetComponent<Rigidbody>();
        // While hanging, the body's gravity is off and every vine body has moved to layer 2, the
        // dontCollideLayer set above.
        Assert.False(rb.useGravity);
        Assert.True(player.transform.position.y > 0.3f);                      // held up by the hands
        Assert.True(vine.GetComponentsInChildren<Rigidbody>().All(b => b.gameObject.layer == 2));
        // Holding "z" for 3 frames drops the player, and gravity must be back on two frames later.
        Hold(3, "z");
        Run(2);
        Assert.False(hang.hanging.current);
        Assert.True(rb.useGravity);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AfterLettingGoItCannotRegrabAtOnceAndTheVineCollidesAgainLater()
    {
        Scene();
        Run(20);
        Hold(50, "right");
        Run(30);
        Assert.True(hang.hanging.current);
        Hold(2, "down");                            // down lets go too
        Assert.False(hang.hanging.current);
        Run(5);                                     // still within reach, but inside disableAfterDrop
        Assert.False(hang.hanging.current);
        Assert.True(vine.GetComponentsInChildren<Rigidbody>().All(b => b.gameObject.layer == 2));
        // x 5 is 8 units from the vine at x -3, far beyond pickVineDist 0.8. This lets the layer
        // restore happen without a new grab.
        player.transform.position = new Vector3(5, 0, 0);
        Run(70);                                    // restoreDelay 1 s
        Assert.True(vine.GetComponentsInChildren<Rigidbody>().All(b => b.gameObject.layer == 0));
        Assert.Empty(Engine.Errors);
    }
}

public class WorldGadgetStairs : World
{
    StairCollider stair; GameObject player;

    // A stair box x -6..-2, y 0..2, entered from +x: walking toward -x climbs it.
    void Scene(Action more = null)
    {
        player = WorldGadgetScene.Level(() =>
        {
            stair = new GameObject("Stairs", typeof(StairCollider)).GetComponent<StairCollider>();
            // tagList limits the stairs to objects tagged Player.
            stair.tagList = new[] { "Player" };
            stair.defaultVals = new StairCharacter { bounds = new Bounds(new Vector3(-4, 1, 0), new Vector3(4, 2, 4)), from = Direction.Right, going = Direction.Up, heightSpeed = 10, halfStairBias = 1, switchAt = 0.5f };
            // more runs after the stairs exist, so extras such as the friction zone are built
            // beside them.
            more?.Invoke();
        });
    }

    [Fact]
    public void WalkingIntoTheStairsLiftsThePlayerAndLeavingLetsItFall()
    {
        Scene();
        Run(20);
        Hold(50, "right");
        // Single fails unless the stairs hold exactly one character entry after the walk.
        StairCharacter c = stair.stairCharacters.Single();
        Assert.True(c.hasCharacter);
        // Three signs show the stairs are carrying the player: it is lifted above y 1, its gravity
        // is off, and GroundAngle's setZeroUntil is pushed past the current time.
        Assert.True(player.transform.position.y > 1f);
        Assert.False(player.GetComponent<Rigidbody>().useGravity);
        Assert.True(player.GetComponentInChildren<GroundAngle>().setZeroUntil > Time.time);
        // 40 more frames of "right" take the player out of the box, after which the stairs release
        // it and gravity is restored.
        Hold(40, "right");
        Assert.False(c.hasCharacter);
        Assert.True(player.GetComponent<Rigidbody>().useGravity);
        Assert.Equal(Direction.Down, c.going);                 // left above the middle
        Run(60);
        // 60 frames later it has fallen back to the ground, within 0.1 of y 0.
        Assert.InRange(player.transform.position.y, -0.1f, 0.1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ADeadCharacterIsNotLiftedAndTheFrictionZoneAddsWhileInside()
    {
        SideMovement_StairAddFriction zone = null;
        Scene(() =>
        {
            zone = new GameObject("Stair Friction", typeof(SideMovement_StairAddFriction)).GetComponent<SideMovement_StairAddFriction>();
            zone.transform.position = new Vector3(-4, 1, 0);
            // The bounds are centred on zero with the zone moved to (-4,1,0), which matches the
            // stair box's centre and size.
            zone.bounds = new Bounds(Vector3.zero, new Vector3(4, 2, 4));
        });
        Run(20);
        var side = player.GetComponentInChildren<SideMovement>();
        var fric = player.GetComponentInChildren<ForceFriction>();
        // Before anything happens, the player's ForceFriction must equal SideMovement's
        // standFriction.
        Assert.Equal(side.standFriction, fric.friction);
        player.GetComponentInChildren<Health>().health = 0;
        // The dead player is placed inside the stair box at (-3,0,0). It must stay at ground
        // height rather than be lifted.
        player.transform.position = new Vector3(-3, 0, 0);
        Run(10);
        Assert.True(player.transform.position.y < 0.1f);
        // The zone's addFric is added on top of the stand friction, so the total is at least their
        // sum.
        Assert.True(fric.friction >= side.standFriction + zone.addFric);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldGadgetBounce : World
{
    // The player dropped from y onto the ground at x, B held from the start: the top of the jump.
    static float Peak(float x, float y, bool spring)
    {
        // Each call builds a fresh level. The pad exists only when spring is true, so the same
        // drop measures both cases.
        GameObject player = WorldGadgetScene.Level(() =>
        {
            if (spring)
            {
                var pad = new GameObject("Spring", typeof(BoxCollider), typeof(Spring), typeof(AudioSource));
                // The pad's box is 0.5 tall and centred at y 0.25, so it spans y 0 to 0.5 on the
                // ground.
                pad.transform.position = new Vector3(x, 0.25f, 0);
                pad.GetComponent<BoxCollider>().size = new Vector3(2, 0.5f, 4);
                pad.GetComponent<Spring>().jumpSound = pad.GetComponent<AudioSource>();
                pad.GetComponent<Spring>().verticalDuration = 1;
            }
        });
        player.transform.position = new Vector3(x, y, 0);
        var jump = player.GetComponentInChildren<JumpSwim>();
        // JumpSwim gets its own AudioSource, on its own object, as jumpSound.
        jump.jumpSound = jump.gameObject.AddComponent<AudioSource>();
        // Adding "z" to Engine.Keys keeps it held for the whole loop, so a jump is asked for from
        // the first frame. Keys.Clear releases it afterwards.
        Engine.Keys.Add("z");
        float top = -1;
        for (int i = 0; i < 240; i++)                     // lands by frame 60, jumps 0.7 s later
        {
            Run(1);
            // Heights are sampled only after frame 90, past the landing, so the starting height y
            // never counts as the peak. top starts at -1, so the first sampled height replaces it.
            if (i > 90) top = Math.Max(top, player.transform.position.y);
        }
        Engine.Keys.Clear();
        Assert.Empty(Engine.Errors);
        return top;
    }

    [Fact]
    public void ASpringThrowsAFallingPlayerHigherThanTheGround()
    {
        float plain = Peak(0, 5, false);
        // Engine.Reset clears the first scene before the second build, so the two peaks come from
        // separate scenes.
        Engine.Reset();
        float sprung = Peak(0, 5, true);
        Assert.True(plain > 0.5f);
        // The sprung peak must exceed twice the plain one: with plain at 1.0, sprung must be above
        // 2.0. The message reports both numbers on failure.
        Assert.True(sprung > plain * 2, $"plain {plain} sprung {sprung}");
    }

    [Fact]
    public void ATiltedSpringThrowsStraightUpWhileItsVerticalWindowLasts()
    {
        GameObject player = WorldGadgetScene.Level(() =>
        {
            var pad = new GameObject("Spring", typeof(BoxCollider), typeof(Spring), typeof(AudioSource));
            pad.transform.position = new Vector3(0, 0.25f, 0);
            // The pad is tilted 30 degrees about z, yet the checks below expect the throw to stay
            // vertical.
            pad.transform.rotation = Quaternion.Euler(0, 0, 30);
            pad.GetComponent<BoxCollider>().size = new Vector3(2, 0.5f, 4);
            pad.GetComponent<Spring>().jumpSound = pad.GetComponent<AudioSource>();
            pad.GetComponent<Spring>().verticalDuration = 1;
        });
        player.transform.position = new Vector3(0, 5, 0);
        var jump = player.GetComponentInChildren<JumpSwim>();
        jump.jumpSound = jump.gameObject.AddComponent<AudioSource>();
        Engine.Keys.Add("z");
        float top = -1, drift = 0;
        for (int i = 0; i < 240; i++)
        {
            Run(1);
            // drift keeps the largest absolute x seen after frame 90. Starting from x 0, it must
            // stay under 0.2 while top passes 2.
            if (i > 90) { top = Math.Max(top, player.transform.position.y); drift = Math.Max(drift, Math.Abs(player.transform.position.x)); }
        }
        Engine.Keys.Clear();
        Assert.True(top > 2f, $"top {top}");
        Assert.True(drift < 0.2f, $"drift {drift}");
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ThePillowBouncesWhenThePlayerLandsOnItOnly()
    {
        PillowHop pillow = null;
        GameObject player = WorldGadgetScene.Level(() =>
        {
            var go = new GameObject("Pillow", typeof(Animation), typeof(PillowHop));
            pillow = go.GetComponent<PillowHop>();
            // landArea spans x -1 to 1 and y -0.5 to 1.5.
            pillow.landArea = new Bounds(new Vector3(0, 0.5f, 0), new Vector3(2, 2, 4));
            // The pillow's Animation holds one 0.5 s clip named "pillow". That clip plays through
            // a PlayStillAnimation child, which becomes pillowAnimation.
            var still = WorldGadgetScene.Part<PlayStillAnimation>(go, "Pillow Anim");
            still.stillAnimation = new AnimationClip { name = "pillow", length = 0.5f };
            go.GetComponent<Animation>().AddClip(still.stillAnimation, "pillow");
            pillow.pillowAnimation = still;
        });
        player.transform.position = new Vector3(5, 3, 0);
        Run(60);                                           // lands outside the area
        // Landing at x 5, outside the area, leaves toggledTrueTime at 0.
        Assert.Equal(0, pillow.pillowAnimation.animationPlay.toggledTrueTime);
        player.transform.position = new Vector3(0, 3, 0);
        Run(60);
        // The bounce stamps toggledTrueTime with the time it happened, which is past 1 s by this
        // point in the run.
        Assert.True(pillow.pillowAnimation.animationPlay.toggledTrueTime > 1f);
        // first keeps that stamp. An unchanged value 60 frames later means no second bounce while
        // the player stands on the pillow.
        float first = pillow.pillowAnimation.animationPlay.toggledTrueTime;
        Run(60);                                           // standing on it does not bounce again
        Assert.Equal(first, pillow.pillowAnimation.animationPlay.toggledTrueTime);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldGadgetBridge : World
{
    [Fact]
    public void PlanksHoldTheirShapeTiltWithASagAndSwingTheEnds()
    {
        HangingBridge bridge = null; Transform[] planks = null;
        // Engine.Build sets up a scene with no level and no player, so only the bridge and its
        // planks exist.
        Engine.Build(() =>
        {
            var root = new GameObject("Bridge Root");
            bridge = WorldGadgetScene.Part<HangingBridge>(root, "Bridge");
            bridge.useChildren = true;
            planks = new Transform[5];
            for (int i = 0; i < 5; i++)
            {
                var plank = new GameObject("Plank " + i, typeof(Rigidbody));
                plank.transform.SetParent(bridge.transform, false);
                // The planks sit in world space at x -2 to 2, one unit apart, at y 2, each with
                // drag 5.
                plank.transform.position = new Vector3(i - 2, 2, 0);
                plank.GetComponent<Rigidbody>().drag = 5;
                planks[i] = plank.transform;
            }
            // Start and End are new objects at the origin with identity rotation, so any rotation
            // later seen on bridgeStart comes from the bridge.
            bridge.bridgeStart = new GameObject("Start").transform;
            bridge.bridgeEnd = new GameObject("End").transform;
            bridge.bridgeForce = 100;
            bridge.bridgeTransferForce = 10;
            // Keyframes of 1 at both ends make a flat curve, so the same shape weight applies all
            // along the bridge.
            bridge.bridgePreserveShapeCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
            bridge.bridgePreserveShapeExponent = 1;
            // The chained assignment sets vForce, boardAngle and endsSwing all to true.
            bridge.vForce = bridge.boardAngle = bridge.endsSwing = true;
            bridge.endSwingMultiplier = 20;
        });
        Run(120);
        // After 120 frames every plank must sit between y 1.7 and 2, no more than 0.3 below where
        // it was placed.
        Assert.All(planks, p => Assert.InRange(p.position.y, 1.7f, 2f));     // gravity against the pull
        planks[4].position = new Vector3(2.3f, 1f, 0);                         // the end plank pushed down and aside
        Run(1);
        Assert.Equal(2f, planks[4].position.x, 3);                              // held at its x
        // With precision 1, the neighbour's signed z angle from DeltaAngle must differ from 0
        // after rounding to one decimal.
        Assert.NotEqual(0f, Mathf.DeltaAngle(0, planks[3].eulerAngles.z), 1);   // its neighbour tilts
        Assert.NotEqual(Quaternion.identity, bridge.bridgeStart.rotation);      // the end it hangs from swings
        Run(120);
        // 120 more frames bring the pushed plank back into the 1.7 to 2 band.
        Assert.InRange(planks[4].position.y, 1.7f, 2f);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldGadgetSail : World
{
    Sailboat boat; Rigidbody crate; GameObject player; IsWorldPosition target;

    // A boat on water at x 0 (no gravity, pushed by its sail), its "Inside Boat" box and its target;
    // the player stands at fromX.
    void Scene(float playerX, Action more = null)
    {
        player = WorldGadgetScene.Level(() =>
        {
            // The water box is 2 tall and centred at y -1, so its surface is at y 0, and it spans
            // x -20 to 20.
            LevelWorld.Water(new Vector3(0, -1, 0), new Vector3(40, 2, 4));
            var go = new GameObject("Boat", typeof(Rigidbody), typeof(ConstantForce), typeof(Sailboat));
            go.GetComponent<Rigidbody>().useGravity = false;
            go.GetComponent<Rigidbody>().drag = 1;
            boat = go.GetComponent<Sailboat>();
            // checkWaterOffset points 0.5 below the boat's origin, inside the water. moveBounds
            // covers x -2 to 2 and y -1 to 2 around the boat.
            boat.checkWaterOffset = new Vector3(0, -0.5f, 0);
            boat.moveBounds = new Bounds(new Vector3(0, 0.5f, 0), new Vector3(4, 3, 4));
            // The first test expects this force on the ConstantForce while sailing. The second
            // expects sailSpeed to stay at -2 outside the wind area.
            boat.sailForce = new Vector3(-6, 0, 0);
            boat.sailSpeed = -2;
            var inside = WorldGadgetScene.Part<BoxCollider>(go, "Inside Boat");
            // Raised by 1 and 2 tall, the Inside Boat box covers y 0 to 2 above the boat.
            inside.center = new Vector3(0, 1, 0);
            inside.size = new Vector3(4, 2, 4);
            // The target is a child of the boat, so it moves with it.
            target = WorldGadgetScene.Part<IsWorldPosition>(go, "Boat Target");
            // The crate is a separate gravity-free body at x 1, not a child of the boat. Whatever
            // motion it shows is what the boat passes on.
            crate = new GameObject("Crate", typeof(Rigidbody)).GetComponent<Rigidbody>();
            crate.useGravity = false;
            crate.transform.position = new Vector3(1, 1, 0);
            more?.Invoke();
        });
        // The player is moved after the build, to x 0 (aboard) or x 10 (outside moveBounds).
        player.transform.position = new Vector3(playerX, 0, 0);
    }

    [Fact]
    public void StandingInTheBoatSailsItAndCarriesWhatIsAboard()
    {
        Scene(0);
        Run(60);
        Assert.True(boat.sailing.current);
        Assert.Equal(new Vector3(-6, 0, 0), boat.GetComponent<ConstantForce>().force);
        Assert.True(boat.transform.position.x < -0.5f);
        Assert.True(target.transform.position.x < -0.5f);
        float moved = boat.transform.position.x;
        // moved is negative, so moved·0.8 is the lower bound. For a boat at x -1, the crate must
        // have moved between -0.8 and -0.6, ending between x 0.2 and 0.4.
        Assert.InRange(crate.position.x - 1, moved * 0.8f, moved * 0.6f);     // 0.7 of the boat's move
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void NoOneAboardNoSailAndAForceAreaChangesTheWind()
    {
        SailChangeForceArea area = null;
        Scene(10, () =>
        {
            area = new GameObject("Wind", typeof(SailChangeForceArea)).GetComponent<SailChangeForceArea>();
            // The area at x -5 with a 4-wide box covers x -7 to -3.
            area.transform.position = new Vector3(-5, 0, 0);
            area.affectOnArea = new Bounds(Vector3.zero, new Vector3(4, 4, 4));
            area.newSailForce = new Vector3(3, 0, 0);
        });
        Run(60);
        // With the player at x 10 nobody is aboard: sailing stays off, the ConstantForce is zero
        // and the boat stays at x 0.
        Assert.False(boat.sailing.current);
        Assert.Equal(Vector3.zero, boat.GetComponent<ConstantForce>().force);
        Assert.Equal(0f, boat.transform.position.x, 3);
        Assert.Equal(-2f, boat.sailSpeed);                  // outside the area
        // At x -4 the boat is inside the area. Two frames later sailSpeed is 3 and sailForce is
        // (3,0,0), although nobody is aboard.
        boat.transform.position = new Vector3(-4, 0, 0);
        Run(2);
        Assert.Equal(3f, boat.sailSpeed);
        Assert.Equal(new Vector3(3, 0, 0), boat.sailForce);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldGadgetTeleport : World
{
    [Fact]
    public void TheLevelsPlacesGoToThePlayersTeleportAndAPlacesKeyMovesThePlayerThere()
    {
        TeleportLVLSet set = null;
        Engine.Build(() =>
        {
            set = new GameObject("Teleports", typeof(TeleportLVLSet)).GetComponent<TeleportLVLSet>();
            // The set's own list has one place, (1,2,0) on key 1.
            set.teleportPositions = new[] { new TeleportPosition { position = new Vector3(1, 2, 0), key = KeyCode.Alpha1 } };
            // Cave adds a second place, (9,0,0) on key 2, from its own TeleportAddPlace.
            new GameObject("Cave", typeof(TeleportAddPlace)).GetComponent<TeleportAddPlace>().teleportPosition = new TeleportPosition { position = new Vector3(9, 0, 0), key = KeyCode.Alpha2 };
        });
        Run(5);
        // With no player yet, the set is still alive after 5 frames. Unity's overloaded comparison
        // treats a destroyed object as null.
        Assert.True(set != null);                            // waits for a player
        GameObject player = WorldGadgetScene.Level(() =>
        {
            GameObject p = GameObject.FindWithTag("Player");
            p.AddComponent<Teleport>();
            p.AddComponent<MaxRigidbodyDeltaPos>();
        });
        Run(2);
        // Two frames after the player appears, the set has been destroyed.
        Assert.True(set == null);
        var places = player.GetComponent<Teleport>().teleportPositions;
        // The set's place comes first and Cave's second, compared by position in that order.
        Assert.Equal(new[] { new Vector3(1, 2, 0), new Vector3(9, 0, 0) }, places.Select(t => t.position).ToArray());
        Hold(3, "2");
        Run(30);
        Assert.Equal(9f, player.transform.position.x, 2);   // the body's delta cap does not take it back
        // After "2" the player sits at x 9 and y 0, 30 frames on.
        Assert.Equal(0f, player.transform.position.y, 1);
        Hold(3, "3");                                       // no place has this key
        Run(10);
        Assert.Equal(9f, player.transform.position.x, 2);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldGadgetTeleportRider : World
{
    [Fact]
    public void ARiderTeleportsWithItsMount()
    {
        GameObject griffin = null;
        GameObject player = WorldGadgetScene.Level(() =>
        {
            griffin = WorldGadgetScene.Griffin(new Vector3(0, 3, 0), false);
            // The only teleport place, on key 1, is (20,8,0), far from the griffin's spot at
            // (0,3,0).
            GameObject.FindWithTag("Player").AddComponent<Teleport>().teleportPositions = new[] { new TeleportPosition { position = new Vector3(20, 8, 0), key = KeyCode.Alpha1 } };
        });
        var ride = player.GetComponentInChildren<Ride>();
        Run(30);
        // Mounting follows the same steps as the bound tests, and then "1" is held for 3 frames.
        ride.StartOutRiding();
        Run(30);
        Hold(3, "1");
        Run(10);
        // After 10 frames the rider is still riding, and both rider and griffin are at x 20 to
        // whole units.
        Assert.True(ride.ride.current);
        Assert.Equal(20f, player.transform.position.x, 0);
        Assert.Equal(20f, griffin.transform.position.x, 0);   // else Ride pulls the rider back to the mount
        Assert.Empty(Engine.Errors);
    }
}

public class WorldGadgetRideGauge : World
{
    [Fact]
    public void EnablingTheRideGaugeSwapsItForTheCats()
    {
        RideGauge gauge = null;
        Engine.Build(() =>
        {
            gauge = new GameObject("Gameplay GUI", typeof(RideGauge)).GetComponent<RideGauge>();
            gauge.rideGauge = new GameObject("Ride Gauge");
            gauge.catsGauge = new GameObject("GUI Cats");
            // The ride gauge starts inactive and the cats gauge active.
            gauge.rideGauge.SetActive(false);
        });
        Run(2);
        // After 2 frames nothing has swapped yet.
        Assert.True(gauge.catsGauge.activeSelf);
        // A second Build adds an object holding EnableRideGauge to the running scene. One frame
        // later the two gauges have traded places.
        Engine.Build(() => new GameObject("Griffin Level", typeof(EnableRideGauge)));
        Run(1);
        Assert.True(gauge.rideGauge.activeSelf);
        Assert.False(gauge.catsGauge.activeSelf);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldGadgetPhysics : World
{
    static Rigidbody Body(string name, Vector3 at, params Type[] more)
    {
        // The Rigidbody comes first in the type array, so the more types are added to the same
        // object after it. Every body built here has no gravity.
        var rb = new GameObject(name, new[] { typeof(Rigidbody) }.Concat(more).ToArray()).GetComponent<Rigidbody>();
        rb.useGravity = false;
        rb.transform.position = at;
        return rb;
    }

    // Several helpers side by side, far apart, each pushing its own body.
    [Fact]
    public void TheHelpersApplyTheirForces()
    {
        Rigidbody afbTarget = null, rfbBody = null, fvd = null, dragger = null, runner = null, attracted = null, maintained = null;
        GameObject player = null, addPhysicsObj = null;
        Engine.Build(() =>
        {
            WorldScene.MainCamera();
            // The Player-tagged object starts at the origin, inside afb's bounds and far from the
            // AddPhysics pot at x 600.
            player = new GameObject("Player"); player.tag = "Player";
            // ApplyForceBounds at x 0: the player inside its bounds drives the nearest body toward 3 m/s along x.
            var afb = new GameObject("Current", typeof(ApplyForceBounds)).GetComponent<ApplyForceBounds>();
            afb.forceBounds = new[] { new Bounds(Vector3.zero, new Vector3(4, 4, 4)) };
            afb.searchBounds = new Bounds(Vector3.zero, new Vector3(4, 4, 4));
            // desiredVelocity asks for y as well as x, but the asserts expect only x to change.
            afb.desiredVelocity = new Vector3(3, 3, 0);
            afb.forceMultiplier = 5;
            // The raft at x 1 is the only body inside afb's search bounds.
            afbTarget = Body("Raft", new Vector3(1, 0, 0));
            // RigidbodyForceBound at x 100: an updraft.
            var rfb = new GameObject("Updraft", typeof(RigidbodyForceBound)).GetComponent<RigidbodyForceBound>();
            rfb.transform.position = new Vector3(100, 0, 0);
            rfb.centerBounds = true;
            // With centerBounds on, the 4 by 40 by 4 box at x 100 holds the Leaf placed at its
            // position.
            rfb.bounds = new Bounds(Vector3.zero, new Vector3(4, 40, 4));
            rfb.force = new Vector3(0, 20, 0);
            rfbBody = Body("Leaf", new Vector3(100, 0, 0));
            // ForceVelocityDuration at x 200.
            fvd = Body("Pushed", new Vector3(200, 0, 0), typeof(ForceVelocityDuration));
            // The velocity starts at zero in the build. The values that matter are set after Build
            // returns.
            fvd.GetComponent<ForceVelocityDuration>().velocity = new Vector3(0, 0, 0);
            // DragMotion at x 300: a body passing by pulls the dragger along.
            dragger = Body("Dragger", new Vector3(300, 0, 0), typeof(DragMotion));
            dragger.GetComponent<DragMotion>().force = 2;
            // The runner starts half a unit from the dragger and moves at 1 along +x.
            runner = Body("Runner", new Vector3(300.5f, 0, 0));
            runner.velocity = new Vector3(1, 0, 0);
            // RB_Attract at x 400.
            attracted = Body("Magnet", new Vector3(400, 0, 0), typeof(RB_Attract));
            var attract = attracted.GetComponent<RB_Attract>();
            attract.forceCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
            attract.tagFilter = new[] { "Enemy" };
            // Iron is kinematic and 3 units to the right of the magnet. It is tagged Enemy through
            // GameObject.Find, the only tag forceCurve's owner accepts here, so the magnet is
            // drawn toward +x.
            Body("Iron", new Vector3(403, 0, 0)).isKinematic = true;
            GameObject.Find("Iron").tag = "Enemy";
            // MaintainVelMag at x 500: a body slowed inside keeps its speed.
            var mvm = new GameObject("Slide", typeof(MaintainVelMag)).GetComponent<MaintainVelMag>();
            mvm.transform.position = new Vector3(500, 0, 0);
            mvm.searchTags = new[] { "Pickable" };
            // Both boxes are 40 wide around x 500, covering 480 to 520. The sled at 490, moving at
            // 4, stays inside for the whole run.
            mvm.catchMaxVelBounds = new Bounds(Vector3.zero, new Vector3(40, 4, 4));
            mvm.maintainVelBounds = new Bounds(Vector3.zero, new Vector3(40, 4, 4));
            maintained = Body("Sled", new Vector3(490, 0, 0));
            maintained.tag = "Pickable";
            maintained.velocity = new Vector3(4, 0, 0);
            maintained.drag = 2;
            // AddPhysics at x 600: the player stepping in turns it into a loose body.
            addPhysicsObj = new GameObject("Pot", typeof(AddPhysics));
            addPhysicsObj.transform.position = new Vector3(600, 0, 0);
            var add = addPhysicsObj.GetComponent<AddPhysics>();
            // physicsPrefab is an asset built by Engine.Asset. The asserts below expect a copy of
            // it to take the pot once the player steps into the 2-unit box centred on it.
            add.physicsPrefab = Engine.Asset(() => new GameObject("Pot Body", typeof(Rigidbody)));
            add.applyOnBounds = true;
            add.centerBounds = true;
            add.bounds = new Bounds(Vector3.zero, new Vector3(2, 2, 2));
            add.applyForce = new Vector3(0, 300, 0);
        });
        // fvd gets 5 up, multiplier 10 and applyForOneSecond only after the scene exists.
        fvd.GetComponent<ForceVelocityDuration>().velocity = new Vector3(0, 5, 0);
        fvd.GetComponent<ForceVelocityDuration>().multiplier = 10;
        fvd.GetComponent<ForceVelocityDuration>().applyForOneSecond = true;
        Run(60);
        Assert.InRange(afbTarget.velocity.x, 2f, 3.1f);
        Assert.Equal(0f, afbTarget.velocity.y, 3);                // only x is driven
        Assert.True(rfbBody.velocity.y > 10);
        Assert.InRange(fvd.velocity.y, 4f, 5.5f);
        Assert.True(dragger.velocity.x > 0.1f);
        Assert.True(attracted.velocity.x > 1);
        Assert.InRange(maintained.velocity.x, 3.5f, 4.1f);         // the drag would have halved it
        Assert.True(addPhysicsObj.GetComponent<AddPhysics>() != null); // nobody in its bounds yet
        // pushedY keeps fvd's vertical speed at the 60-frame mark, before the player steps into
        // the pot's box.
        float pushedY = fvd.velocity.y;
        player.transform.position = new Vector3(600, 0, 0);
        Run(3);
        // Three frames later the AddPhysics component is gone and the pot is parented under the
        // copy. The "(Clone)" suffix is the name Unity's Instantiate gives; the copy is already
        // rising faster than 1.
        Assert.True(addPhysicsObj.GetComponent<AddPhysics>() == null);
        Assert.Equal("Pot Body(Clone)", addPhysicsObj.transform.parent.name);
        Assert.True(addPhysicsObj.transform.parent.GetComponent<Rigidbody>().velocity.y > 1);
        Run(60);
        // With no gravity and the default drag of 0, fvd's vertical speed must match pushedY once
        // the window is over.
        Assert.Equal(pushedY, fvd.velocity.y, 3);                 // the one second is over
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AForceBoundPushesOneBodyAtATimeAndOnlyListedTags()
    {
        Rigidbody a = null, b = null, c = null;
        Engine.Build(() =>
        {
            var rfb = new GameObject("Updraft", typeof(RigidbodyForceBound)).GetComponent<RigidbodyForceBound>();
            // The box spans x -5 to 5. A at -2 and B at 2 carry listed tags; C at 0 is Enemy and
            // not listed.
            rfb.bounds = new Bounds(Vector3.zero, new Vector3(10, 40, 4));
            rfb.force = new Vector3(0, 20, 0);
            rfb.onlyTags = new[] { "Player", "Pickable" };
            a = Body("A", new Vector3(-2, 0, 0)); a.tag = "Player";
            b = Body("B", new Vector3(2, 0, 0)); b.tag = "Pickable";
            c = Body("C", new Vector3(0, 0, 0)); c.tag = "Enemy";
        });
        Run(30);
        Assert.Equal(0f, c.velocity.y);                            // not listed
        // != on the two comparisons is an exclusive or, so exactly one of A and B rises faster
        // than 1.
        Assert.True((a.velocity.y > 1) != (b.velocity.y > 1));     // the first one found is locked on
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AFlyerTakesItsTargetFromTheSetParamsAroundIt()
    {
        WingedFlightAI near = null, far = null; SetParams target = null;
        Engine.Build(() =>
        {
            WorldScene.MainCamera();
            target = new GameObject("Perch", typeof(SetParams)).GetComponent<SetParams>();
            target.radius = 5;
            target.wingedAITarget = true;
            // The perch sits at y 4 with radius 5.
            target.transform.position = new Vector3(0, 4, 0);
            near = WorldGadgetScene.Griffin(new Vector3(0, 0, 0), false).GetComponentInChildren<WingedFlightAI>();
            // The near griffin is 4 from the perch. The far one is exactly 5 away, so the test
            // expects a distance equal to the radius to fall outside.
            far = WorldGadgetScene.Griffin(new Vector3(0, 9, 0), false).GetComponentInChildren<WingedFlightAI>();   // exactly 5 away
        });
        Run(2);
        // Two frames later only the near flyer's targetTransform is the perch.
        Assert.Equal(target.transform, near.targetTransform);
        Assert.Null(far.targetTransform);
        Assert.Empty(Engine.Errors);
    }
}
