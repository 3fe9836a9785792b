// J06, J07, J31 and the example player's face: the intro, the prologue and the wildlife, each run
// from its start in a small scene.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Every story test builds the same base level through World.Level, at the origin with the flag set
/// to false, and adds only its own pieces through the callback.
/// </summary>
static class StoryScene
{
    // The level's ground, camera, pad and pause, and the player; more adds to the scene.
    public static GameObject Level(Action<GameObject> more = null) { return World.Level(Vector3.zero, false, more); }
}

public class WorldStoryPlayerFace : World
{
    [Fact]
    public void SwimmingPlayerHoldsItsBreathWithoutErrors()
    {
        // The callback equips the player and places the water in the same level build, so the
        // water exists from the first step of Run.
        GameObject player = StoryScene.Level(p => { LevelWorld.Equip(p); LevelWorld.Water(new Vector3(0, 2, 0), new Vector3(10, 4, 4)); });
        Run(600);
        // Both this underwater flag and the face frame below must hold after the same 600 steps,
        // so the two checks read one settled state.
        Assert.True(player.GetComponentInChildren<UnderWater>().isUnderwater.current);
        Assert.Equal(3, player.GetComponent<UVFrameGroups>().currentFrame[0]); // eyes: "Worried"
        Assert.Empty(Engine.Errors);
    }
}

