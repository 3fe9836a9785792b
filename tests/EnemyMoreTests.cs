// J22–J24, J26, more families: the shield rat, the rat boss, the zombie and the rat in its tomb;
// bees, flyers, the tentacle, the hole with hands, the eater and the dragon's flame; the mine, the
// fuse and cannon, the blast targets and the pieces; the dragon's cave and the evil jar. Each scene
// is built inside Engine.Build with the real player (EnemyWorld).
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Helpers that the test classes below share. Each one builds a piece of a scene the same way, so
/// every test only sets the fields its assertions depend on.
/// </summary>
public abstract class EnemyMoreWorld : EnemyWorld
{
    /// <summary>A child of parent holding the given components.</summary>
    protected static GameObject Part(GameObject parent, string name, params Type[] types) { return LevelScene.Part(parent, name, types); }

    /// <summary>A blank clip named name, added to anim.</summary>
    protected static AnimationClip Clip(Animation anim, string name, float length = 0.5f)
    {
        // The clip is registered under its own name, so a test can index the Animation by that
        // name later, as the hole test does with anim["hands idle"]. The length defaults to half a
        // unit.
        var c = new AnimationClip { name = name, length = length };
        anim.AddClip(c, name);
        return c;
    }

    /// <summary>A PlayStillAnimation on a child of the rat, its clip on the rat's Animation.</summary>
    protected static PlayStillAnimation Still(GameObject rat, string name, float length = 0.5f)
    {
        // The PlayStillAnimation sits on a new child, but its clip goes on the rat root's
        // Animation. The rat must already carry an Animation component, or GetComponent gives null
        // and the AddClip call that follows fails.
        var still = Part(rat, name, typeof(PlayStillAnimation)).GetComponent<PlayStillAnimation>();
        still.stillAnimation = Clip(rat.GetComponent<Animation>(), name, length);
        return still;
    }

    /// <summary>
    /// playOnAwake is turned off so that isPlaying, checked in the asserts, turns true only when
    /// the code under test plays the source. The clip is named after the object that holds it.
    /// </summary>
    protected static AudioSource Sound(GameObject go) { var a = go.AddComponent<AudioSource>(); a.playOnAwake = false; a.clip = AudioClip.Create(go.name, 1f); return a; }

    /// <summary>
    /// Built through Engine.Asset, so tests hand it over as a prefab. Instantiated copies get
    /// "(Clone)" appended to the name, which is what the Count checks look for.
    /// </summary>
    protected static GameObject Blank(string name, params Type[] types) { return Engine.Asset(() => new GameObject(name, types)); }

    /// <summary>
    /// Compares whole names exactly, so "Bee" and "Bee(Clone)" are counted apart. The Flames helper
    /// further down matches by prefix instead.
    /// </summary>
    protected static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }
}

public class EnemyMoreRatTests : EnemyMoreWorld
{
    // A rat with its RatEnemy off, the given AI put on a child instead.
    static GameObject RatWithout(Vector3 at)
    {
        // RatEnemy is found in the children and switched off, so the AI component each test adds
        // is the only one steering the rat.
        var rat = LevelEnemies.Rat(at);
        rat.GetComponentInChildren<RatEnemy>().enabled = false;
        return rat;
    }

    [Fact]
    public void ShieldRatJumpsAtAnAirbornePlayerOnItsShieldSideAndMovesItsSpotBeyondOneWhoGetsBehindIt()
    {
        // These locals are filled inside the build lambda, which Level runs, so the asserts after
        // it can reach the objects that were built.
        GameObject rat = null; RatEmemy_Shield shield = null;
        GameObject player = Level(Vector3.zero, () =>
        {
            rat = RatWithout(new Vector3(2f, 0f, 0f));
            var ai = Part(rat, "Shield AI");
            var spot = Part(ai, "Hold Spot", typeof(IsWorldPosition));
            shield = ai.AddComponent<RatEmemy_Shield>();
            shield.holdPositionLocation = spot.transform;
            // The player starts at x 0 and the rat at x 2, so the player is on the lower-x side
            // that the shield faces.
            shield.shieldDirection = 1; // the shield faces a player at lower x
            // The hold-spot limits of -10 to 10 are wide enough that the spot positions asserted
            // below, 5.5 and 2, are not cut off.
            shield.minHoldPosX = -10f; shield.maxHoldPosX = 10f;
            // Short timers let the jump and the return of the hold spot both happen within the
            // step counts the test runs.
            shield.jumpTimer.every = 0.1f; shield.goBack.every = 0.2f;
        });
        Run(30);
        // With the player at lower x, both the sensed side and the side-movement side are expected
        // to read 1.
        Assert.Equal(1, shield.playerSide);
        Assert.Equal(1, shield.sideMovement.currentSide);
        float top = 0f;
        // Holding "z" makes the player airborne, which the shield rat is expected to answer with a
        // jump. The key is released right after the loop.
        Engine.Keys.Add("z");
        // The highest y is tracked step by step, because a single check at the end could land
        // after the rat has come back down and miss the peak.
        for (int i = 0; i < 40; i++) { Run(1); top = Mathf.Max(top, rat.transform.position.y); }
        Engine.Keys.Clear();
        Assert.True(top > 0.3f, "the rat jumped at the airborne player: " + top);
        // The player gets behind the rat: the hold spot goes beyond the player, the shield kept
        // toward it; back in front, the goBack timer returns the spot to its start.
        Run(60);
        // The player is put at x 4, past the rat at x 2, so it is now behind the shield.
        player.transform.position = new Vector3(4f, 0f, 0f);
        Run(30);
        // Precision 1 compares the values rounded to one decimal place.
        Assert.Equal(5.5f, shield.holdPositionLocation.position.x, 1);
        Assert.Equal(1, shield.sideMovement.currentSide);
        // At x -2 the player is back in front. The spot is expected to return to x 2, where the
        // rat was placed.
        player.transform.position = new Vector3(-2f, 0f, 0f);
        Run(30);
        Assert.Equal(2f, shield.holdPositionLocation.position.x, 1);
        Clean();
    }
    [Fact]
    public void RatBossGetsAngryAtThePlayerThenAttacksAndBites()
    {
        RatBoss boss = null;
        GameObject player = Level(Vector3.zero, () =>
        {
            var rat = RatWithout(new Vector3(3f, 0f, 0f));
            var ai = Part(rat, "Boss AI");
            boss = ai.AddComponent<RatBoss>();
            boss.angryAnim = Still(rat, "Angry", 0.5f);
            boss.eatCatAnim = Still(rat, "Eat Cat", 0.5f);
            boss.waitingPlayerPosition = Part(ai, "Boss Wait").transform;
            // The escape location is a single loose GameObject, not parented to the rat. An array
            // of one is enough for this test.
            boss.escapeLocation = new[] { new GameObject("Boss Escape").transform };
            // An attack distance of 1 and an attack delay of 0.3 keep the approach and the bite
            // within the 240 steps run below.
            boss.attackDistance = 1f; boss.delayAttack = 0.3f;
        });
        // After three steps the boss should already be angry, be playing its angry still pose and
        // be waiting for the player.
        Run(3);
        Assert.True(boss.gotAngry);
        Assert.True(boss.angryAnim.animationPlay.current, "the angry pose plays first");
        Assert.Equal(RatBoss_Stages.WaitingPlayer, boss.currentStage);
        Run(60);
        Assert.Equal(RatBoss_Stages.AttackingPlayer, boss.currentStage);
        Run(240);
        // Player health starts at 100, as the other health checks in this file assume, so any bite
        // shows up as a lower value.
        Assert.True(HealthOf(player).health < 100f, "the boss bit the player");
        Clean();
    }

