// Rules under J22–J24: the rat's sight and bite timer, a ranged creature's shots and a patrol's
// turns, and the traps' contact, crush, arrow, blast and breaking rules, each in a scene built
// inside Engine.Build with the real player.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds a level, places the player by hand, runs it, and checks the rat's stage or the
/// player's health.
/// </summary>
public class EnemyRuleRatTests : EnemyWorld
{
    /// <summary>
    /// The rat is built at (ratX, 0, 0) with the player at the origin, so ratX is also their
    /// starting distance. ai is assigned only inside the callback, so Scene depends on Level
    /// calling it before returning; otherwise ai comes back null.
    /// </summary>
    static (GameObject player, RatEnemy ai) Scene(float ratX, float delayAttack = 0.3f)
    {
        RatEnemy ai = null;
        GameObject player = Level(Vector3.zero, () =>
        {
            ai = LevelEnemies.Rat(new Vector3(ratX, 0f, 0f)).GetComponentInChildren<RatEnemy>();
            ai.delayAttack = delayAttack;
        });
        return (player, ai);
    }

    /// <summary>
    /// Zeroing the Rigidbody velocity after the teleport keeps leftover speed from carrying the
    /// player away from the distance the test just set.
    /// </summary>
    static void Move(GameObject go, float x) { go.transform.position = new Vector3(x, 0f, 0f); go.GetComponent<Rigidbody>().velocity = Vector3.zero; }

    [Fact]
    public void RatIgnoresAPlayerBeyondItsSightAndDropsOneWhoLeavesItsRange()
    {
        // At x = 8 the rat starts 8 units away, outside its sight. The rat should stay waiting and
        // health should stay at its full 100.
        var (player, ai) = Scene(8f); // detectRange 5
        Run(120);
        Assert.Equal(RatAIStages.WaitingPlayer, ai.currentStage);
        Assert.Equal(100f, HealthOf(player).health);
        // Moving the player to x = 4 puts them 4 units from the rat's start, inside the range of
        // 5, so the rat should switch to attacking.
        Move(player, 4f);
        Run(10);
        Assert.Equal(RatAIStages.AttackingPlayer, ai.currentStage);
        // At x = -6 the player is 14 units from the rat's starting point, well past the escape
        // range. The rat should fall back to waiting.
        Move(player, -6f); // beyond playerEscapeRange 6
        Run(10);
        Assert.Equal(RatAIStages.WaitingPlayer, ai.currentStage);
        Clean();
    }

    [Fact]
    public void RatBitesOnlyAsItsTimerRunsOutAndEachBiteTakesItsPowerFromHealth()
    {
        // The rat starts 3 units away, inside its sight, and delayAttack is 1 so bites can be
        // timed against one second.
        var (player, ai) = Scene(3f, delayAttack: 1f);
        var health = HealthOf(player);
        var bites = new List<float>();
        float last = health.health;
        // Single steps make each drop in health show up on its own. last is refreshed every step,
        // so a drop is counted once and flat steps record nothing.
        for (int i = 0; i < 420; i++)
        {
            Run(1);
            // Assert.Equal with precision 2 compares after rounding to two decimals, so each bite
            // must take exactly 20, the rat's power.
            if (health.health < last) { Assert.Equal(20f, last - health.health, 2); bites.Add(Time.time); }
            last = health.health;
        }
        Assert.True(bites.Count >= 2, "the rat bit more than once: " + bites.Count);
        // Every gap between recorded bite times must be at least delayAttack's 1 second. For
        // example, bites at 1.0 and 1.6 would fail.
        for (int i = 1; i < bites.Count; i++)
            Assert.True(bites[i] - bites[i - 1] >= 1f, "a second bite came before the timer: " + (bites[i] - bites[i - 1]));
        Clean();
    }
}

