// More of the kits (J32 animation and sprites, J33 particles, J34 transform helpers), each group
// of scripts run by the loop in a small scene and read back.
using UnityEngine;
using Xunit;

public abstract class KitMoreWorld : World
{
    /// <summary>
    /// Calls step in every Update, so Drive can advance plain objects that are not components on
    /// the frame loop.
    /// </summary>
    class Loop : MonoBehaviour { public System.Action step; void Update() { step(); } }
    /// <summary>
    /// Each call adds a new loop object, so steps from several calls all run on each frame.
    /// </summary>
    protected static void Drive(System.Action step) { Make("loop").AddComponent<Loop>().step = step; }
    protected static T On<T>(string name, Vector3 at, params System.Type[] types) where T : Component
    {
        // T is added after the position is set, onto an object that already carries the listed
        // component types.
        var go = Make(name, types); go.transform.position = at; return go.AddComponent<T>();
    }
    protected static AnimationClip Clip(Animation anim, string name, float length)
    {
        // The clip is registered under its own name, so anim[name] returns its state.
        var clip = new AnimationClip { name = name, length = length };
        anim.AddClip(clip, name);
        return clip;
    }
    protected static AnimationCurve Line(float t1, float v0, float v1)
    {
        // s is the straight-line slope, and using it as both tangents keeps the curve straight
        // between the keys: Line(2, 1, 5) has slope 2 and gives 3 at t = 1.
        float s = (v1 - v0) / t1;
        return new AnimationCurve(new Keyframe(0, v0, s, s), new Keyframe(t1, v1, s, s));
    }
    /// <summary>
    /// Compares by distance rather than per component, and prints both vectors on failure.
    /// </summary>
    protected static void Near(Vector3 want, Vector3 got, float tol = 0.01f) { Assert.True(Vector3.Distance(want, got) < tol, want + " vs " + got); }
}