    // RatEnemy_Old: turning on the player sets up the attack stage, its bite delay counted anew.
    [Fact]
    public void OldRatStartsItsBiteDelayWhenItTurnsOnThePlayer()
    {
        RatEnemy_Old old = null;
        Level(Vector3.zero, () =>
        {
            var rat = RatWithout(new Vector3(2f, 0f, 0f));
            var ai = Part(rat, "Old AI");
            old = ai.AddComponent<RatEnemy_Old>();
            old.waitingPlayerPosition = Part(ai, "Old Wait").transform;
            // A detection range of 5 covers the player, who stands 2 units away, so the rat turns
            // on the player in the very first step.
            old.playerDetectRange = 5f; old.attackDistance = 1f; old.delayAttack = 0.5f;
        });
        Run(1);
        Assert.Equal(RatLVL1Enemy_Stages.AttackingPlayer, old.currentStage);
        // changedStage is set on the step after the switch to attacking. attackTimeLeft above 0.45
        // shows that the 0.5 delay was just reloaded and little of it has run down.
        Run(1);
        Assert.True(old.changedStage);
        Assert.True(old.attackTimeLeft > 0.45f, "left " + old.attackTimeLeft);
        Run(1);
        // One step later the flag is clear again, so it marks only the step right after a stage
        // change.
        Assert.False(old.changedStage);
        Clean();
    }

    [Fact]
    public void ZombieWaitsBuriedUntilThePlayerComesThenRisesAndTheRatAIGoesForThePlayer()
    {
        GameObject rat = null; Zombie zombie = null; GameObject mask = null;
        // The trigger bounds are centred on x 2 and 6 wide, so they span x -1 to 5. A player at -8
        // is outside them, and x 0, used later, is inside.
        GameObject player = Level(new Vector3(-8f, 0f, 0f), () =>
        {
            rat = LevelEnemies.Rat(new Vector3(2f, 0f, 0f));
            // Side-movement animation is switched off so it does not pose the rat while the zombie
            // rises.
            Part(rat, "Side Movement Animation", typeof(SideMovementAnimation)).GetComponent<SideMovementAnimation>().enabled = false;
            Part(rat, "Acceleration", typeof(RigidbodyAccelerationInfo));
            Part(rat, "Spine Balance", typeof(SpineBalance));
            var rise = Still(rat, "Rise From Ground", 0.5f);
            // The Zombie goes on the same child as the rise PlayStillAnimation, so both work from
            // one object.
            zombie = rise.gameObject.AddComponent<Zombie>();
            zombie.underGround.current = true;
            zombie.triggerZombieBounds = new Bounds(new Vector3(2f, 0f, 0f), new Vector3(6f, 4f, 4f));
            // A range from 0.2 to 0.2 gives a fixed rise delay, so the step counts below don't
            // depend on a random draw.
            zombie.triggerZombieDelayRange = new Vector2(0.2f, 0.2f);
            mask = new GameObject("Ground Mask");
            zombie.deleteMask = mask; zombie.deleteMask_Delay = 0.5f;
        });
        // While the zombie is buried, its rat AI, collider and physics are expected to be off,
        // with the rat kept kinematic and its spine balance on.
        var rb = rat.GetComponent<Rigidbody>();
        Run(60);
        Assert.False(zombie.ratEnemyAI.enabled);
        Assert.True(rb.isKinematic);
        Assert.False(rat.GetComponent<Collider>().enabled);
        Assert.True(zombie.spineBalance.enabled);
        player.transform.position = new Vector3(0f, 0f, 0f); // into the trigger bounds
        // Entering the bounds sets the trigger at once, but the rise waits out the 0.2 delay.
        Run(5);
        Assert.True(zombie.triggerZombie.current);
        Assert.False(zombie.comeFromGround.current);
        Run(15);
        Assert.True(zombie.comeFromGround.current, "rises after its delay");
        Assert.True(zombie.playAnimation.animationPlay.current);
        // Once it has risen, the rat is expected to get its AI, collider and physics back. The
        // mask check uses Unity's == on a destroyed object, which compares equal to null.
        Run(40);
        Assert.False(zombie.comeFromGround.current);
        Assert.True(zombie.ratEnemyAI.enabled);
        Assert.False(rb.isKinematic);
        Assert.True(rat.GetComponent<Collider>().enabled);
        Assert.True(mask == null, "the ground mask went after its delay");
        Run(60);
        // With the AI re-enabled, the rat goes on to attack the player.
        Assert.Equal(RatAIStages.AttackingPlayer, zombie.ratEnemyAI.currentStage);
        Clean();
    }