/// <summary>
/// These tests cover a ranged shooter's fire and range, and a patrol's turn at each end.
/// </summary>
public class EnemyRuleCreatureTests : EnemyWorld
{
    // A hovering shooter: RangedAirAI under a root that holds its (idle) flight, patrol, effects
    // and eye glow; its ammo is a ball that hurts what it hits through CollisionDamage.
    static RangedAirAI Shooter(Vector3 at)
    {
        var root = new GameObject("Flying Eye");
        root.transform.position = at;
        // Each part is a child of root with the given component types. The returned GameObject is
        // used to fetch and set those components.
        GameObject Part(string name, params System.Type[] types) { return LevelScene.Part(root, name, types); }
        Part("Flight", typeof(WingedFlightAI)).GetComponent<WingedFlightAI>().enabled = false;
        var patrol = Part("Patrol", typeof(PatrolAI)).GetComponent<PatrolAI>();
        // A patrol with one point at the shooter's own position gives the test an enablePatrol
        // flag to watch without the shooter wandering off.
        patrol.points = new[] { at };
        patrol.enablePatrol = true;
        var alpha = Part("Alpha", typeof(AlphaColorGroups)).GetComponent<AlphaColorGroups>();
        alpha.alphaFrameGroups = new[] { new AlphaFrameGroup() };
        alpha.enabled = false;
        Part("Eye", typeof(GlowItem)).GetComponent<GlowItem>().enabled = false;
        Part("Effect A");
        new GameObject("Spark").transform.SetParent(Part("Effect B").transform, false);
        var ai = Part("Ranged AI", typeof(RangedAirAI)).GetComponent<RangedAirAI>();
        ai.tagList = new[] { "Player" };
        // The timing below depends on these values. Range 5 and a 1 second delay are what the step
        // counts in the shooter test are measured against.
        ai.detectRange = 5f; ai.shootDelay = 1f; ai.shootForceMultiplier = 100f;
        ai.effectAScaleCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
        ai.effectBRadiusCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
        // The ammo has no gravity, so a shot flies straight along the push it is given. Its
        // CollisionDamage does 5 per hit without exploding.
        ai.ammoPrefab = Engine.Asset(() =>
        {
            var ball = new GameObject("Ammo", typeof(Rigidbody), typeof(SphereCollider), typeof(CollisionDamage));
            ball.GetComponent<Rigidbody>().useGravity = false;
            ball.GetComponent<SphereCollider>().radius = 0.2f;
            var hit = ball.GetComponent<CollisionDamage>();
            hit.damagePower = 5f; hit.sType = SpeedType.This; hit.explode = false;
            return ball;
        });
        return ai;
    }

    /// <summary>
    /// Ammo is matched with StartsWith rather than equality, so spawned copies are counted even if
    /// their names carry a suffix.
    /// </summary>
    static int Shots() { return System.Array.FindAll(Object.FindObjectsOfType<CollisionDamage>(), c => c.name.StartsWith("Ammo")).Length; }

    [Fact]
    public void RangedShooterHoldsFireOutOfRangeThenShootsOncePerDelayAndItsShotHurtsThePlayer()
    {
        RangedAirAI ai = null;
        // From (-4, 0) to the shooter at (3, 1) is √(49 + 1) ≈ 7.07, outside range 5. After the
        // move to the origin it is √(9 + 1) ≈ 3.16, inside.
        GameObject player = Level(new Vector3(-4f, 0f, 0f), () => ai = Shooter(new Vector3(3f, 1f, 0f)));
        var patrol = ai.transform.parent.GetComponentInChildren<PatrolAI>();
        Run(120); // 7 units away: out of range
        Assert.Equal(0, Shots());
        Assert.True(patrol.enablePatrol);
        player.transform.position = Vector3.zero;
        Run(30); // in range, the charge is still running
        // Coming into range should turn the patrol off even before the first shot.
        Assert.False(patrol.enablePatrol);
        Assert.Equal(0, Shots());
        Run(40);
        Assert.Equal(1, Shots());
        Run(40);
        Assert.True(HealthOf(player).health < 100f, "the shot hurt the player");
        // The bound allows a second shot that may or may not have spawned in the last 40 steps,
        // but rules out a third.
        Assert.True(Shots() <= 2, "no more than one shot per delay");
        Clean();
    }