public class WorldStoryJob06Intro : World
{
    [Fact]
    public void AKeyAsksToSkipAndALoadsTheLevel()
    {
        // The intro reference and the loaded flag are set inside the lambdas, so both are declared
        // first for the asserts to read them.
        INTRO_Control intro = null;
        bool loaded = false;
        // The registered loader only flips the flag, so the test sees the level change without
        // building the real scene; intro.goToLevel below must name the same scene for this to
        // fire.
        Engine.RegisterScene("Prologue", () => { loaded = true; });
        // The intro needs its own set of pieces, so this test builds the scene directly instead of
        // going through StoryScene.
        Engine.Build(() =>
        {
            Camera cam = Common.CameraRig();
            Common.Prefabs();
            Common.Spiral();
            Common.InputPad();
            Common.Pause();
            Common.MenuSounds();
            // The bands are parented to the camera with worldPositionStays false, and the top and
            // bottom transforms are made as their children.
            var bands = new GameObject("Cinematic Bands", typeof(CinematicBands)).GetComponent<CinematicBands>();
            bands.transform.SetParent(cam.transform, false);
            bands.top = Common.Obj("Top", bands.transform).transform;
            bands.bottom = Common.Obj("Bottom", bands.transform).transform;
            var music = Common.Obj("Music").AddComponent<TriggerMusic>();
            // Music, rat, jar shake, pick-lid animation and cat are created disabled, so the intro
            // has working references without them running on their own.
            music.enabled = false;
            intro = Common.Obj("Intro").AddComponent<INTRO_Control>();
            intro.goToLevel = "Prologue";
            intro.music = music;
            // FindObjectOfType only finds a ControllerInput if one already exists, so
            // Common.InputPad has to stay above this line in the build.
            intro.input = UnityEngine.Object.FindObjectOfType<ControllerInput>();
            intro.lid = Common.Obj("Lid", null, new Vector3(-20, 0, 0));
            // The lid is kinematic, so physics does not move it before the intro does.
            intro.lid.AddComponent<Rigidbody>().isKinematic = true;
            intro.lid.AddComponent<PickableRigidbody>();
            var rat = Common.Obj("Rat", null, new Vector3(20, 0, 0)).AddComponent<RatEnemy>();
            rat.enabled = false;
            intro.finalRatAI = rat;
            intro.cloudsRenderer = Common.Art("Clouds").GetComponent<Renderer>();
            intro.finalCameraTarget = Common.Obj("Final Camera Target").transform;
            intro.dragonLookAtTarget = Common.Obj("Dragon Look").transform;
            intro.jarGlowAlpha = Common.Obj("Jar Glow").AddComponent<AlphaControl>();
            intro.jarShake = Common.Obj("Jar").AddComponent<ShakeRB>();
            intro.jarShake.enabled = false;
            intro.pickLidAnim = Common.Obj("Pick Lid").AddComponent<PlayStillAnimation>();
            intro.pickLidAnim.enabled = false;
            var cat = Common.Obj("Cat", null, new Vector3(-5, 0, 0)).AddComponent<CatchButterfly>();
            cat.enabled = false;
            intro.catchB = cat;
        });
        Run(150); // the tap is ignored for the first 2 s
        // The first press, made after the ignored window, should set skip rather than leave the
        // intro.
        Hold(1, "x");
        Run(30);
        Assert.True(intro.skip);
        // The prompt may be drawn as a GUI label or as a FontMeshArrange text, so both are
        // searched. A null text counts as an empty array, so it never throws.
        Assert.Contains("skip intro?", Engine.GuiLabels.Concat(UnityEngine.Object.FindObjectsOfType<FontMeshArrange>().SelectMany(f => f.text ?? new string[0])));
        // A second press after the prompt confirms the skip. The 120 steps give the load time to
        // reach the registered loader.
        Hold(1, "x");
        Run(120);
        Assert.True(loaded);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldStoryJob07Prologue : World
{
    [Fact]
    public void APressWakesTheSleepingPlayerAndTheBlanketSlidesOff()
    {
        // Both components are made inside the callback, so they are captured here for the asserts.
        ProsperoWakeUp wake = null; Blanket blanket = null;
        GameObject player = StoryScene.Level(p =>
        {
            new GameObject("Face", typeof(FaceAnim)).transform.SetParent(p.transform, false);
            var sweat = new GameObject("Sweat", typeof(SweatDropsParticles)).GetComponent<SweatDropsParticles>();
            sweat.transform.SetParent(p.transform, false);
            // Each sweat drop carries a RandomProjectile, which is how the later assert finds that
            // sweat was emitted.
            sweat.sweatDropPrefab = Engine.Asset(() => { GameObject d = Common.Art("Sweat Drop"); d.AddComponent<RandomProjectile>(); return d; });
            sweat.emitRate = 4f;
            Common.Sound("Voice C", p.transform);
            var wakeAnim = new GameObject("Sleep Behaviour Wake", typeof(PlayStillAnimation)).GetComponent<PlayStillAnimation>();
            wakeAnim.transform.SetParent(p.transform, false);
            // Both clips come from the player's own Animation, so the wake and sleep components
            // drive the same animator.
            wakeAnim.stillAnimation = Common.Clip(p.GetComponent<Animation>(), "wake up", 1f);
            var sleep = new GameObject("Sleep Loop", typeof(PlayLoopAnimation)).GetComponent<PlayLoopAnimation>();
            sleep.transform.SetParent(p.transform, false);
            sleep.loopAnimation = Common.Clip(p.GetComponent<Animation>(), "sleep", 1f);
            // Waking runs the sleep loop's exit animation, which is wakeAnim, the same component
            // the wake-up script holds.
            sleep.useExitAnimation = true;
            sleep.exitAnimation = wakeAnim;
            wake = Common.Obj("Wake Up").AddComponent<ProsperoWakeUp>();
            wake.sleepAnimation = sleep;
            wake.wakeUpAnimation = wakeAnim;
            wake.sweatDuration = 1f;
            GameObject b = Common.Obj("Blanket");
            blanket = b.AddComponent<Blanket>();
            blanket.sleepAnimation = Common.Clip(b.AddComponent<Animation>(), "blanket sleep", 1f);
            // The blanket has two clips on one Animation: the sleep clip, whose weight is checked
            // after waking, and the "blanket off" clip, which the TriggerAnimation plays.
            b.AddComponent<TriggerAnimation>().animationClip = Common.Clip(b.GetComponent<Animation>(), "blanket off", 1f);
        });
        Run(60);
        // Without any input, 60 steps must leave the player asleep.
        Assert.False(wake.wokenUp);
        Hold(2, "x");
        Run(120);
        Assert.True(wake.wokenUp);
        Assert.True(blanket.wokeUp);
        // A weight below 1 shows the sleep clip is no longer fully applied once the blanket
        // reacts.
        Assert.True(blanket.GetComponent<Animation>()["blanket sleep"].weight < 1);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<RandomProjectile>()); // the startled sweat
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PunchedChestDropsItsKeyOnceToTheTutorial()
    {
        Chest chest = null; TutorialControl_LVL2 tutorial = null;
        StoryScene.Level(p =>
        {
            GameObject key = Engine.Asset(() => { GameObject k = Common.Art("Key"); k.AddComponent<Rigidbody>(); k.AddComponent<PickableRigidbody>(); return k; });
            // A punchable body: MeleeAttack finds its child tagged "Enemy" and hits the parent.
            chest = Common.Obj("Chest", null, new Vector3(-1.2f, 0.5f, 0)).AddComponent<Chest>();
            chest.gameObject.AddComponent<BoxCollider>();
            Common.Obj("Tag", chest.transform).tag = "Enemy";
            var hp = new GameObject("Health", typeof(Health)).GetComponent<Health>();
            hp.transform.SetParent(chest.transform, false);
            // Ten health and no destroy on death keep the chest in the scene after it breaks, so
            // itemDropped can be read.
            hp.health = 10; hp.destroyOnDeath = false;
            chest.itemPrefab = key;
            tutorial = Common.Obj("Tutorial").AddComponent<TutorialControl_LVL2>();
            // The tutorial is given the chest before any step runs, so it can take the key when
            // the chest drops it.
            tutorial.GetChest(chest.gameObject);
        });
        Hold(3, "right"); // face the chest (screen right is -x)
        Run(30);
        // Four punches are made, each a 2-step press followed by 40 steps, with more hits than
        // needed so that a hit after the drop would show up as a second key.
        for (int i = 0; i < 4; i++) { Hold(2, "x"); Run(40); }
        Assert.True(chest.itemDropped);
        Assert.NotNull(tutorial.key);
        Assert.NotNull(tutorial.keyPickableRB);
        // Exactly one Key-named pickable in the scene means the drop happened once, however many
        // punches followed it.
        Assert.Single(UnityEngine.Object.FindObjectsOfType<PickableRigidbody>().Where(k => k.name.StartsWith("Key")));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CheckpointSavesWhenThePlayerReachesItsButton()
    {
        CheckpointMachine cp = null;
        // The checkpoint is 4 units along -x, which the player reaches by walking screen right.
        GameObject player = StoryScene.Level(p => { cp = Common.Obj("Checkpoint", null, new Vector3(-4, 0, 0)).AddComponent<CheckpointMachine>(); });
        Run(30);
        Assert.False(cp.saved);
        // The assert comes straight after Hold with no Run between, so the save has to happen
        // while the key is held.
        Hold(90, "right"); // screen right is -x
        Assert.True(cp.saved);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldStoryJob31Wildlife : World
{
    [Fact]
    public void DandelionInTheWindShedsSeedsAfterTheFirstSecond()
    {
        ParticleEmitter seeds = null; Transform full = null;
        Engine.Build(() =>
        {
            seeds = Common.Obj("Dandelion Seeds").AddComponent<ParticleEmitter>();
            // Emission is off, so any particles counted later come from the dandelion's own
            // release and not from the emitter.
            seeds.emit = false;
            seeds.gameObject.AddComponent<DandelionSeeds>();
            GameObject d = Common.Obj("Dandelion", null, new Vector3(2, 0, 0));
            d.AddComponent<DefaultTransformFixedUpdate>();
            GrassFlow flow = d.AddComponent<GrassFlow>();
            flow.positiveOffset = new Vector3(0.2f, 0.5f, 0);
            flow.positiveRotation = 20; flow.negativeRotation = -20;
            GrassWind wind = d.AddComponent<GrassWind>();
            // The two sine waves, both of size 1, keep the grass moving, which the dandelion needs
            // before it sheds seeds.
            wind.applyMode = ApplyMode.absolute;
            wind.sinSpeedA = 6; wind.sinSpeedB = 2; wind.waveSizeA = 1; wind.waveSizeB = 1; wind.curve = 1;
            Dandelion dandelion = d.AddComponent<Dandelion>();
            dandelion.seedStrength = 2;
            dandelion.dandelionSeedParticleObject = seeds.gameObject;
            // The full head starts at local (0, 1, 0). The half and quarter heads are siblings
            // under the dandelion.
            full = Common.Art("Dandelion Full", d.transform, new Vector3(0, 1, 0)).transform;
            Common.Art("Dandelion Half", d.transform);
            Common.Art("Dandelion Quarter", d.transform);
        });
        Run(55); // the first second only lets the grass settle
        // No particle may exist yet, because the first second only settles the grass.
        Assert.Empty(seeds.particles);
        Run(100);
        // After 155 steps in all, the count must be exactly 20.
        Assert.Equal(20, seeds.particles.Length); // all of totalSeeds, and no more
        // The z angle is compared to 180 at one decimal place.
        Assert.Equal(180f, full.localEulerAngles.z, 1); // the full head is turned away
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ButterflyFliesToItsLandPoint()
    {
        Transform fly = null, point = null;
        Engine.Build(() =>
        {
            LevelScene.Ground(new Vector3(0, -0.5f, 0), new Vector3(60, 1, 4));
            var b = Common.Obj("Butterflies").AddComponent<Butterfly>();
            // The idle and fly clips are made in code and added to the Animation under the same
            // names, so the butterfly can play them by name.
            b.idleAnimation = new AnimationClip { name = "idle", length = 1 };
            b.flyAnimation = new AnimationClip { name = "fly", length = 1 };
            // The land point and the butterfly are both children of the Butterflies object, at x =
            // -4 and x = 2.
            point = Common.Obj("Land Point", b.transform, new Vector3(-4, 0, 0)).transform;
            fly = Common.Obj("Butterfly", b.transform, new Vector3(2, 0.1f, 0)).transform;
            var anim = fly.gameObject.AddComponent<Animation>();
            anim.AddClip(b.idleAnimation, "idle");
            anim.AddClip(b.flyAnimation, "fly");
        });
        // The start distance is about 6.0 (6 along x, 0.1 up). Passing means the butterfly ends
        // within about 3.0 of the land point.
        float start = Vector3.Distance(fly.position, point.position);
        Run(600);
        Assert.True(Vector3.Distance(fly.position, point.position) < start / 2);
        Assert.Empty(Engine.Errors);
    }
}