    [Fact]
    public void RatInTheTombJumpsOutOnceTheCoverIsPushedAside()
    {
        GameObject rat = null; JumpOutTomb tomb = null; GameObject cover = null;
        Level(new Vector3(-4f, 0f, 0f), () =>
        {
            // The rat sits at z 0.8, deeper than the player's plane. The z check at the end of the
            // test measures against that value.
            rat = RatWithout(new Vector3(2f, 0f, 0.8f));
            rat.AddComponent<Caged>();
            var rb = rat.GetComponent<Rigidbody>();
            rat.GetComponentInChildren<MovementAI>().disable = true; // lies still in its tomb
            Part(rat, "Side Movement Animation", typeof(SideMovementAnimation)).GetComponent<SideMovementAnimation>().enabled = false;
            Part(rat, "Jump Swim Animation", typeof(JumpSwimAnimation)).GetComponent<JumpSwimAnimation>().enabled = false;
            Part(rat, "Spine Balance", typeof(SpineBalance)).GetComponent<SpineBalance>().enabled = false;
            // Lock2D is given the rat's own Rigidbody to hold.
            Part(rat, "Lock 2D", typeof(Lock2D)).GetComponent<Lock2D>().rb = rb;
            tomb = Part(rat, "Tomb", typeof(JumpOutTomb)).GetComponent<JumpOutTomb>();
            tomb.tombCoverOpenX = 1.5f;
            // The cover starts right above the rat, at the same x and z, and is kinematic so it
            // stays where it was put.
            cover = new GameObject("Tomb Cover", typeof(Rigidbody), typeof(BoxCollider));
            cover.transform.position = new Vector3(2f, 1f, 0.8f);
            cover.GetComponent<Rigidbody>().isKinematic = true;
        });
        Run(90);
        // tombCover is never assigned in the build, so the tomb is expected to find the cover on
        // its own.
        Assert.Equal(cover.transform, tomb.tombCover);
        Assert.True(rat.GetComponent<Caged>().isCaged);
        Assert.False(tomb.open.current);
        // The cover moves 2 along x, away from its place above the rat. After that the tomb is
        // expected to read as open.
        cover.transform.position = new Vector3(4f, 1f, 0.8f); // pushed aside
        Run(10);
        Assert.True(tomb.open.current);
        float top = 0f;
        // The peak y is tracked over the leap the same way as in the shield-rat test.
        for (int i = 0; i < 60; i++) { Run(1); top = Mathf.Max(top, rat.transform.position.y); }
        Assert.True(top > 0.3f, "the rat leapt out: " + top);
        Assert.True(tomb.end);
        Assert.False(rat.GetComponent<Caged>().isCaged);
        // When the tomb ends, the rat is expected to be uncaged and its MovementAI switched back
        // on.
        Assert.False(tomb.movementAI.disable);
        Assert.True(rat.transform.position.z < 0.8f, "came forward out of the tomb: " + rat.transform.position.z);
        Clean();
    }
}

public class EnemyMoreCreatureTests : EnemyMoreWorld
{
    /// <summary>
    /// Both keys hold the same value, so the curve gives v everywhere from 0 to 100.
    /// </summary>
    static AnimationCurve Flat(float v) { return new AnimationCurve(new Keyframe(0f, v), new Keyframe(100f, v)); }

    /// <summary>
    /// A bee: a hovering body (Rigidbody, no gravity) whose WingedFlight flaps as its
    /// WingedFlightAI steers it to a target, and a sting (MeleeAttackSimple on tag "Player") that
    /// BeeAI fires at a target in reach.
    /// </summary>
    static GameObject Bee(Vector3 at)
    {
        var root = new GameObject("Bee");
        root.tag = "Bee";
        root.transform.position = at;
        var rb = root.AddComponent<Rigidbody>();
        // With no gravity and a drag of 2, the bee hangs in place until its flight forces move it.
        rb.useGravity = false; rb.drag = 2f;
        // Freezing z and rotation keeps the bee in the play plane and stops it from tumbling.
        rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        root.AddComponent<SphereCollider>().radius = 0.2f;
        var anim = root.AddComponent<Animation>();
        var body = Part(root, "Body").transform;
        var flight = Part(root, "Flight").AddComponent<WingedFlight>();
        flight.rootRotation = body;
        flight.leftWingBone = Part(body.gameObject, "Left Wing").transform;
        flight.rightWingBone = Part(body.gameObject, "Right Wing").transform;
        flight.leftWingAnimation = Clip(anim, "left wing", 0.2f);
        flight.rightWingAnimation = Clip(anim, "right wing", 0.2f);
        flight.wingForce = 20f; flight.horizontalForce = 2f;
        var health = Part(root, "Health", typeof(Health), typeof(Hurt)).GetComponent<Health>();
        health.health = 10f; health.destroyOnDeath = true;
        Part(root, "Ground Sensor", typeof(p));
        var side = Part(root, "Side Detection", typeof(SideDetection)).GetComponent<SideDetection>();
        side.IgnoreOwn();
        // The bee is driven by AI, not by keyboard input.
        Part(root, "Controller Input", typeof(ControllerInput)).GetComponent<ControllerInput>().controllerType = ControllerType.Ai;
        var fly = Part(root, "Flight AI", typeof(WingedFlightAI)).GetComponent<WingedFlightAI>();
        // The first flight target is the bee's own spawn point, so it hovers there until the AI
        // picks a target.
        fly.targetPosition = at;
        fly.constantForceHelp = 12f; fly.forceHelp_DistanceCurve = Flat(1f);
        fly.faceTarget = true; fly.targetRange = 0.5f;
        var sting = Part(root, "Sting", typeof(MeleeAttackSimple), typeof(PlayStillAnimation));
        var attack = sting.GetComponent<MeleeAttackSimple>();
        // The sting looks for objects tagged "Player" within 2 units and deals 10 per hit.
        attack.enemyTag = "Player"; attack.attackRange = 2f; attack.attackPower = 10f;
        attack.smokePrefab = Blank("Sting Smoke").transform; attack.punchHitEffectPrefab = Blank("Sting Hit").transform;
        sting.GetComponent<PlayStillAnimation>().stillAnimation = Clip(anim, "sting", 0.3f);
        var ai = Part(root, "Bee AI", typeof(BeeAI)).GetComponent<BeeAI>();
        // BeeAI is given the same wing clips that the flight plays.
        ai.leftWingAnim = flight.leftWingAnimation; ai.rightWingAnim = flight.rightWingAnimation;
        ai.attackTimer.every = 0.5f;
        return root;
    }

    // The nest: hung (kinematic) above the ground, its Health and ground sensor inside, spitting
    // bees from below.
    static BeeNest Nest(Vector3 at, GameObject beePrefab)
    {
        // The ConfigurableJoint holds the nest up. The hurt-nest test reads its drive to see
        // whether it has let go.
        var go = new GameObject("Bee Nest", typeof(Rigidbody), typeof(CapsuleCollider), typeof(ConfigurableJoint));
        go.tag = "Bee Nest";
        go.transform.position = at;
        go.GetComponent<Rigidbody>().isKinematic = true;
        go.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        go.GetComponent<CapsuleCollider>().radius = 0.5f;
        var joint = go.GetComponent<ConfigurableJoint>();
        // JointDrive is a struct, so the drive is copied, changed and written back. Changing the
        // copy alone would leave the joint untouched.
        var drive = joint.yDrive; drive.positionSpring = 100f; drive.positionDamper = 5f; joint.yDrive = drive;
        var anim = go.AddComponent<Animation>();
        var health = Part(go, "Health", typeof(Health)).GetComponent<Health>();
        health.health = 2000f;
        Part(go, "Ground Sensor", typeof(p)).transform.localPosition = new Vector3(0f, -0.95f, 0f); // at its bottom
        var nest = go.AddComponent<BeeNest>();
        nest.idleAnim = Clip(anim, "idle"); nest.breakAnimationClip = Clip(anim, "break"); nest.spitBeeAnimationClip = Clip(anim, "spit");
        nest.beePrefab = beePrefab;
        nest.honeySplashPrefab = Blank("Honey Splash", typeof(ParticleSpeed));
        nest.impactPrefab = Blank("Nest Impact");
        nest.spitBeeSound = new[] { Sound(go) };
        // Bees are spat from 1.6 below the nest's centre.
        nest.spitLocalPosition = new Vector3(0f, -1.6f, 0f);
        nest.spitBeeTimer.every = 0.3f;
        // Two break splashes. This is where the 2 in the honey-splash count of the hurt-nest test
        // comes from.
        nest.breakHoneySplashes = new[] { new BeeNestBreakHoneySplash(), new BeeNestBreakHoneySplash() };
        return nest;
    }