    [Fact]
    public void PatrolWalksToEachEndAndTurnsBack()
    {
        GameObject rat = null;
        // The player starts at x = -20, far from the rat, so nothing but the patrol moves it.
        Level(new Vector3(-20f, 0f, 0f), () =>
        {
            rat = LevelEnemies.Rat(new Vector3(2f, 0f, 0f));
            rat.GetComponentInChildren<RatEnemy>().enabled = false; // the patrol alone drives it
            var go = new GameObject("Patrol", typeof(PatrolAI));
            go.transform.SetParent(rat.transform, false);
            var patrol = go.GetComponent<PatrolAI>();
            patrol.points = new[] { new Vector3(6f, 0f, 0f), new Vector3(1f, 0f, 0f) };
            patrol.enablePatrol = true;
        });
        // Movement is switched on after the level is built, on the MovementAI found under the rat.
        rat.GetComponentInChildren<MovementAI>().enableMovement = true;
        float maxX = float.MinValue, minXAfter = float.MaxValue;
        for (int i = 0; i < 600; i++)
        {
            Run(1);
            float x = rat.transform.position.x;
            if (x > maxX) maxX = x;
            // minXAfter only records positions once the rat has passed x = 5. Going below 2, its
            // starting x, then shows it turned back toward the point at x = 1, not just that it
            // started there.
            if (maxX > 5f && x < minXAfter) minXAfter = x;
        }
        Assert.True(maxX > 5f, "reached the far end: " + maxX);
        Assert.True(minXAfter < 2f, "turned back to the near end: " + minXAfter);
        Clean();
    }
}

public class EnemyRuleTrapTests : EnemyWorld
{
    /// <summary>
    /// The spikes use radius 1, 25 damage per hit, and a 1 second shield after a hit. The spike
    /// test's health checks step down by 25.
    /// </summary>
    static SpikesDamage Spikes(Vector3 at, bool onlyFalling)
    {
        var s = new GameObject("Spikes").AddComponent<SpikesDamage>();
        s.center = at; s.radius = 1f; s.damage = 25f; s.disableDuration = 1f; s.onlyFallingDamage = onlyFalling;
        return s;
    }

    [Fact]
    public void SpikesHurtOnContactThenShieldTheTargetForTheirDisableTime()
    {
        // Spikes at height 0.3 lie within radius 1 of the player at the origin. Two steps are
        // enough for one hit: 100 - 25 = 75.
        GameObject player = Level(Vector3.zero, () => Spikes(new Vector3(0f, 0.3f, 0f), false));
        Run(2);
        Assert.Equal(75f, HealthOf(player).health, 1);
        // The check accepts either the hurt flag being on or a shield end time having been set.
        Assert.True(player.GetComponentInChildren<Hurt>().hurt.current || player.GetComponentInChildren<Hurt>().disableUntil > 0f);
        Run(40);
        // After 40 more steps health is still 75, because the shield is still running. After 80
        // steps a second hit takes it to 50.
        Assert.Equal(75f, HealthOf(player).health, 1);
        Run(40);
        Assert.Equal(50f, HealthOf(player).health, 1);
        Clean();
    }

    [Fact]
    public void FallingOnlySpikesSpareAStandingPlayerAndHurtAFallingOne()
    {
        GameObject player = Level(Vector3.zero, () => Spikes(new Vector3(0f, 0.3f, 0f), true));
        Run(30);
        Assert.Equal(100f, HealthOf(player).health);
        // Raising the player to y = 3 makes them fall onto the falling-only spikes, which should
        // take one hit of 25.
        player.transform.position = new Vector3(0f, 3f, 0f);
        Run(40);
        Assert.Equal(75f, HealthOf(player).health, 1);
        Clean();
    }

    /// <summary>
    /// A non-falling weight is made kinematic, so it hangs in place. Rotation is frozen so it drops
    /// straight. The damage ranges are 1 sideways and -3 vertically.
    /// </summary>
    static GameObject Weight(Vector3 at, bool falling)
    {
        var w = new GameObject("Weight", typeof(Rigidbody), typeof(BoxCollider));
        w.transform.position = at;
        w.GetComponent<Rigidbody>().isKinematic = !falling;
        w.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
        new GameObject("Ground Sensor", typeof(p)).transform.SetParent(w.transform, false);
        var f = w.AddComponent<FallingWeight>();
        f.damageHorizontalRange = 1f; f.damageVerticalRange = -3f; f.damageRate = 0f;
        return w;
    }

