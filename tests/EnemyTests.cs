// J22–J24, J26: enemies, creatures, traps and the dragon finale, each run by the stand-in's frame
// loop in a small scene built inside Engine.Build, with the player where the job reacts to one.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class EnemyWorld : World
{
    /// <summary>The level's ground, camera rig and pad, and the player at playerAt; the rest is
    /// built by more inside the same Engine.Build.</summary>
    protected static GameObject Level(Vector3 playerAt, Action more = null)
    {
        // Forwards to the three-argument Level, wrapping more in a callback that ignores its
        // argument; with more left null the callback does nothing.
        return Level(playerAt, true, p => more?.Invoke());
    }

    protected static void Clean()
    {
        // Builds one line per distinct error: its type name, its message, and at most two stack
        // lines (split at line feeds) that mention /src/ or /example/, joined by " <". Distinct
        // folds an error raised on every frame into a single line.
        string errors = string.Join("\n", Engine.Errors.Select(e => e.GetType().Name + ": " + e.Message + " " + string.Join(" <", e.StackTrace.Split((char)10).Where(l => l.Contains("/src/") || l.Contains("/example/")).Take(2))).Distinct());
        // The joined text is empty only when Engine.Errors is empty, and on failure the message
        // lists every distinct error at once.
        Assert.True(errors == "", errors);
    }

    /// <summary>A TriggerAnimation with its Animation and a blank clip on go.</summary>
    protected static TriggerAnimation Triggered(GameObject go, string clip = "snap")
    {
        // The clip is added to the Animation under its own name as well as set on the
        // TriggerAnimation, so the Animation holds a state for the clip the trigger refers to.
        var anim = go.AddComponent<Animation>();
        var c = new AnimationClip { name = clip, length = 0.5f };
        anim.AddClip(c, clip);
        var t = go.AddComponent<TriggerAnimation>();
        t.animationClip = c;
        return t;
    }

    /// <summary>
    /// Searches the character's object and all of its children, so the Health may sit anywhere
    /// below the root; it returns null when there is none.
    /// </summary>
    protected static Health HealthOf(GameObject character) { return character.GetComponentInChildren<Health>(); }
}

public class EnemyRatTests : EnemyWorld
{
    static (GameObject player, GameObject rat) Level(float ratX)
    {
        // rat is set inside the build callback, so it holds the new rat only after Level has run
        // that callback and returned.
        GameObject rat = null;
        GameObject player = Level(Vector3.zero, () => rat = LevelEnemies.Rat(new Vector3(ratX, 0f, 0f)));
        return (player, rat);
    }

    [Fact]
    public void RatGoesForThePlayerBitesAndDiesToItsPunches()
    {
        // The rat starts at x = 4, four units from the player at the origin.
        var (player, rat) = Level(4f);
        var ai = rat.GetComponentInChildren<RatEnemy>();
        // Thirty frames are enough for the rat to reach its attacking stage.
        Run(30);
        Assert.Equal(RatAIStages.AttackingPlayer, ai.currentStage);
        // 240 more frames of contact; any drop below the full 100 counts as a bite.
        Run(240);
        Assert.True(HealthOf(player).health < 100, "the rat bit the player");
        // The player turns to the rat (the camera looks down -z: "left" is +x) and punches.
        for (int i = 0; i < 30 && rat != null; i++)
        {
            // The side is picked afresh each round because the rat keeps moving around the player.
            Hold(2, rat.transform.position.x > player.transform.position.x ? "left" : "right");
            Hold(2, "x");
            Run(20);
        }
        Assert.True(rat == null, "the rat died to the punches");
        Clean();
    }
}

public class EnemyTrapTests : EnemyWorld
{
    [Fact]
    public void TrapSnapsOnThePlayerAndHurtsItOnceAfterTheDelay()
    {
        Trap trap = null;
        // The player starts at x = 0.5, inside the trap's radius of 1 around the origin.
        GameObject player = Level(new Vector3(0.5f, 0, 0), () =>
        {
            var go = new GameObject("Bear Trap");
            // Triggered puts the Animation and its snap clip on the trap object before Trap is
            // added.
            Triggered(go);
            trap = go.AddComponent<Trap>();
            trap.radius = 1; trap.damage = 30; trap.damageDelay = 0.5f;
        });
        float start = HealthOf(player).health;
        // After ten frames the trap has sprung, but health is unchanged because the 0.5 s
        // damageDelay has not yet passed.
        Run(10);
        Assert.True(trap.trapActivated);
        Assert.Equal(start, HealthOf(player).health);
        // 40 more frames, 50 in all, carry the clock past the delay.
        Run(40);
        Clean();
        // A precision of 0 compares the two values after rounding them to whole numbers.
        Assert.Equal(start - 30, HealthOf(player).health, 0);
        // A further 60 frames leave health at start − 30: the damage lands once and is not applied
        // again while the player stays in range.
        Run(60);
        Assert.Equal(start - 30, HealthOf(player).health, 0);
        Assert.Empty(Engine.Errors);
    }
}