    [Fact]
    public void NestSpitsBeesUpToItsCountWhichFlyToThePlayerAndStingAndReplacesADeadOne()
    {
        BeeNest nest = null;
        // The bee prefab is itself built through Engine.Asset. The nest's spawned copies are
        // therefore named "Bee(Clone)", which is what Count checks.
        GameObject player = Level(Vector3.zero, () => nest = Nest(new Vector3(3f, 4f, 0f), Engine.Asset(() => Bee(Vector3.zero))));
        Run(120);
        // After 120 steps the nest has spat three bees, and its bee list holds exactly those
        // three.
        Assert.Equal(3, Count("Bee(Clone)"));
        Assert.Equal(3, nest.beeArray.length);
        var bee = GameObject.Find("Bee(Clone)");
        Assert.True(bee.GetComponentInChildren<BeeAI>().closestTargetInRange == player.transform);
        Run(240);
        Assert.True(HealthOf(player).health < 100f, "the bees stung the player");
        // Destroying one bee is expected to bring a new one within 60 steps, so the count is back
        // at three.
        Object.Destroy(bee);
        Run(60);
        Assert.Equal(3, Count("Bee(Clone)"));
        Clean();
    }

    [Fact]
    public void HurtNestLetsGoAndBreaksOnTheGroundAndSpitsNoMore()
    {
        BeeNest nest = null;
        // The player is 13 units away along x, out of the way. The bee prefab here is a blank with
        // just a Rigidbody.
        Level(new Vector3(-10f, 0f, 0f), () => nest = Nest(new Vector3(3f, 3f, 0f), Blank("Bee", typeof(Rigidbody))));
        Run(60);
        Assert.Equal(100f, nest.configurableJoint.yDrive.positionSpring);
        nest.health.health = 1500f; // below the drop point
        Run(2);
        Assert.Equal(0f, nest.configurableJoint.yDrive.positionSpring);
        Assert.Equal(0f, nest.configurableJoint.yDrive.positionDamper);
        Assert.False(nest.breakNest);
        nest.GetComponent<Rigidbody>().isKinematic = false; // the stand-in solves no joint: the drive let go, it falls
        Run(90);
        Assert.True(nest.breakNest);
        Assert.Equal(1, Count("Nest Impact(Clone)"));
        // Worked through: with 3 bees in the list, 2 break splashes plus one per bee gives 5
        // "Honey Splash(Clone)" objects.
        Assert.Equal(2 + nest.beeArray.length, Count("Honey Splash(Clone)"));
        // Once the nest is broken, losing a bee should leave one fewer, because nothing replaces
        // it any more.
        int bees = Count("Bee(Clone)");
        Object.Destroy(GameObject.Find("Bee(Clone)"));
        Run(60);
        Assert.Equal(bees - 1, Count("Bee(Clone)"));
        Clean();
    }
    [Fact]
    public void FlyerFleesToTheGroundAheadAwayFromThePlayer()
    {
        GameObject bee = null;
        Level(Vector3.zero, () =>
        {
            bee = Bee(new Vector3(2f, 2f, 0f));
            // BeeAI is switched off so the FlyAwayAI added next is the only thing steering the
            // bee.
            bee.GetComponentInChildren<BeeAI>().enabled = false;
            var away = Part(bee, "Fly Away", typeof(FlyAwayAI)).GetComponent<FlyAwayAI>();
            away.enableFlyAway = true;
            away.flyAwayFromTransform = GameObject.FindWithTag("Player").transform;
            away.rayCastDistance = 4f; away.rayCastHeight = 3f; away.flyHeight = 2f;
        });
        var flee = bee.GetComponentInChildren<FlyAwayAI>();
        Run(2);
        // The bee is at x 2 and the player at x 0, so fleeing means going toward +x, a
        // flyDirection of 1.
        Assert.Equal(1, flee.flyDirection);
        Assert.True(flee.foundGround);
        Assert.Equal(2f, flee.targetPosition.y, 1); // 2 above the ground's top
        Assert.True(flee.wingedFlightAI.useExtraHeight);
        Run(180);
        // x above 5 means the bee has moved at least 3 units further from the player.
        Assert.True(bee.transform.position.x > 5f, "flew away from the player: " + bee.transform.position);
        Clean();
    }