public class KitMoreMotionTests : KitMoreWorld
{
    [Fact]
    public void MotionScriptsMoveTurnAndScaleByTheirOwnRules()
    {
        Spin spin = null, acc = null; SinWaveRotation sway = null; SinWaveScale pulse = null; HorizontalSinMotion side = null;
        VerticalSinMotion bob = null; ConstantMovement drift = null; FlipTransform flip = null; ScaleOverTime grow = null;
        Engine.Build(() =>
        {
            // A Spin of 90 on z reaches exactly 90° after one second of frames.
            spin = On<Spin>("Spin", Vector3.zero); spin.rotation = new Vector3(0, 0, 90);
            // With additive set, the turn grows each frame. The sum 1 + … + 60 is 1830, so 60 ×
            // 1830 / 3600 gives the expected 30.5.
            acc = On<Spin>("Spin up", Vector3.zero); acc.additive = true; acc.rotation = new Vector3(0, 0, 60);
            // Sway and Pulse keep their default values; the asserts expect a swing of 10 × sin(t)
            // degrees and a scale of 1 + 0.25 × sin(t).
            sway = On<SinWaveRotation>("Sway", Vector3.zero);
            pulse = On<SinWaveScale>("Pulse", Vector3.zero);
            // At t = 1 the expected x is 3 + sin(2 × 1) × 0.5: speed scales time and multiplier
            // scales the swing, around the start x of 3.
            side = On<HorizontalSinMotion>("Side", new Vector3(3, 0, 0)); side.speed = 2; side.multiplier = 0.5f;
            // Likewise the expected y is 1 + sin(1) × 2, around the start height of 1.
            bob = On<VerticalSinMotion>("Bob", new Vector3(0, 1, 0)); bob.speed = 1; bob.multiplier = 2;
            // addPos is covered once per second: after one second Drift sits at exactly (1, 0,
            // −2).
            drift = On<ConstantMovement>("Drift", Vector3.zero); drift.addPos = new Vector3(1, 0, -2);
            flip = On<FlipTransform>("Flip", Vector3.zero);
            // The start scale (1, 2, 1), times multiplier 2, times the curve value v, gives the
            // expected (2v, 4v, 2v).
            grow = On<ScaleOverTime>("Grow", Vector3.zero); grow.transform.localScale = new Vector3(1, 2, 1);
            grow.useDefaultScale = true; grow.multiplier = 2; grow.scaleCurve = Line(2, 1, 5);
        });
        Run(60);                                               // Time.time = 1
        Assert.Equal(90f, spin.transform.eulerAngles.z, 1);
        Assert.Equal(30.5f, acc.transform.eulerAngles.z, 1);   // 60 * (1/60)^2 * (1 + .. + 60)
        Assert.Equal(Mathf.Sin(1) * 10, sway.transform.eulerAngles.z, 1);
        Assert.Equal(1 + Mathf.Sin(1) * 0.25f, pulse.transform.localScale.x, 3);
        Assert.Equal(3 + Mathf.Sin(2) * 0.5f, side.transform.position.x, 3);
        Assert.Equal(1 + Mathf.Sin(1) * 2, bob.transform.position.y, 3);
        Near(new Vector3(1, 0, -2), drift.transform.position);
        Assert.Equal(1f, flip.transform.localScale.x);
        // v ≈ 2.967, which is the start value 1 plus slope 2 × 59/60.
        float v = 1 + 2 * 59 / 60f;                            // the curve counts from Start
        Near(new Vector3(2 * v, 4 * v, 2 * v), grow.transform.localScale);
        // Resetting the start time brings the curve back to 1, so the scale returns to (2, 4, 2).
        grow.resetStartTimeNow = true;
        Run(1);
        // Flip's x scale stays 1 through the first second and reads −1 one frame later.
        Assert.Equal(-1f, flip.transform.localScale.x);
        Near(new Vector3(2, 4, 2), grow.transform.localScale);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Each axis gets its own LockTransformValue, so every group can be switched per axis without
    /// null members.
    /// </summary>
    static LockTransformGroup Group() { return new LockTransformGroup { xLock = new LockTransformValue(), yLock = new LockTransformValue(), zLock = new LockTransformValue() }; }

    [Fact]
    public void LocksPinWhatTheyHoldWhileTheRestMoves()
    {
        Lock2D card = null; LockTransform rail = null; SetRotation arrow = null; PreserveScale badge = null; DefaultTransformUpdate flag = null;
        Transform boat = null, mast = null, buoy = null;
        Engine.Build(() =>
        {
            // The card starts at z = 2; with lockXYRotation it should keep that z and lose its x
            // and y tilt.
            card = On<Lock2D>("Card", new Vector3(0, 0, 2)); card.lockXYRotation = true;
            rail = On<LockTransform>("Rail", new Vector3(1, 2, 3)); rail.lateUpdate = true;
            rail.lockPosition = Group(); rail.lockRotation = Group(); rail.lockScale = Group();
            // The rail locks only position y, scale x and rotation z, the last in local space, and
            // it applies them in LateUpdate.
            rail.lockPosition.yLock.enableLock = rail.lockScale.xLock.enableLock = rail.lockRotation.zLock.enableLock = true;
            rail.lockRotation.zLock.space = Space.Self;
            arrow = On<SetRotation>("Arrow", Vector3.zero); arrow.setZ = true; arrow.z = 45;
            badge = On<PreserveScale>("Badge", Vector3.zero);
            flag = On<DefaultTransformUpdate>("Flag", Vector3.zero);
            boat = Make("Boat").transform;
            var m = On<DefaultTransformLateUpdate>("Mast", new Vector3(0, 1, 0)); m.positionSpace = Space.Self;
            mast = m.transform; mast.parent = boat;
            buoy = On<DefaultTransformFixedUpdate>("Buoy", new Vector3(0, -1, 0)).transform; buoy.parent = boat;
        });
        // One frame runs before the transforms are disturbed; each lock below is expected to bring
        // its value back to the setting given in Build.
        Run(1);
        card.transform.position = new Vector3(1, 1, 9); card.transform.eulerAngles = new Vector3(30, 40, 50);
        rail.transform.position = new Vector3(5, 5, 5); rail.transform.localScale = Vector3.one * 3; rail.transform.eulerAngles = new Vector3(0, 0, 70);
        arrow.transform.eulerAngles = new Vector3(0, 0, 10);
        badge.transform.localScale = Vector3.one * 4;
        flag.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The mast is pushed to local y 5 and the boat is moved; the mast's local lock brings it
        // back to local y 1, above the boat's new x.
        boat.position = new Vector3(10, 0, 0); mast.localPosition = new Vector3(0, 5, 0);
        Run(2);
        // Only z returns to 2; x and y keep the new 1 and 1.
        Near(new Vector3(1, 1, 2), card.transform.position);
        Near(new Vector3(0, 0, 50), card.transform.eulerAngles);
        // Only position y returns to 2 and scale x to 1; the other axes keep 5 and 3.
        Near(new Vector3(5, 2, 5), rail.transform.position);
        Near(new Vector3(1, 3, 3), rail.transform.localScale);
        // DeltaAngle maps the z angle into −180..180, so 0 and 360 both pass.
        Assert.Equal(0f, Mathf.DeltaAngle(0, rail.transform.eulerAngles.z), 2);
        Assert.Equal(45f, arrow.transform.eulerAngles.z, 2);
        Assert.Equal(Vector3.one, badge.transform.localScale);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, flag.transform.rotation), 2);
        Near(new Vector3(10, 1, 0), mast.position);            // local pose: follows the boat
        Near(new Vector3(0, -1, 0), buoy.position);            // world pose: stays put
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FacingScriptsTurnTowardsTheirTargetAndTheCamera()
    {
        LookAt2D eye = null, arm = null; FaceCamera2D yaw = null; FaceCameraFix abs = null, add = null;
        DeltaHeightAngle tilt = null, flat = null; FaceCamera face = null; Transform cam = null;
        Engine.Build(() =>
        {
            // The camera is ten units behind the origin on z and tagged MainCamera.
            cam = Make("Camera", typeof(Camera)).transform; cam.tag = "MainCamera"; cam.position = new Vector3(0, 0, -10);
            // There are two Player-tagged objects: Far, 8 below the origin, and Near, at (2, 2).
            var far = Make("Far"); far.tag = "Player"; far.transform.position = new Vector3(0, -8, 0);
            var near = Make("Near"); near.tag = "Player"; near.transform.position = new Vector3(2, 2, 0);
            // Near lies at 45° from the origin, and the clamp to ±30 gives the expected 30.
            eye = On<LookAt2D>("Eye", Vector3.zero); eye.autoFindWithTag = true; eye.clamp = true; eye.clampMin = -30; eye.clampMax = 30;
            var hero = Make("Hero").transform; hero.localScale = new Vector3(-1, 1, 1);
            arm = On<LookAt2D>("Arm", Vector3.zero); arm.transform.parent = hero; arm.target = near.transform;
            // Arm aims at Near (45°). The root's x scale of −1 turns that into −45, and the 180
            // offset then gives the expected 135.
            arm.multiplyByRootXScaleSign = true; arm.angleOffsetOnNegativeScale = 180;
            // From (10, 0, 0) the camera lies along (−10, 0, −10), a heading of −135° that reads
            // back as 225.
            yaw = On<FaceCamera2D>("Card", new Vector3(10, 0, 0));
            abs = On<FaceCameraFix>("Tree", new Vector3(10, 0, 0)); abs.applyMode = ApplyMode.absolute; abs.rotationCurve = Line(20, 0, 20);
            // Both objects use a curve equal to its input over 0..20. The additive Bush's expected
            // 50 is five times the absolute Tree's 10, matching the five fixed steps run.
            add = On<FaceCameraFix>("Bush", new Vector3(10, 0, 0)); add.rotationCurve = Line(20, 0, 20);
            tilt = On<DeltaHeightAngle>("High", new Vector3(0, 2, 0));
            flat = On<DeltaHeightAngle>("Low", new Vector3(0, -5, 0));
            // The sign sits at (3, 0, 0); its forward must point straight at the camera, giving a
            // dot product of 1.
            face = On<FaceCamera>("Sign", new Vector3(3, 0, 0));
        });
        Run(6);                                                 // five fixed steps
        Assert.Equal(30f, eye.transform.eulerAngles.z, 1);  // nearer tag, clamped      // the nearer target, clamped
        Assert.Equal(135f, arm.transform.eulerAngles.z, 1);
        Assert.Equal(225f, yaw.transform.eulerAngles.y, 1);
        Assert.Equal(10f, abs.transform.eulerAngles.y, 1);
        Assert.Equal(50f, add.transform.eulerAngles.y, 1);
        Assert.Equal(348f, tilt.transform.eulerAngles.x, 1);
        Assert.Equal(0f, Quaternion.Angle(Quaternion.identity, flat.transform.rotation), 2);
        Assert.Equal(1f, Vector3.Dot(face.transform.forward, (cam.position - face.transform.position).normalized), 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RandomStartsStayInsideTheirRanges()
    {
        RandomStartSize leaf = null, rock = null; RandomStartRotation stone = null; Rigidbody ball = null; ParticleFade fade = null;
        Engine.Build(() =>
        {
            // side −1 makes the x scale negative, and everyFrame makes the script reapply its
            // chosen size on each frame.
            leaf = On<RandomStartSize>("Leaf", Vector3.zero); leaf.side = -1; leaf.everyFrame = true;
            // relativeSize scales from the object's own 3, so the result falls in 3..6.
            rock = On<RandomStartSize>("Rock", Vector3.zero); rock.transform.localScale = Vector3.one * 3; rock.relativeSize = true;
            stone = On<RandomStartRotation>("Stone", Vector3.zero); stone.zRange = new Vector2(10, 20);
            var sv = On<RigidbodyStartVelocity>("Ball", Vector3.zero, typeof(Rigidbody));
            ball = sv.GetComponent<Rigidbody>(); ball.useGravity = false;
            // Expected between 4 and 6, a span as wide as randomizeVelocity's 2, centred on 5.
            sv.startVelocity = new Vector3(5, 0, 0); sv.randomizeVelocity = new Vector3(2, 0, 0);
            fade = On<ParticleFade>("Puff", Vector3.zero, typeof(MeshRenderer)); fade.fadeStart = 1; fade.fadeEnd = 0;
            // RandomDuration is added after the fade values are set. The test expects fadeStart to
            // stay near 1 and fadeEnd to be raised from 0 to 0.3.
            fade.gameObject.AddComponent<RandomDuration>();
        });
        Run(1);
        Assert.InRange(-leaf.transform.localScale.x, 1f, 2f);
        Assert.Equal(-leaf.newScale.x, leaf.transform.localScale.x);
        // Overwriting the scale with 9 checks that everyFrame writes newScale back on the next
        // frame.
        leaf.transform.localScale = Vector3.one * 9;
        Run(1);
        Assert.Equal(-leaf.newScale.x, leaf.transform.localScale.x);
        Assert.InRange(rock.transform.localScale.x, 3f, 6f);
        Assert.InRange(stone.transform.eulerAngles.z, 10f, 20f);
        Assert.InRange(ball.velocity.x, 4f, 6f);
        Assert.InRange(fade.fadeStart, 0.995f, 1.01f);
        Assert.Equal(0.3f, fade.fadeEnd);                       // minFadeEnd
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ParentFollowsItsTargetMirrorsItsOffsetAndHoldsUntilItHasOne()
    {
        Transform boat = null, hero = null, hat = null; Parent rider = null, spark = null, ghost = null, lost = null;
        Engine.Build(() =>
        {
            boat = Make("Boat").transform;
            // Rider keeps its (1, 1, 0) offset from Boat. After the boat moves to (5, 0, 0) and
            // turns 90° on z, the offset becomes (−1, 1, 0), so the rider lands at (4, 1, 0).
            rider = On<Parent>("Rider", new Vector3(1, 1, 0)); rider.target = boat;
            hero = Make("Hero").transform;
            // Spark follows Hero without its rotation. The test expects Spark at x −0.5 with a
            // positive x scale while Hero's scale is +1, and at +0.5 with a negative x scale once
            // Hero's scale is −1.
            spark = On<Parent>("Spark", Vector3.zero); spark.target = hero; spark.skipRotation = spark.dirScaleX = true;
            spark.globalOffset = new Vector3(0.5f, 0, 0);
            var h = On<Parent>("Hat", new Vector3(7, 7, 7)); hat = h.transform;
            // justParent with setLocalVals makes Hat a real child of Hero at local (0, 1, 0) and
            // removes its Parent component.
            h.target = hero; h.justParent = h.setLocalVals = true; h.localPos = new Vector3(0, 1, 0); h.localScale = Vector3.one;
            // With holdUntilHasTarget set and no target, Ghost's renderer stays off until
            // SetParent gives it the boat.
            ghost = On<Parent>("Ghost", Vector3.zero, typeof(MeshRenderer)); ghost.holdUntilHasTarget = true; ghost.hasTarget = new ToggleBoolean();
            // Lost has no target, and with 0.5 s allowed it is gone after 33 frames in all, about
            // 0.55 s.
            lost = On<Parent>("Lost", Vector3.zero); lost.hold_DestroyIfFail = true; lost.hold_DestroyIfFailDuration = 0.5f;
        });
        Run(1);
        Near(new Vector3(-0.5f, 0, 0), spark.transform.position);
        Assert.True(spark.transform.localScale.x > 0);
        Assert.Same(hero, hat.parent);
        Assert.Equal(new Vector3(0, 1, 0), hat.localPosition);
        Assert.Null(hat.GetComponent<Parent>());
        Assert.False(ghost.GetComponent<Renderer>().enabled);
        boat.position = new Vector3(5, 0, 0); boat.rotation = Quaternion.Euler(0, 0, 90);
        hero.localScale = new Vector3(-1, 1, 1);
        ghost.SetParent(boat, true);
        Run(1);
        Near(new Vector3(4, 1, 0), rider.transform.position);
        Assert.Equal(90f, rider.transform.eulerAngles.z, 1);
        Near(new Vector3(0.5f, 0, 0), spark.transform.position);
        Assert.True(spark.transform.localScale.x < 0);
        Assert.True(ghost.GetComponent<Renderer>().enabled);
        Assert.True(lost != null);
        Run(31);
        Assert.True(lost == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SpeedInfoReadsMotionAndBodyScriptsSpinTheirBodies()
    {
        TransformSpeedInfo cart = null; RigidbodyAccelerationInfo sensor = null; Rigidbody crate = null, bell = null, rock = null; ShakeRB shake = null;
        Engine.Build(() =>
        {
            // Cart moves 2 units per second along x, so its measured velocity is (2, 0, 0) with
            // near-zero acceleration.
            On<ConstantMovement>("Cart", Vector3.zero).addPos = new Vector3(2, 0, 0);
            cart = GameObject.Find("Cart").AddComponent<TransformSpeedInfo>(); cart.useLateUpdate = true;
            crate = Make("Crate", typeof(Rigidbody)).GetComponent<Rigidbody>(); crate.isKinematic = true;
            // Sensor is a child of the kinematic crate; the test sets the crate's velocity and
            // reads the change on the sensor.
            sensor = On<RigidbodyAccelerationInfo>("Sensor", Vector3.zero); sensor.transform.parent = crate.transform;
            shake = On<ShakeRB>("Bell", Vector3.zero, typeof(Rigidbody), typeof(BoxCollider));
            bell = shake.GetComponent<Rigidbody>(); bell.useGravity = false;
            // The bell's timer is set with every = 10, and its torque curve stays at 1 for 0.5 s.
            shake.shakeTimer = new Timer { every = 10 }; shake.shakeTorqueCurve = Line(0.5f, 1, 1);
            rock = On<BoulderRotation>("Boulder", Vector3.zero, typeof(Rigidbody)).GetComponent<Rigidbody>(); rock.useGravity = false;
            rock.GetComponent<BoulderRotation>().multiplier = 180;
        });
        // Set before any frame runs, so the boulder moves at 2 units per second along x from the
        // start.
        rock.velocity = new Vector3(2, 0, 0);
        Run(3);
        Near(new Vector3(2, 0, 0), cart.velocity);
        Near(Vector3.zero, cart.acceleration, 0.1f);
        Assert.Equal(360 / (Mathf.Sqrt(3) * Mathf.PI), rock.angularVelocity.z, 2);
        // A jump from 0 to 3 within one 1/60 s frame reads as 180; with the velocity held, the
        // next frame reads 0.
        crate.velocity = new Vector3(0, 3, 0);
        Run(1);
        Assert.Equal(180f, sensor.acceleration.y, 1);
        Run(1);
        Assert.Equal(0f, sensor.acceleration.y, 2);
        Run(15);
        Assert.True(shake.shakeNow && bell.angularVelocity.z > 1);
        Run(20);
        Assert.False(shake.shakeNow);
        // Once the shake has ended, the spin may only hold or slow, never speed up.
        float w = bell.angularVelocity.z;
        Run(10);
        Assert.True(bell.angularVelocity.z <= w);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ValueHelpersEaseSpringAndDragByTheirRules()
    {
        // A speed of 60 is enough to close the full 90° in a single frame.
        var snap = new QuaternionLerp { current = Quaternion.identity, target = Quaternion.Euler(0, 0, 90), speed = 60 };
        var heavy = new Vector2Lerp { target = new Vector2(0, 10), speed = 5, gravity = 5 };
        var damp = new Vector2SmoothDamp { target = new Vector2(2, -1), time = 0.1f };
        var spring = new Vector2Spring { target = Vector2.one, springForce = 1, damp = 10, gravity = new Vector2(0, -15) };
        var fp = new FloatPhysics { speed = 10, drag = 1 };
        // current.x grows by 0.5 each frame, 30 per second at 60 frames a second. The rate is
        // steady, so the acceleration is 0.
        var m = new MeasureVector3();
        // Each helper is plain data, and the loop steps them once per frame in this order.
        Drive(() => { snap.Lerp(); heavy.LerpHeavy(); damp.SmoothDamp(); spring.Spring(); fp.Update(); m.current.x += 0.5f; m.Update(); });
        Run(1);
        Assert.Equal(0f, Quaternion.Angle(snap.current, snap.target), 2);
        // 600 frames in all, ten seconds, long enough for each helper to settle.
        Run(599);
        // The heavy lerp settles at 110/23, about 4.78, short of its target of 10.
        Assert.Equal(110 / 23f, heavy.current.y, 2);
        Assert.Equal(2f, damp.current.x, 2); Assert.Equal(-1f, damp.current.y, 2);
        // The spring settles with x at its target of 1 but with y at 0, below its target of 1.
        Assert.Equal(0f, spring.current.y, 2); Assert.Equal(1f, spring.current.x, 2);
        Assert.Equal(10 * 59 / 60f, fp.current, 2);
        Assert.Equal(30f, m.velocity.x, 2); Assert.Equal(0f, m.acceleration.x, 1);
    }

    [Fact]
    public void TagFindersSearchOnTheirTimerAndCollisionControlFlagsContact()
    {
        // Both finders are plain objects with fresh timers, stepped by Drive once per frame.
        var one = new GetTag { tag = "Enemy", getTimer = new Timer() };
        var many = new GetTags { tags = new[] { "Enemy", "Player" }, getTimer = new Timer() };
        GameObject rat = null, hero = null; CollisionControl ball = null;
        Engine.Build(() =>
        {
            rat = Make("Rat"); rat.tag = "Enemy";
            hero = Make("Hero"); hero.tag = "Player";
            // A ground box 10 units wide lies under the ball, which starts 1.5 above it.
            Make("Ground", typeof(BoxCollider)).transform.localScale = new Vector3(10, 1, 1);
            ball = On<CollisionControl>("Ball", new Vector3(0, 1.5f, 0), typeof(Rigidbody), typeof(BoxCollider));
            ball.collision = new ToggleBoolean();
        });
        Drive(() => { one.Update(); many.Update(); });
        Run(1);
        Assert.Same(rat, one.obj);
        Assert.Equal(new[] { rat, hero }, many.objs);
        // After the first search the timer holds every = 3.
        Assert.Equal(3f, one.getTimer.every);
        var rat2 = Make("Rat 2"); rat2.tag = "Enemy";
        // Object here is UnityEngine.Object; the destroyed rat then compares equal to null.
        Object.Destroy(rat);
        Run(60);
        Assert.True(one.obj == null);
        Assert.True(ball.collision.current);
        // Rat 2 turns up only after 191 frames in all, more than three seconds, past the 3 s
        // interval.
        Run(130);
        Assert.Same(rat2, one.obj);
        Assert.Equal(new[] { rat2, hero }, many.objs);
        // Lifted clear of the ground, the ball's contact flag drops within two frames.
        ball.transform.position = new Vector3(0, 5, 0);
        Run(2);
        Assert.False(ball.collision.current);
        Assert.Empty(Engine.Errors);
    }
}

public class KitMoreAnimationTests : KitMoreWorld
{
    [Fact]
    public void AnimationDriversSetStatesFreezePosesAndReplayOnTheirClock()
    {
        Animation anim = null, bell = null, mix = null; PlayAnimation pa = null; PlayAnimationEvery every = null; BlendTwoAnims blend = null;
        Engine.Build(() =>
        {
            // Walk plays at start, at speed 2 on layer 1, with wave as its one secondary clip.
            pa = On<PlayAnimation>("Hero", Vector3.zero, typeof(Animation)); anim = pa.GetComponent<Animation>();
            Clip(anim, "idle", 1);
            pa.animationClip = Clip(anim, "walk", 1); pa.playAtStart = true; pa.speed = 2; pa.layer = 1;
            pa.animationClipSecondary = new[] { Clip(anim, "wave", 2) };
            every = On<PlayAnimationEvery>("Bell", Vector3.zero, typeof(Animation)); bell = every.GetComponent<Animation>();
            // Ring is 0.5 s long and is expected to replay once it has ended and one more second
            // has passed.
            every.animationClip = Clip(bell, "ring", 0.5f); every.every = 1;
            blend = On<BlendTwoAnims>("Mixer", Vector3.zero, typeof(Animation)); mix = blend.animComp = blend.GetComponent<Animation>();
            // A weight of 1.5 is clamped to 1. Clip a gets the weight and b gets 1 minus it, so a
            // later weight of 0.25 gives 0.25 and 0.75.
            blend.clipA = Clip(mix, "a", 1); blend.clipB = Clip(mix, "b", 1); blend.weight = 1.5f;
        });
        // Idle is switched on by hand so the test can see the drivers turn it off.
        anim["idle"].enabled = true; anim["idle"].weight = 1;
        Run(20);                                                 // at speed 2 the 1 s clip ends at 0.5 s
        AnimationState walk = anim["walk"];
        Assert.True(walk.enabled && walk.weight == 1 && walk.speed == 2 && walk.layer == 1);
        Assert.Equal((1f, 0f), (mix["a"].weight, mix["b"].weight));   // clamped
        // Walk is set to half way and frozen there; five frames later its normalizedTime is still
        // 0.5.
        pa.SetNormalized(0.5f, true);
        blend.weight = 0.25f;
        Run(5);
        Assert.Equal(0.5f, walk.normalizedTime, 3);              // frozen
        Assert.False(anim["idle"].enabled);
        Assert.Equal((0.25f, 0.75f), (mix["a"].weight, mix["b"].weight));
        // Wave joins on the same layer 1 while walk stays enabled.
        pa.PlaySecondary(0, false);
        Assert.True(anim["wave"].enabled && anim["wave"].layer == 1 && walk.enabled);
        Assert.False(bell["ring"].enabled);
        Run(70);                                                 // t = 1.58: past length 0.5 + every 1
        Assert.True(bell["ring"].enabled);
        Assert.InRange(every.lastPlayed, 1.49f, 1.52f);
        // resetAnimation replays the clip at once; 96 frames are done by then, so lastPlayed
        // becomes 96/60 = 1.6.
        every.resetAnimation = true;
        Run(1);
        Assert.Equal(96 / 60f, every.lastPlayed, 3);
        Run(88);                                                 // t = 3.08: not yet 1.6 + 1.5
        Assert.Equal(96 / 60f, every.lastPlayed, 3);
        // Four more frames reach 188, about 3.13 s, which is past 3.1, and the clip replays.
        Run(4);
        Assert.True(every.lastPlayed > 3.1f);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Builds a Cat-tagged object at the given position with IdleAnimation and Hurt both disabled,
    /// its idle state switched on and three sound children for Hurt.
    /// </summary>
    static GameObject Cat(string name, Vector3 at, out IdleAnimation idle, out Hurt hurt)
    {
        var go = Make(name, typeof(Animation)); go.tag = "Cat"; go.transform.position = at;
        var anim = go.GetComponent<Animation>();
        idle = go.AddComponent<IdleAnimation>(); idle.enabled = false; idle.idleAnimation = Clip(anim, "idle", 1);
        hurt = go.AddComponent<Hurt>(); hurt.enabled = false; hurt.hurtClip = Clip(anim, "hurt", 1);
        hurt.hurtSounds = new AudioSource[3];
        for (int i = 0; i < 3; i++) { var s = Make("Ouch " + i); s.transform.parent = go.transform; hurt.hurtSounds[i] = s.AddComponent<AudioSource>(); }
        anim["idle"].enabled = true; anim["idle"].weight = 1;
        return go;
    }

    [Fact]
    public void AnimReplaceSwapsTheClipsOfTaggedCharactersInItsRadiusOnce()
    {
        GameObject near = null, far = null; AnimReplace rep = null, idleRep = null; IdleAnimation nearIdle = null, farIdle = null; Hurt hurt = null;
        var sleep = new AnimationClip { name = "sleep", length = 1 }; var ouch = new AnimationClip { name = "ouch", length = 1 };
        // There are two sounds for three sources, so the replacement cycles them as mew, hiss,
        // mew.
        var sounds = new[] { AudioClip.Create("mew", 1), AudioClip.Create("hiss", 1) };
        Engine.Build(() =>
        {
            // Cat A at x = 1 is inside Sleepy Area's radius of 2; Cat B at x = 5 is outside it.
            near = Cat("Cat A", new Vector3(1, 0, 0), out nearIdle, out hurt);
            far = Cat("Cat B", new Vector3(5, 0, 0), out farIdle, out _);
            rep = On<AnimReplace>("Sleepy Area", Vector3.zero); rep.searchTag = "Cat"; rep.radius = 2; rep.getTimer = new Timer();
            rep.newIdleAnimationClip = sleep; rep.newHurtAnim = ouch; rep.hurtReplaceSounds = sounds;
            // Empty Area is 50 units away, with no cats in range. It stays alive, and its timer
            // ends up with every = 0.55.
            idleRep = On<AnimReplace>("Empty Area", new Vector3(50, 0, 0)); idleRep.searchTag = "Cat"; idleRep.radius = 2; idleRep.getTimer = new Timer();
            idleRep.newIdleAnimationClip = sleep;
        });
        Run(2);
        var anim = near.GetComponent<Animation>();
        Assert.Same(sleep, nearIdle.idleAnimation);
        Assert.False(anim["idle"].enabled);
        Assert.NotNull(anim["sleep"]);
        Assert.Same(ouch, hurt.hurtClip);
        Assert.Equal(new[] { sounds[0], sounds[1], sounds[0] }, System.Array.ConvertAll(hurt.hurtSounds, s => s.clip));
        Assert.Equal("idle", farIdle.idleAnimation.name);
        // Sleepy Area destroys itself after its one replacement, while Empty Area keeps searching.
        Assert.True(rep == null && idleRep != null);
        Assert.Equal(0.55f, idleRep.getTimer.every, 3);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UVAnimatorsStepTheirFramesOnTime()
    {
        // The mesh has two red vertices, one green and one white. The asserts treat the red pair
        // as the first group (eyes) and the green vertex as the second (mouth), and the white
        // vertex stays at zero.
        var mesh = new Mesh { vertices = new Vector3[4], uv = new Vector2[4], colors = new[] { Color.red, Color.red, Color.green, Color.white } };
        MeshFilter mf = null; UVFrameGroups groups = null; UVGroupAnim eyes = null; OffsetByVertexColor obc = null;
        Engine.Build(() =>
        {
            var face = Make("Face", typeof(MeshFilter));
            mf = face.GetComponent<MeshFilter>(); mf.sharedMesh = mesh;
            face.AddComponent<VertexColorGroups>().autoDetectColorGroups = true;
            groups = face.AddComponent<UVFrameGroups>();
            groups.uvOffsetGroups = new[]
            {
                new UVFrameGroup { name = "eyes", uvOffset = new[] { new UVFrameOffset(), new UVFrameOffset { offset = new Vector2(0.25f, 0) }, new UVFrameOffset { offset = new Vector2(0.5f, 0) } } },
                new UVFrameGroup { name = "mouth", uvOffset = new[] { new UVFrameOffset(), new UVFrameOffset { offset = new Vector2(0, 0.5f) } } },
            };
            eyes = face.AddComponent<UVGroupAnim>(); eyes.playing = new ToggleBoolean { current = true };
            // The eye frames switch to offset frame 1 at 0.2 s and to frame 2, the last in the
            // list, at 0.25 s.
            eyes.frames = new[] { new UVGroupAnimFrame(), new UVGroupAnimFrame { frame = 1, frameStartTime = 0.2f }, new UVGroupAnimFrame { frame = 2, frameStartTime = 0.25f } };
            obc = face.AddComponent<OffsetByVertexColor>();
            obc.groupFrames = new[] { new GroupFrame { offset = new Vector2[1] }, new GroupFrame { offset = new[] { Vector2.zero, new Vector2(0.75f, 0.75f) } } };
        });
        // A one-step sequence that sets group 1 (mouth) to frame 1 at 0.1 s.
        var seq = new UVOF_Anim { frames = new[] { new UVOF_Anim_Frame { time = 0.1f, group = 1, frame = 1 } } };
        var seqPlaying = new ToggleBoolean { current = true }; float t = 0;
        // t sums deltaTime only while the sequence plays, and SetFrame clears seqPlaying once the
        // last step is shown.
        Drive(() => { if (seqPlaying.current) { t += Time.deltaTime; seq.SetFrame(t, groups, seqPlaying); } });
        Run(13);
        // After 13 frames no eye frame has started yet.
        Assert.Equal(Vector2.zero, mf.sharedMesh.uv[0]);
        Run(1);                                                  // 13/60 s after it started
        Assert.Equal(new Vector2(0.25f, 0), mf.sharedMesh.uv[0]);
        Assert.Equal(new Vector2(0, 0.5f), mf.sharedMesh.uv[2]);
        Assert.False(seqPlaying.current);                        // every frame shown: the sequence ends
        // After 17 frames, past 0.25 s, the eyes show their last frame.
        Run(3);
        Assert.Equal(new Vector2(0.5f, 0), mf.sharedMesh.uv[1]);
        Assert.False(eyes.playing.current);                      // the last frame stops it
        // Sets group 1 directly to frame 1 of obc's own table, offset (0.75, 0.75), which lands on
        // the green vertex only.
        obc.SetFrame(1, 1);
        Assert.Equal(new Vector2(0.75f, 0.75f), mf.sharedMesh.uv[2]);
        Assert.Equal(Vector2.zero, mf.sharedMesh.uv[3]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SheetPlayersLoopOffsetFramesAndSpriteCellsOfAWideSheet()
    {
        OffsetFrames of = null; OffsetFramesAnim ofa = null; SpriteSheetUV fire = null, torch = null; SpriteSheetLoop loop = null, tLoop = null; AudioSource hum = null;
        Engine.Build(() =>
        {
            ofa = On<OffsetFramesAnim>("Sign", Vector3.zero, typeof(MeshRenderer));
            of = ofa.offsetFrames = ofa.gameObject.AddComponent<OffsetFrames>();
            of.frames = new[] { new Frame { name = "a" }, new Frame { name = "b", offset = new Vector2(0.5f, 0) }, new Frame { name = "c", offset = new Vector2(0, 0.5f) } };
            // Shows frame ID 2 (c) and then ID 1 (b) for 0.11 s each, looping.
            ofa.frames = new[] { new OF_Frame { duration = 0.11f, ID = 2 }, new OF_Frame { duration = 0.11f, ID = 1 } };
            ofa.playing = true;
            fire = On<SpriteSheetUV>("Fire", Vector3.zero, typeof(MeshRenderer)); fire.gridSize = new Vector2(4, 2);
            loop = fire.gameObject.AddComponent<SpriteSheetLoop>(); loop.playSpeed = 12; loop.frameCount = 8;
            torch = On<SpriteSheetUV>("Torch", Vector3.zero, typeof(MeshRenderer), typeof(AudioSource)); torch.gridSize = new Vector2(4, 2);
            hum = torch.GetComponent<AudioSource>(); hum.clip = AudioClip.Create("hum", 10);
            tLoop = torch.gameObject.AddComponent<SpriteSheetLoop>(); tLoop.playSpeed = 12; tLoop.frameCount = 8;
            // Torch toggles its play on a timer, resting on stop frame 3 with its hum silent while
            // it is off.
            tLoop.togglePlay = tLoop.useStopFrame = true; tLoop.stopFrame = 3; tLoop.playing_Audio = hum;
            // A holds for 5 s and B holds for 0.5 s.
            tLoop.toggleTimer = new TimerToggle { A = new ToggleBoolean(), B = new ToggleBoolean(), ADuration = new Vector2(5, 5), BDuration = new Vector2(0.5f, 0.5f) };
        });
        // ResetAnim starts the sequence from its first step.
        ofa.ResetAnim();
        var sign = of.GetComponent<Renderer>().material;
        // Six frames, 0.1 s: still the first step, showing c's offset.
        Run(6);
        Assert.Equal(new Vector2(0, 0.5f), sign.mainTextureOffset);
        // The seventh frame passes 0.11 s and shows b.
        Run(1);
        Assert.Equal(new Vector2(0.5f, 0), sign.mainTextureOffset);
        // Fourteen frames pass 0.22 s, the end of both steps.
        Run(7);                                                   // wraps to the first frame
        Assert.Equal(new Vector2(0, 0.5f), sign.mainTextureOffset);
        // With playback stopped, SetFrame("b") shows b, and the unknown name leaves it unchanged.
        ofa.playing = false; of.SetFrame("b"); of.SetFrame("nope");
        Run(1);
        Assert.Equal(new Vector2(0.5f, 0), sign.mainTextureOffset);
        // An out-of-range 9 comes back as 2, the last of the three frames.
        of.currentFrame = 9;
        Run(1);
        Assert.Equal(2, of.currentFrame);
        // 16 frames in at 12 a second: cell 3 of a 4 x 2 sheet, the top row's last
        Assert.Equal(3, fire.currentFrame);
        var cell = fire.GetComponent<Renderer>().material;
        // A 4 × 2 grid gives cells a quarter wide and half tall; cell 3 sits at x = 3 × 0.25 =
        // 0.75, on the row at y = 0.5.
        Assert.Equal(new Vector2(0.25f, 0.5f), cell.mainTextureScale);
        Assert.Equal(new Vector2(0.75f, 0.5f), cell.mainTextureOffset);
        Assert.False(tLoop.playing);
        Assert.Equal(3, torch.currentFrame);
        Assert.False(hum.isPlaying);
        // 36 frames in all, 0.6 s: the torch plays again, its hum starts and its cell moves past
        // 3.
        Run(20);
        Assert.True(tLoop.playing && hum.isPlaying && torch.currentFrame > 3);
        Assert.Empty(Engine.Errors);
    }
}

public class KitMoreParticleTests : KitMoreWorld
{
    [Fact]
    public void ParticleMoversFollowThenFlySpinDownAndFaceTheirMotion()
    {
        Transform wand = null; ParticleSpeed held = null, ash = null; ParticleAngularVelocity leaf = null; ParticleOnShake jar = null; ParticleSystem ps = null;
        Engine.Build(() =>
        {
            wand = Make("Wand").transform;
            // Spark starts 1 unit to the right of Wand and follows it for 0.21 s, then flies at 10
            // per second with no friction.
            held = On<ParticleSpeed>("Spark", new Vector3(1, 0, 0)); held.startSpeed = new Vector2(10, 0); held.friction = 0; held.lockToSource = wand; held.lockDuration = 0.21f;
            ash = On<ParticleSpeed>("Ash", Vector3.zero); ash.startSpeed = new Vector2(10, 0); ash.gravity = -10; ash.setVelocityAngle = true;
            leaf = On<ParticleAngularVelocity>("Leaf", Vector3.zero); leaf.startAngularVelocity = 90; leaf.drag = 2;
            // The jar emits when it moves faster than 10 per second, then rests for 0.5 s.
            jar = On<ParticleOnShake>("Jar", Vector3.zero, typeof(ParticleSystem)); jar.emitVelocity = 10; jar.emitEvery = 0.5f;
            ps = On<PS_ParticleFollowSpeed>("Sparks", Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            ps.transform.rotation = Quaternion.Euler(-90, 0, 0);
        });
        Run(2);
        // The jar is still at rest after two frames, so it has emitted nothing yet.
        Assert.Equal(0f, jar.disableUntil);
        // Each move of the jar shifts it 1 unit within one frame, which is 60 per second.
        wand.position = new Vector3(5, 0, 0); jar.transform.position = new Vector3(1, 0, 0);
        Run(1);
        // The spark keeps its 1-unit offset from the wand's new x of 5.
        Near(new Vector3(6, 0, 0), held.transform.position);
        // Three frames are done, so disableUntil is that time plus the 0.5 s rest.
        Assert.Equal(3 / 60f + 0.5f, jar.disableUntil, 4);
        jar.transform.position = new Vector3(2, 0, 0);
        Run(11);
        // Fourteen frames, past 0.21 s, release the spark from the wand.
        Assert.Null(held.lockToSource);
        // The second jump came inside the rest, so disableUntil is unchanged.
        Assert.Equal(3 / 60f + 0.5f, jar.disableUntil, 4);
        Run(6);
        // Six frames at 10 per second carry the spark 1 unit further, to x = 7.
        Near(new Vector3(7, 0, 0), held.transform.position);
        Vector2 v = ash.velocity;
        Assert.True(v.x < 10 && v.y < 0 && ash.transform.position.y < 0);
        // The ash's z angle is its velocity's direction plus 180, wrapped into 0..360.
        Assert.Equal(Mathf.Repeat(180 + Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg, 360), ash.transform.eulerAngles.z, 1);
        Run(40);
        // 60 frames have run in all. Each frame multiplies the spin by 29/30, which is 1 −
        // drag/60, and the turned angle sums 1.5 × (29/30)^k for k from 0 to 59, giving 45 × (1 −
        // (29/30)^60).
        Assert.Equal(90 * Mathf.Pow(29 / 30f, 60), leaf.angularVelocity, 2);
        Assert.Equal(45 * (1 - Mathf.Pow(29 / 30f, 60)), leaf.transform.eulerAngles.z, 1);
        var got = new ParticleSystem.Particle[5];
        Assert.True(ps.GetParticles(got) >= 5);
        Assert.Equal(90f, got[0].rotation, 2);
        Assert.Empty(Engine.Errors);
    }
}