    [Fact]
    public void FallingWeightCrushesThePlayerUnderItButNotWhileItRests()
    {
        GameObject resting = null;
        GameObject player = Level(Vector3.zero, () =>
        {
            // A crushed player is hidden at once: its mesh and blob shadow, which a scene holds.
            var who = GameObject.FindWithTag("Player");
            // A renderer is added to the player so the test can check below that the crush hides
            // the player by disabling it.
            who.AddComponent<MeshRenderer>();
            var shadow = new GameObject("Shadow", typeof(Shadow), typeof(MeshRenderer));
            shadow.transform.SetParent(who.transform, false);
            resting = Weight(new Vector3(0f, 2.5f, 0f), false);
        });
        Run(60);
        Assert.Equal(100f, HealthOf(player).health);
        // The resting weight, 2.5 above the player, did no harm in 60 steps. It is replaced by a
        // falling weight built into the running scene.
        Object.Destroy(resting);
        // Starting 0.3 to the side, the falling weight is within its sideways damage range of 1 of
        // the player below.
        Engine.Build(() => Weight(new Vector3(0.3f, 7f, 0f), true));
        Run(90);
        var health = HealthOf(player);
        Assert.Equal(0f, health.health);
        Assert.True(health.fakeDestroy, "the crushed player is faked destroyed");
        // GetComponent<Renderer> finds the MeshRenderer added at setup, since MeshRenderer derives
        // from Renderer.
        Assert.False(player.GetComponent<Renderer>().enabled);
        Clean();
    }

    [Fact]
    public void WallArrowHitsThePlayerSticksInTheNearestUnexcludedBoneAndHurts()
    {
        Arrow prefab = null;
        GameObject player = Level(Vector3.zero, () =>
        {
            var who = GameObject.FindWithTag("Player");
            var mng = who.AddComponent<ArrowHitManager>();
            mng.bonesRoot = who.transform;
            mng.excludeString = new[] { "Head", "Water" }; // "Under Water" sits at the chest
            var wall = new GameObject("Arrow Wall", typeof(WallShootArrow));
            wall.transform.position = new Vector3(6f, 1.5f, 0f);
            var shoot = wall.GetComponent<WallShootArrow>();
            shoot.targetBounds = new Bounds(new Vector3(-6f, 0f, 0f), new Vector3(4f, 4f, 4f));
            var shooter = new GameObject("Shooter", typeof(AudioSource));
            shooter.transform.SetParent(wall.transform, false);
            shoot.arrowShooters = new[] { shooter.transform };
            shoot.velocity = new Vector2(-12f, 0f); // toward -x, where the player stands
            // A 10 second interval keeps the wall to one arrow within the 60 steps, which
            // Assert.Single relies on.
            shoot.arrowShootInterval = 10f;
            shoot.arrowPrefab = Engine.Asset(() =>
            {
                var a = new GameObject("Arrow", typeof(Arrow), typeof(PlayRandomSound));
                a.GetComponent<PlayRandomSound>().soundList = new[] { Common.Sound("Hit", a.transform) };
                prefab = a.GetComponent<Arrow>();
                // A bounce chance of 0 makes every arrow stick instead of bouncing, so the test's
                // outcome does not depend on chance.
                prefab.bounceChance = 0f; prefab.inPlaceTags = new string[0];
                prefab.arrowHitShake = new AnimationCurve(new Keyframe(0f, 0f));
                return a;
            });
            shoot.GetPlayer();
        });
        Run(60);
        // The prefab is captured in the asset callback so it can be left out of the count of live
        // arrows.
        var arrows = System.Array.FindAll(Object.FindObjectsOfType<Arrow>(), a => a != prefab);
        Assert.Single(arrows);
        Assert.True(arrows[0].stuck, "the arrow stuck in the player");
        Assert.Equal("Spine", arrows[0].stuckObj.name); // the head is nearer but excluded
        // The stuck arrow should take 20 from the player's health.
        Assert.Equal(80f, HealthOf(player).health, 1);
        Clean();
    }