    [Fact]
    public void TentacleTurnsItsRootAndBendsItsJointsTowardThePlayerOnEitherSide()
    {
        Tentacle tentacle = null;
        GameObject player = Level(new Vector3(0f, 0f, 0f), () =>
        {
            var root = new GameObject("Tentacle");
            // Each bone sits 1 above its parent, so the tentacle stands upright from y -1.
            root.transform.position = new Vector3(2f, -1f, 0f);
            tentacle = root.AddComponent<Tentacle>();
            var bone = Part(root, "Bone 1", typeof(Rigidbody), typeof(HingeJoint));
            bone.transform.localPosition = new Vector3(0f, 1f, 0f);
            Part(bone, "Bone 2", typeof(Rigidbody), typeof(HingeJoint)).transform.localPosition = new Vector3(0f, 1f, 0f);
            tentacle.targetSpinRadius = 0f; // straight at the player
            // Bounds 20 wide around the origin hold both player positions used here, so the target
            // is never clamped.
            tentacle.limitTargetBounds = new Bounds(Vector3.zero, Vector3.one * 20f);
            // The curve rises linearly from 0 at 0 to 5 at 10.
            tentacle.bendCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(10f, 5f));
        });
        Run(120);
        Assert.Equal(player.transform, tentacle.target);
        Assert.InRange(tentacle.rootAngle.current, 40f, 90f); // leans toward -x, where the player is
        // DeltaAngle maps the transform's 0–360 z angle into -180–180. For example, 300 reads as
        // -60, so it can be compared with rootAngle directly.
        Assert.Equal(tentacle.rootAngle.current, Mathf.DeltaAngle(0f, tentacle.transform.eulerAngles.z), 1);
        Assert.True(tentacle.bend.current > 0f);
        // Every bone's hinge spring target should equal the current bend, checked to three decimal
        // places.
        Assert.All(tentacle.bones, b => Assert.Equal(tentacle.bend.current, b.spring.targetPosition, 3));
        // The player moves to x 4, right of the root at x 2, so the lean is expected to flip to
        // the negative range.
        player.transform.position = new Vector3(4f, 0f, 0f);
        Run(120);
        Assert.InRange(tentacle.rootAngle.current, -90f, -40f);
        Clean();
    }

    [Fact]
    public void HoleReachesItsArmsForThePlayerFlipsFramesWithItsIdleAndRecordsThePlayerOnceAsItComesIn()
    {
        HoleWHands hole = null; Transform arm = null; Animation anim = null;
        GameObject player = Level(new Vector3(-3f, 0f, 0f), () =>
        {
            var go = new GameObject("Hole With Hands");
            go.transform.position = new Vector3(2f, 0f, 0f);
            anim = go.AddComponent<Animation>();
            var groups = Part(go, "Arms Art", typeof(AlphaColorGroups)).GetComponent<AlphaColorGroups>();
            groups.alphaFrameGroups = new[] { new AlphaFrameGroup(), new AlphaFrameGroup() };
            groups.enabled = false; // no mesh art
            hole = go.AddComponent<HoleWHands>();
            arm = Part(go, "Arm L").transform;
            // The arm starts left of and above the hole. Its z angle is checked against the
            // player's side.
            arm.localPosition = new Vector3(-0.5f, 0.5f, 0f);
            hole.arms = new[] { arm, Part(go, "Arm R").transform };
            hole.targetTags = new[] { "Player" };
            // The rotation curve runs from -1 to 1 across -10 to 10. The flat height curve keeps
            // the arms from moving up or down.
            hole.rotationCurve = new AnimationCurve(new Keyframe(-10f, -1f), new Keyframe(10f, 1f));
            hole.heightCurve = new AnimationCurve(new Keyframe(-10f, 0f), new Keyframe(10f, 0f));
            hole.idleAnimation = Clip(anim, "hands idle", 1f);
            // A single frame rule: while the idle clip's normalized time is between 0.2 and 0.4,
            // arm group 0 shows frame 2 and a whoosh plays.
            hole.frames = new[] { new HoleWHandsFrame { arm = 0, normalizedTime = new Vector2(0.2f, 0.4f), frame = 2, playSound = true } };
            hole.audioWhoosh = new[] { Sound(go) };
            hole.killAudio = Sound(Part(go, "Kill"));
            hole.killDistance = 1f;
        });
        Run(5);
        Assert.Equal(player.transform, hole.closestTarget);
        Assert.True(Mathf.DeltaAngle(0f, arm.eulerAngles.z) < 0f, "the arm leans toward the player at lower x");
        Assert.Equal(0, hole.alphaColorGroups.alphaFrameGroups[0].currentFrame);
        // 0.3 falls inside that 0.2–0.4 window, so one step later frame 2 and the whoosh are
        // expected.
        anim["hands idle"].normalizedTime = 0.3f;
        Run(1);
        Assert.Equal(2, hole.alphaColorGroups.alphaFrameGroups[0].currentFrame);
        Assert.True(hole.audioWhoosh[0].isPlaying);
        Assert.Equal(0, hole.killList.length);
        // The player is put right on the hole at x 2. A distance of 0 is within killDistance 1, so
        // it is recorded once in killList.
        player.transform.position = new Vector3(2f, 0f, 0f);
        Run(10);
        Assert.Equal(1, hole.killList.length);
        Assert.True(hole.killAudio.isPlaying);
        Clean();
    }

    [Fact]
    public void EaterScreamsAtThePlayerNearbyAndEatsWhatItsKillZoneKills()
    {
        ai eater = null; SinWaveRotation mouth = null; GameObject bubbles = null;
        GameObject player = Level(new Vector3(-6f, 0f, 0f), () =>
        {
            var go = new GameObject("Eater", typeof(KillZone));
            go.transform.position = new Vector3(3f, 0f, 0f);
            // The kill zone spans x 2.25 to 3.75 and y -0.5 to 1.5. A player at x 0 is outside it,
            // and one at x 3 is inside.
            go.GetComponent<KillZone>().bounds = new Bounds(new Vector3(3f, 0.5f, 0f), new Vector3(1.5f, 2f, 2f));
            Part(go, "Head", typeof(Squash)).GetComponent<Squash>().characterIsParent = false;
            mouth = Part(go, "Mouth", typeof(SinWaveRotation)).GetComponent<SinWaveRotation>();
            eater = go.AddComponent<ai>();
            // The scream curve falls from 1 to 0 over 0.3, and the eat curve from 1 to 0 over 1.
            eater.screamCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.3f, 0f));
            eater.eatCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
            bubbles = Blank("Bubbles Current");
            eater.bubblesCurrent = bubbles;
            eater.screamSounds = Sound(go);
            eater.eatSound = Sound(Part(go, "Eat Sound"));
            // Checked against screamDist 4: the player at -6 is 9 from x 3 and out of range, and
            // at x 0 is 3 away and in range.
            eater.screamDist = 4f;
        });
        Run(30);
        Assert.False(eater.scream.current);
        // At rest the mouth's wave speed is 1.
        Assert.Equal(1f, mouth.speed);
        player.transform.position = new Vector3(0f, 0f, 0f);
        Run(3);
        Assert.True(eater.scream.current);
        Assert.Equal(1, Count("Bubbles Current(Clone)"));
        Assert.True(eater.screamSounds.isPlaying);
        // By the formula in the comment, a speed between 3 and 6 means the scream curve reads
        // between 0.4 and 1.
        Assert.InRange(mouth.speed, 3f, 6f); // 1 + the scream curve × 5
        Assert.False(eater.eatSound.isPlaying);
        player.transform.position = new Vector3(3f, 0f, 0f); // into its mouth
        Run(3);
        // Inside the kill zone the player's health goes all the way to 0, and the eat sound is
        // expected to start.
        Assert.Equal(0f, HealthOf(player).health);
        Assert.True(eater.eatSound.isPlaying);
        Assert.True(Mathf.Abs(eater.squashHead.squashAmount) <= 0.015f + 1e-4f);
        Clean();
    }

    /// <summary>
    /// Matching by prefix also counts copies whose names carry more text after "Flame(Clone)".
    /// </summary>
    static int Flames() { return Object.FindObjectsOfType<Transform>().Count(t => t.name.StartsWith("Flame(Clone)")); }

    [Fact]
    public void HeadThrowsFlamesAfterItsDelayThatChainBurnThePlayerAndPushTheHeadBack()
    {
        ThrowFlame thrower = null; Rigidbody head = null;
        GameObject player = Level(new Vector3(0f, 0f, 0f), () =>
        {
            var go = new GameObject("Dragon Head", typeof(Rigidbody));
            go.transform.position = new Vector3(2.5f, 0.8f, 0f);
            head = go.GetComponent<Rigidbody>();
            head.useGravity = false; head.drag = 1f;
            var anim = go.AddComponent<Animation>();
            thrower = go.AddComponent<ThrowFlame>();
            thrower.headRB = head;
            thrower.flameOrigin = Part(go, "Mouth").transform;
            // The mouth sits 0.5 toward -x, the player's side, so flames leave toward the player.
            thrower.flameOrigin.localPosition = new Vector3(-0.5f, 0f, 0f);
            thrower.anim = Part(go, "Scream", typeof(PlayStillAnimation)).GetComponent<PlayStillAnimation>();
            thrower.anim.stillAnimation = Clip(anim, "scream");
            var soundGo = Part(go, "Roar", typeof(PlayRandomSound));
            thrower.sound = soundGo.GetComponent<PlayRandomSound>();
            // playOnStart is off, so the roar can only be playing because a flame was thrown.
            thrower.sound.playOnStart = false;
            thrower.sound.soundList = new[] { Sound(soundGo) };
            // A scream chance of 0 keeps the run free of random screams.
            thrower.screamChance = 0f;
            thrower.flameTimer.every = 0.1f;
            thrower.flamePrefab = Engine.Asset(() =>
            {
                var f = new GameObject("Flame", typeof(MeshFilter), typeof(MeshRenderer), typeof(ColorAnimation), typeof(ScrollMaterial), typeof(ScaleOverTime), typeof(ParticleSpeed), typeof(TimedDestroy));
                var flame = f.AddComponent<Flame>();
                flame.colAnim = f.GetComponent<ColorAnimation>(); flame.scroll = f.GetComponent<ScrollMaterial>();
                flame.scale = f.GetComponent<ScaleOverTime>(); flame.pSpeed = f.GetComponent<ParticleSpeed>();
                flame.td = f.GetComponent<TimedDestroy>();
                // Each flame destroys itself after a trigger time of 1, which lets the last check
                // find no flames left.
                flame.td.destroyTriggerTime = 1f;
                flame.pSpeed.friction = 0f;
                var hurt = Part(f, "Burn", typeof(SpikesDamage)).GetComponent<SpikesDamage>();
                // Each flame burns within radius 1 of its centre, for 10 damage, with a 2 disable
                // duration.
                hurt.centerIsPos = true; hurt.radius = 1f; hurt.damage = 10f; hurt.disableDuration = 2f;
                flame.glowT = Part(f, "Glow", typeof(GlowItem)).transform;
                flame.glowT.GetComponent<GlowItem>().enabled = false;
                flame.rep_ScaleCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
                // With replicate 3 a flame is expected to make more copies, which is why more than
                // one flame is counted.
                flame.replicate = 3; flame.rep_Extend = 0.05f;
                return f;
            });
        });
        Run(10);
        // Setting the flag starts the throw. The first 20 steps fall inside the thrower's delay.
        thrower.throwFlame.current = true;
        Run(20); // within the delay
        Assert.Equal(0, Flames());
        Assert.True(thrower.anim.animationPlay.current);
        Run(25);
        Assert.True(Flames() > 1, "flames and their copies: " + Flames());
        Assert.True(thrower.sound.soundList[0].isPlaying);
        Assert.True(head.velocity.x > 0f, "the head recoils away from its flame");
        Run(30);
        // The flag clears by itself once the throw is done.
        Assert.False(thrower.throwFlame.current);
        Assert.True(HealthOf(player).health < 100f, "the flame burnt the player");
        Run(120);
        // After 120 more steps every flame has reached its destroy time.
        Assert.Equal(0, Flames());
        Clean();
    }
}