public class EnemyCreatureTests : EnemyWorld
{
    [Fact]
    public void ThornPlantHurtsThePlayerRunningThroughIt()
    {
        ThornPlant plant = null;
        // The player is at the origin and the plant at x = 2 with shakeRange 1.5, so the player
        // starts outside the range.
        GameObject player = Level(Vector3.zero, () =>
        {
            plant = new GameObject("Thorn Plant").AddComponent<ThornPlant>();
            plant.transform.position = new Vector3(2f, 0f, 0f);
            plant.shakeRange = 1.5f; plant.damageMultiplier = 20f; plant.shakeValueHurt = 0.5f;
        });
        Run(10);
        // Health is still the full 100 after ten frames, so the plant does nothing at a distance.
        Assert.Equal(100f, HealthOf(player).health);
        Hold(60, "left"); // toward +x (the camera looks down -z), into the plant
        Assert.True(HealthOf(player).health < 100f);
        // A positive disableUntil on the player's Hurt shows the hit went through the hurt path,
        // and the plant's own shake value has also risen.
        Assert.True(player.GetComponentInChildren<Hurt>().disableUntil > 0f, "the thorns hurt the player");
        Assert.True(plant.currentShakeValue > 0f);
        Clean();
    }
}

public class EnemyDragonTests : EnemyWorld
{
    /// <summary>
    /// Adds an AudioSource carrying a clip named after the object.
    /// </summary>
    static AudioSource Sound(GameObject go) { var a = go.AddComponent<AudioSource>(); a.clip = AudioClip.Create(go.name, 1f); return a; }