    [Fact]
    public void ExplosionFreesAndPushesEachPieceAwayFromItsCentre()
    {
        Rigidbody left = null, right = null;
        Level(new Vector3(-20f, 0f, 0f), () =>
        {
            Rigidbody Piece(float x)
            {
                var go = new GameObject("Piece", typeof(Rigidbody), typeof(BoxCollider));
                go.transform.position = new Vector3(x, 3f, 0f);
                go.GetComponent<Rigidbody>().isKinematic = true;
                return go.GetComponent<Rigidbody>();
            }
            left = Piece(4f); right = Piece(6f);
            var blast = new GameObject("Blast").AddComponent<ExplosionForce>();
            blast.transform.position = new Vector3(5f, 3f, 0f);
            // The pieces sit 1 unit either side of the blast at x = 5, inside its radius of 4.
            // Each is kinematic until the blast frees it.
            blast.pieces = new[] { left, right };
            blast.explosionForce = 300f; blast.explosionRadius = 4f; blast.setKinematicFalse = true;
        });
        Run(5);
        Assert.True(left.isKinematic);
        // Five steps without a call leave the left piece kinematic, so the explosion here comes
        // only from the Explode message.
        Object.FindObjectOfType<ExplosionForce>().SendMessage("Explode");
        Run(3);
        Assert.False(left.isKinematic || right.isKinematic);
        // Pieces should be pushed away from the centre: the left one toward -x and the right one
        // toward +x.
        Assert.True(left.velocity.x < 0f && right.velocity.x > 0f, left.velocity + " " + right.velocity);
        Clean();
    }

    [Fact]
    public void BridgeBoardBreaksWhenThePlayerStepsInItsFallArea()
    {
        BreakBoard board = null;
        GameObject player = Level(new Vector3(-5f, 0f, 0f), () =>
        {
            var bridge = new GameObject("Bridge", typeof(VColorGroupAlpha));
            var alpha = bridge.GetComponent<VColorGroupAlpha>();
            // The board is linked to this group through its matching red colour. The board's alpha
            // is read back through setAlphaGroup.
            alpha.setAlphaGroups = new[] { new ControlCGroupAlpha { color = Color.red } };
            alpha.enabled = false; // no mesh art
            var hb = new GameObject("Hanging Bridge", typeof(HangingBridge)).GetComponent<HangingBridge>();
            hb.transform.SetParent(bridge.transform, false);
            Transform T(string name, float x) { var t = new GameObject(name).transform; t.SetParent(hb.transform, false); t.position = new Vector3(x, 0f, 0f); return t; }
            hb.boards = new[] { T("Board 1", 1f), T("Board 2", 3f) };
            hb.bridgeStart = T("Start", 0f); hb.bridgeEnd = T("End", 4f);
            var fall = new GameObject("Fall Area", typeof(MakeFall)).GetComponent<MakeFall>();
            fall.transform.position = new Vector3(3f, 0f, 0f);
            fall.bounds = new Bounds(new Vector3(0f, 0.5f, 0f), new Vector3(1f, 2f, 2f));
            board = new BreakBoard { color = Color.red, fall = fall, boardVelocity = new Vector3(0f, 2f, 0f) };
            board.boardPrefab = Engine.Asset(() => new GameObject("Broken Board", typeof(Rigidbody)));
            hb.breakBoards = new[] { board };
        });
        Run(5);
        Assert.False(board.broken);
        Assert.Equal(1f, board.setAlphaGroup.alpha);
        // The player is moved from x = -5 onto the fall area's position at x = 3. Two steps should
        // then break the board and take its alpha from 1 to 0.
        player.transform.position = new Vector3(3f, 0f, 0f);
        Run(2);
        Assert.True(board.broken);
        Assert.Equal(0f, board.setAlphaGroup.alpha);
        // Breaking should spawn a copy of boardPrefab, found by the name that carries the
        // "(Clone)" suffix.
        Assert.NotNull(GameObject.Find("Broken Board(Clone)"));
        Clean();
    }
}