public class EnemyMoreTrapTests : EnemyMoreWorld
{
    [Fact]
    public void MineTouchedByThePlayerExplodesOnceHurtingByDistanceAndLettingItsChainGo()
    {
        UnderwaterBomb mine = null; SpringJoint link = null; Collider hull = null;
        GameObject player = Level(Vector3.zero, () =>
        {
            // The chain's alpha group starts at 1. The mine is expected to set it to 0 when it
            // blows.
            var chain = new GameObject("Mine Chain", typeof(VColorGroupAlpha));
            var alpha = chain.GetComponent<VColorGroupAlpha>();
            alpha.setAlphaGroups = new[] { new ControlCGroupAlpha { color = Color.red, alpha = 1f } };
            alpha.enabled = false; // no mesh art
            var anchor = Part(chain, "Anchor", typeof(Rigidbody));
            anchor.GetComponent<Rigidbody>().isKinematic = true;
            // The link hangs from the anchor on a spring joint, well below the mine. Its connected
            // anchor is recorded before the run to show it changes.
            link = Part(chain, "Link", typeof(Rigidbody), typeof(SpringJoint)).GetComponent<SpringJoint>();
            link.connectedBody = anchor.GetComponent<Rigidbody>();
            link.transform.position = new Vector3(1.2f, -3f, 0f);
            link.GetComponent<Rigidbody>().isKinematic = true;
            var bomb = Part(chain, "Mine", typeof(Rigidbody), typeof(SphereCollider), typeof(ConstantForce));
            bomb.transform.position = new Vector3(1.2f, 0.5f, 0f);
            // No gravity and a drag of 5 keep the mine floating in place until it is touched.
            bomb.GetComponent<Rigidbody>().useGravity = false;
            bomb.GetComponent<Rigidbody>().drag = 5f;
            bomb.GetComponent<SphereCollider>().radius = 0.4f;
            hull = bomb.GetComponent<SphereCollider>();
            mine = bomb.AddComponent<UnderwaterBomb>();
            // Sensitivity 0.1 makes a walking touch enough to set the mine off.
            mine.sensitivity = 0.1f;
            mine.explodePrefabs = new[] { Blank("Mine Blast") };
            mine.explodeSound = Sound(bomb);
            mine.disableCols = new Collider[] { hull };
            // A downward force of 5 is expected to be put on the mine's ConstantForce once it
            // explodes.
            mine.setConstantForce = new Vector3(0f, -5f, 0f);
        });
        // Read before any step runs, so the NotEqual check further down proves that the explosion
        // moved it.
        Vector3 anchorBefore = link.connectedAnchor;
        Run(30);
        Assert.False(mine.explode);
        Assert.Equal(100f, HealthOf(player).health);
        Hold(30, "left"); // walks into the mine (+x)
        Assert.True(mine.explode, "the touch set it off");
        Assert.Equal(1, Count("Mine Blast(Clone)"));
        float hurt = 100f - HealthOf(player).health;
        // The damage depends on distance, so only a broad range from 30 to 150 is checked.
        Assert.InRange(hurt, 30f, 150f);
        Assert.True(mine.explodeSound.isPlaying);
        Assert.False(hull.enabled);
        Assert.Equal(new Vector3(0f, -5f, 0f), mine.cForce.force);
        Assert.Equal(0f, mine.alpha.setAlphaGroups[0].alpha);
        Assert.False(link.autoConfigureConnectedAnchor);
        Assert.NotEqual(anchorBefore, link.connectedAnchor);
        // Sixty more steps bring neither a second blast nor any more damage: the mine goes off
        // only once.
        Run(60);
        Assert.Equal(1, Count("Mine Blast(Clone)"));
        Assert.Equal(hurt, 100f - HealthOf(player).health, 1);
        Clean();
    }