    // The last room: the dragon (loaded and handed over by GetDragon), the evil jar whose lid the
    // jar holds, the music, and LVL13_DragonControl_End with its victory parts.
    static LVL13_DragonControl_End Finale(out EvilJar_Magic jar, out GameObject dragon, Vector3 headAt)
    {
        // Plain locals are needed because C# lambdas cannot capture out parameters; they are
        // copied to jar and dragon once Level returns.
        LVL13_DragonControl_End end = null; EvilJar_Magic j = null; GameObject d = null;
        Level(Vector3.zero, () =>
        {
            var musicGo = new GameObject("Music");
            var music = musicGo.AddComponent<TriggerMusic>();
            music.music = Sound(musicGo);
            music.gameMusic = Sound(new GameObject("Game Music"));
            var bands = new GameObject("Cinematic Bands", typeof(CinematicBands));
            // Hung under the main camera with its local pose kept at zero; Top and Bottom are
            // separate objects assigned directly.
            bands.transform.SetParent(Camera.main.transform, false);
            bands.GetComponent<CinematicBands>().top = new GameObject("Top").transform;
            bands.GetComponent<CinematicBands>().bottom = new GameObject("Bottom").transform;

            d = new GameObject("Dragon", typeof(ScaleJointChar));
            var scale = d.GetComponent<ScaleJointChar>();
            scale.scaleBig = Vector3.one; scale.scaleSmall = Vector3.one * 0.1f;
            var body = new GameObject("Body"); body.transform.SetParent(d.transform, false);
            var neck = new GameObject("Neck"); neck.transform.SetParent(body.transform, false);
            var head = new GameObject("Head", typeof(BoxCollider)); head.transform.SetParent(neck.transform, false);
            // Set after parenting, so the head lands at headAt in world space whatever the chain
            // above it.
            head.transform.position = headAt;
            var flame = new GameObject("Flame", typeof(ThrowFlame)); flame.transform.SetParent(d.transform, false);

            // This is the jar's body; its Magic child holds EvilJar_Magic, so the test reaches the
            // body as the magic's parent.
            var jarBody = new GameObject("Jar", typeof(Rigidbody), typeof(PickUpRigidbody), typeof(Squash), typeof(RigidbodyAccelerationInfo), typeof(SquashPhysics), typeof(ShakeRB));
            var shake = jarBody.GetComponent<ShakeRB>();
            shake.shakeTorqueCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f));
            shake.enabled = false;
            jarBody.transform.position = new Vector3(3f, 1f, 0f);
            jarBody.GetComponent<Rigidbody>().isKinematic = true; // set on its shelf
            jarBody.GetComponent<PickUpRigidbody>().enabled = false; // holds its lid: set below
            var magic = new GameObject("Magic", typeof(AlphaControl));
            magic.transform.SetParent(jarBody.transform, false);
            j = magic.AddComponent<EvilJar_Magic>();
            new GameObject("Scare", typeof(SetFrameBounds)).transform.SetParent(magic.transform, false);
            new GameObject("Lock Cam", typeof(StayInRoomArea)).transform.SetParent(magic.transform, false);
            j.dragonDeadScream = Sound(magic);
            j.flyAudio = Sound(magic);
            j.enemyParticlePrefab = Engine.Asset(() => new GameObject("Jar Particle", typeof(Rigidbody), typeof(JarParticle), typeof(RenderQueue)));
            j.flyEffect = new GameObject("Fly Effect");
            j.flyEffect.SetActive(false);
            // A flat curve holding 5 over the first second.
            j.flyAwayVel = new AnimationCurve(new Keyframe(0f, 5f), new Keyframe(1f, 5f));

            end = new GameObject("Dragon Control").AddComponent<LVL13_DragonControl_End>();
            end.evilJar = j;
            end.spitFire = false;
            end.dragonTarget = new GameObject("Dragon Target").transform;
            end.dragonLookAt = new GameObject("Dragon Look At").transform;
            end.camFollow = new GameObject("Dragon Cam", typeof(StayInRoomArea)).GetComponent<StayInRoomArea>();
            // The player's own MovementAI, off until the end walks the player.
            var playerAI = new GameObject("Movement AI", typeof(MovementAI));
            playerAI.transform.SetParent(GameObject.FindWithTag("Player").transform, false);
            end.playerAI = playerAI.GetComponent<MovementAI>();
            end.playerAI.enabled = false;
            end.lockPos = new GameObject("Lock Pos"); end.lockPos.SetActive(false);
            end.victoryAudio = Sound(end.gameObject);
            end.islandCleared_Prefab = Engine.Asset(() => new GameObject("Island Cleared"));
            end.dragonDestroyPrefab = Engine.Asset(() => new GameObject("Dragon Explodes"));
            // An empty array rather than null.
            end.boundsPos = new LVL13_DragonControl_BoundPos[0];
            end.victoryDelay = 1f; end.spiralDelay = 1f; end.spiralHoldDuration = 0.5f;
            end.victorySceneName = "Victory";
            end.shrinkCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(2f, 0f)); // shrinks into the jar
        });
        jar = j; dragon = d;
        return end;
    }

    [Fact]
    public void LidOnTheJarAbsorbsTheDragonAndTheVictoryLoadsItsScene()
    {
        bool loaded = false;
        // Registered before the scene is built; the callback sets loaded when the Victory scene is
        // loaded.
        Engine.RegisterScene("Victory", () => loaded = true);
        // The head is placed at (3, 2.5, 0), 1.5 units straight above the jar body at (3, 1, 0).
        var end = Finale(out EvilJar_Magic jar, out GameObject dragon, new Vector3(3f, 2.5f, 0f));
        // Two frames run so the room's scripts are going before the dragon is handed over.
        Run(2);
        // SendMessage calls GetDragon on each component of end's object that has such a method.
        end.SendMessage("GetDragon", dragon); // as the level's loader hands the dragon over
        // The Magic object's parent is the jar body that carries the PickUpRigidbody.
        jar.transform.parent.GetComponent<PickUpRigidbody>().isPickingUp = true; // the lid goes on
        // 80 frames later the magic is on and the lock position is shown, while the dragon still
        // exists.
        Run(80);
        Assert.True(jar.enableMagic.current);
        Assert.True(end.lockPos.activeSelf);
        Assert.NotNull(dragon);
        // 120 more frames: by then the dragon has shrunk into the jar and been destroyed.
        Run(120);
        Assert.True(dragon == null);
        Assert.True(jar.dragonDead.current);
        // 600 more frames cover the victory delays before the Victory scene becomes active.
        Run(600);
        Assert.True(loaded);
        Assert.Equal("Victory", Engine.ActiveScene);
        Clean();
    }
}