    // A bomb: its body and the lit Fuse child (a renderer for the burning frames, the hiss).
    static Fuse Bomb(Vector3 at, bool destroy)
    {
        // The bomb body is kinematic so it stays where placed while its fuse burns.
        var bomb = new GameObject("Bomb", typeof(Rigidbody), typeof(BoxCollider));
        bomb.transform.position = at;
        bomb.GetComponent<Rigidbody>().isKinematic = true;
        var fuseGo = Part(bomb, "Fuse", typeof(MeshFilter), typeof(MeshRenderer));
        var fuse = fuseGo.AddComponent<Fuse>();
        fuse.fuseSound = Sound(fuseGo);
        // burnRate 1 sets how fast currentFuse moves. The fuse test expects it between 0.3 and 0.7
        // after 30 steps.
        fuse.burnRate = 1f;
        // When destroy is off, the fuse burns out without blowing up the bomb, as the cannon
        // needs.
        fuse.enableDestroy = destroy;
        fuse.destroyPrefabs = new[] { Blank("Bomb Blast") };
        return fuse;
    }

    [Fact]
    public void LitFuseBurnsDownThenTheBombBlowsUpHurtingThePlayerAndShakingTheCamera()
    {
        Fuse fuse = null;
        GameObject player = Level(Vector3.zero, () => fuse = Bomb(new Vector3(2f, 0.5f, 0f), true));
        // The camera's Shakiness sits on the camera's parent.
        var shake = Camera.main.transform.parent.GetComponent<Shakiness>();
        Run(10);
        // Set to 0 so any positive value later can only come from the blast.
        shake.multiplier = 0f;
        fuse.fuseOn.current = true; // lit
        Run(30);
        Assert.True(fuse.fuseSound.isPlaying);
        Assert.InRange(fuse.currentFuse, 0.3f, 0.7f);
        Assert.NotNull(fuse.bombObj);
        Run(40);
        // Unity's == reports the destroyed fuse as null once its bomb is gone.
        Assert.True(fuse == null, "the bomb went");
        Assert.Equal(1, Count("Bomb Blast(Clone)"));
        Assert.True(HealthOf(player).health < 100f, "the blast hurt the player");
        Assert.True(shake.multiplier > 0f, "the blast shook the camera");
        Clean();
    }

    [Fact]
    public void CannonFiresWhenItsFuseBurnsOutOnlyIfABallWasFedIn()
    {
        Fuse fuse = null; ShootFireball cannon = null; FeedCannonBall feed = null;
        Level(new Vector3(-10f, 0f, 0f), () =>
        {
            var go = new GameObject("Cannon");
            go.transform.position = new Vector3(3f, 1f, 0f);
            cannon = go.AddComponent<ShootFireball>();
            // This fuse has destroy off, so burning out only tells the cannon to fire.
            fuse = Bomb(new Vector3(3f, 1.5f, 0f), false);
            cannon.fuse = fuse;
            cannon.shootBone = Part(go, "Mouth").transform;
            cannon.ammoPrefab = Blank("Cannon Shot", typeof(Rigidbody));
            cannon.fireBurstPrefab = Blank("Fire Burst");
            feed = Part(go, "Feed", typeof(FeedCannonBall)).GetComponent<FeedCannonBall>();
            cannon.feed = feed;
        });
        Run(5);
        fuse.fuseOn.current = true;
        Run(90);
        Assert.False(fuse.fuseOn.current);
        // With no ball fed in, the burned-out fuse fires nothing.
        Assert.Equal(0, Count("Cannon Shot(Clone)")); // nothing fed
        var ball = new GameObject("Ball", typeof(Rigidbody));
        ball.tag = "Cannon Ball";
        ball.GetComponent<Rigidbody>().isKinematic = true;
        // The ball is tagged "Cannon Ball" and placed 0.2 from the cannon, so the feed can find
        // it.
        ball.transform.position = new Vector3(3.2f, 1f, 0f);
        Run(200); // the next rescan finds it; it is eaten after its delay
        Assert.True(ball == null, "the cannon took the ball");
        Assert.True(feed.cannonBallFed.current);
        // The fuse is reset to 0 and lit again, so it burns out a second time, now with a ball
        // loaded.
        fuse.currentFuse = 0f; fuse.fuseOn.current = true;
        Run(90);
        Assert.Equal(1, Count("Cannon Shot(Clone)"));
        Assert.False(feed.cannonBallFed.current);
        // The fire burst is parented to the shoot bone.
        Assert.Equal(cannon.shootBone, GameObject.Find("Fire Burst(Clone)").transform.parent);
        Clean();
    }

    [Fact]
    public void BlastSetsOffTheBarrelsNearItInAChainButNotAFarOne()
    {
        Level(new Vector3(-15f, 0f, 0f), () =>
        {
            var blast = Engine.Asset(() => new GameObject("Barrel Blast", typeof(ExplodeObject)));
            // Barrels at 0, 1.5 and 3 are 1.5 apart. The one at 8 is 5 away from its nearest
            // neighbour and out of the chain.
            foreach (float x in new[] { 0f, 1.5f, 3f, 8f })
            {
                var barrel = new GameObject("Barrel", typeof(ExplodeObjectTarget));
                barrel.transform.position = new Vector3(x, 0.5f, 0f);
                var t = barrel.GetComponent<ExplodeObjectTarget>();
                t.explodeDelay = 0.2f; t.explodePrefab = blast;
            }
        });
        Run(10);
        Assert.Equal(4, Count("Barrel"));
        // A copy of the shared blast prefab goes off at x -1, 1 unit from the first barrel. This
        // starts the chain.
        Object.Instantiate(Object.FindObjectsOfType<ExplodeObjectTarget>()[0].explodePrefab).transform.position = new Vector3(-1f, 0.5f, 0f);
        Run(60);
        Assert.Equal(1, Count("Barrel"));
        // Only the far barrel at x 8 is left.
        Assert.Equal(8f, GameObject.Find("Barrel").transform.position.x);
        Assert.Empty(Object.FindObjectsOfType<ExplodeObject>()); // each blast flags once and goes
        Clean();
    }

    [Fact]
    public void PiecesStayHiddenUntilTheExplosionThenFlyOutFromTheCentreAndGo()
    {
        PiecesExplosion boom = null; Transform left = null, right = null;
        Level(new Vector3(-15f, 0f, 0f), () =>
        {
            var go = new GameObject("Crate Pieces");
            go.transform.position = new Vector3(3f, 1f, 0f);
            left = Part(go, "Left", typeof(MeshFilter), typeof(MeshRenderer)).transform;
            // The pieces start 0.5 either side of the centre. After the explosion they are
            // expected beyond 1.
            left.localPosition = new Vector3(-0.5f, 0f, 0f);
            right = Part(go, "Right", typeof(MeshFilter), typeof(MeshRenderer)).transform;
            right.localPosition = new Vector3(0.5f, 0f, 0f);
            boom = go.AddComponent<PiecesExplosion>();
            boom.useAllChildren = true;
            // The explosion force is 4 on each axis. The scale curve shrinks pieces from 1 to 0
            // over 1.
            boom.explosionForce = new Vector2(4f, 4f);
            boom.scaleOverTime = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
            boom.destroyAfterUse = true; boom.destroyTimeTrigger = 1f;
        });
        Run(5);
        // Before the explosion the pieces' renderers are off.
        Assert.False(left.GetComponent<MeshRenderer>().enabled);
        boom.explode = true;
        Run(30);
        Assert.True(left.GetComponent<MeshRenderer>().enabled && right.GetComponent<MeshRenderer>().enabled);
        Assert.True(left.localPosition.x < -1f && right.localPosition.x > 1f, left.localPosition + " " + right.localPosition);
        Assert.True(right.localScale.x < 1f, "shrinks over time");
        Run(40);
        // Unity's == reports the destroyed component as null once destroyTimeTrigger has passed.
        Assert.True(boom == null, "gone after its time");
        Clean();
    }
}

public class EnemyMoreDragonTests : EnemyMoreWorld
{
    [Fact]
    public void SleepingDragonWakesWhenBumpedThenFollowsThePlayerAtItsFlyHeightAndBreathesFire()
    {
        LVL13_DragonControl_Cave2 cave = null; GameObject dragon = null; ParticleSystem zs = null;
        TriggerAnimation pose = null; AnimationClip sleep = null, idle = null;
        GameObject player = Level(new Vector3(-6f, 0f, 0f), () =>
        {
            dragon = new GameObject("Dragon", typeof(Animation));
            var body = Part(dragon, "Body");
            var neck = Part(body, "Neck");
            var head = Part(neck, "Head", typeof(BoxCollider), typeof(CollisionControl), typeof(MeshFilter), typeof(MeshRenderer));
            // The head is the dragon's only collider. It sits between the player at -6 and the
            // control object, where the player runs into it.
            head.transform.position = new Vector3(-3f, 0.5f, 0f);
            // These parts are switched off. They only have to be present for the cave control to
            // find them.
            Part(dragon, "Scream", typeof(PlayStillAnimation)).GetComponent<PlayStillAnimation>().enabled = false;
            Part(dragon, "Pose", typeof(PoseLerp)).GetComponent<PoseLerp>().enabled = false;
            Part(dragon, "Face", typeof(FaceAnim)).GetComponent<FaceAnim>().enabled = false;
            Part(dragon, "Frames", typeof(UVFrameGroups)).GetComponent<UVFrameGroups>().enabled = false;
            Part(dragon, "Flame", typeof(ThrowFlame)).GetComponent<ThrowFlame>().enabled = false;
            pose = Triggered(Part(dragon, "Idle Pose"));
            var poseAnim = pose.GetComponent<Animation>();
            // Both clips go on the idle pose's Animation. The test reads which of them the pose
            // holds.
            sleep = Clip(poseAnim, "sleep", 1f); idle = Clip(poseAnim, "idle", 1f);

            cave = new GameObject("Dragon Control").AddComponent<LVL13_DragonControl_Cave2>();
            zs = new GameObject("Zs", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            cave.ZsParticles = zs;
            cave.dragonLookAt = new GameObject("Dragon Look At").transform;
            cave.dragonTarget = new GameObject("Dragon Target").transform;
            cave.dragonWakeUpLookPos = new GameObject("Wake Up Look").transform;
            cave.sleepClip = sleep; cave.idleClip = idle;
            cave.camFollow = new GameObject("Dragon Cam", typeof(StayInRoomArea)).GetComponent<StayInRoomArea>();
            var heights = new GameObject("Fly Heights");
            // Heights at x 10 with y 4 and at x -10 with y 2. The target's y is expected to lie
            // between 2 and 4 at the head's x.
            heights.transform.position = new Vector3(20f, 6f, 0f);
            Part(heights, "High").transform.position = new Vector3(10f, 4f, 0f);
            Part(heights, "Low").transform.position = new Vector3(-10f, 2f, 0f);
            cave.dragonFlyHeightParent = heights.transform;
            cave.followDelay = 0.5f;
            cave.fireTimer.every = 0.5f;
            // The disable bounds sit far off at x 100, where the player never goes, so the dragon
            // stays on.
            cave.dragonDisableBounds = new Bounds(new Vector3(100f, 0f, 0f), Vector3.one);
        });
        Run(2);
        // GetDragon is called by message with the dragon root, after the scene has run two steps.
        cave.SendMessage("GetDragon", dragon); // as the level's loader hands the dragon over
        Run(2);
        Assert.Equal(sleep, pose.animationClip);
        // The Zs particles are expected to be moved under the head.
        Assert.Equal("Head", zs.transform.parent.name);
        Assert.False(cave.dragonFaceAnim.autoBlink);
        Assert.Equal("Scream", cave.dragonPL.anim.name);
        // Single holds because the head's BoxCollider is the only collider in the dragon.
        Assert.Single(cave.dragonCols);
        Run(30);
        Assert.False(cave.wakeUp.current);
        Hold(40, "left"); // the player runs into its head (+x)
        Assert.True(cave.wakeUp.current, "the bump woke it");
        Assert.Equal(idle, pose.animationClip);
        Assert.True(cave.dragonFaceAnim.autoBlink);
        // The bump wakes the dragon: the pose switches to idle, the face resumes blinking and Z
        // emission is switched off.
        Assert.False(zs.emission.enabled);
        Run(40);
        Assert.True(cave.following.current);
        Assert.True(cave.camFollow.room.forceRoom);
        Assert.Equal("Body", cave.camFollow.room.useMovingTarget.name);
        // The follow target is 2 units to the player's +x.
        Assert.Equal(player.transform.position.x + 2f, cave.dragonTarget.position.x, 1);
        Assert.InRange(cave.dragonTarget.position.y, 2f, 4f); // between the two fly heights at the head's x
        Run(40);
        // With the player left of the head and near it, the dragon's ThrowFlame is expected to be
        // throwing.
        Assert.True(cave.throwFlame.throwFlame.current, "the player left of the head and near: fire");
        Clean();
    }
}
