// The rules under the progress jobs: a cat lost off screen (J17), speech balloons, waiting cats and
// the picking AI (J19), the cats the end machine counts (J20), plates, gates and the key balloon
// (J21). Each scene is built inside Engine.Build with the example's public builders and the
// parts a level scene would hold.
using System.Linq;
using UnityEngine;
using Xunit;

public abstract class ProgressRuleWorld : ProgressWorld
{
    /// <summary>A speech balloon: SpeakBaloonAnimate on go, its "Speak" clip and colour fade on a child.</summary>
    protected static SpeakBaloonAnimate Balloon(GameObject go)
    {
        SpeakBaloonAnimate bal = go.AddComponent<SpeakBaloonAnimate>();
        // Speaks every half second; the balloon tests measure their timings against this 0.5.
        bal.playEvery.every = 0.5f;
        GameObject art = Common.Art("Balloon Mesh", go.transform);
        Animation anim = art.AddComponent<Animation>();
        PlayAnimation play = art.AddComponent<PlayAnimation>();
        // A 1 s "Speak" clip on the child art.
        play.animationClip = LevelProps.Clip(anim, "Speak", 1f);
        play.speed = 1f;
        // The ColorAnimation's startTime is what Spoke reads back.
        art.AddComponent<ColorAnimation>();
        return bal;
    }

    /// <summary>The time the balloon last spoke (its colour fade restarts then).</summary>
    protected static float Spoke(SpeakBaloonAnimate bal) { return bal.GetComponentInChildren<ColorAnimation>().startTime; }

    protected static void Move(GameObject go, float x)
    {
        // Only x changes; y and z stay, so a moved character keeps its height.
        go.transform.position = new Vector3(x, go.transform.position.y, go.transform.position.z);
    }

    /// <summary>A rat-like character (tag "Enemy") of the player's make, driven by its AI.</summary>
    protected static GameObject Enemy(Vector3 position)
    {
        GameObject foe = LevelScene.Player(position);
        foe.name = "Rat";
        foe.tag = "Untagged";
        foe.transform.Find("Body").tag = "Enemy";   // punches look for the tag on a child
        // DestroyImmediate removes Death during the build, before any frame runs.
        Object.DestroyImmediate(foe.GetComponent<Death>());
        foe.GetComponentInChildren<ControllerInput>().controllerType = ControllerType.Ai;
        // isEnemy marks these hands as an enemy's; in the losing-cat tests a pick by them arms the
        // marker's countdown.
        foe.GetComponentInChildren<PickUpRigidbody>().isEnemy = true;
        return foe;
    }
}

public class ProgressRuleLosingCat : ProgressRuleWorld
{
    // "Losing Cat <letter>" under the main camera: the sign that points at a carried cat.
    static LosingCat Marker(string name)
    {
        Transform cam = Camera.main.transform;
        // Three units in front of the camera and parented to it, so the marker moves with the
        // view.
        GameObject go = LevelProps.Obj(name, cam.position + cam.forward * 3f, cam);
        LosingCat lc = go.AddComponent<LosingCat>();
        lc.directionBone = LevelProps.Obj("Direction", go.transform.position, go.transform).transform;
        lc.directionBoneDanger = LevelProps.Obj("Danger", go.transform.position, go.transform).transform;
        lc.exclamationBone = LevelProps.Obj("Exclamation", go.transform.position, go.transform).transform;
        lc.crossBone = LevelProps.Obj("Cross", go.transform.position, go.transform).transform;
        lc.meshRendererDirection = lc.directionBone.gameObject.AddComponent<SkinnedMeshRenderer>();
        lc.meshRendererItems = lc.exclamationBone.gameObject.AddComponent<SkinnedMeshRenderer>();
        lc.meshRendererFace = Common.Art("Face", go.transform).GetComponent<Renderer>();
        // Speed 10 on every fade and scale control, so they settle within the frames the tests
        // wait.
        lc.currentAlpha.speed = lc.itemsAlpha.speed = 10f;
        lc.directionBoneScaleControl.speed = lc.directionBoneDangerScaleControl.speed = 10f;
        lc.exclamationBoneScaleControl.speed = lc.crossBoneScaleControl.speed = 10f;
        return lc;
    }

    [Fact]
    public void ACatAnEnemyCarriesOffScreenIsLostWithTheEnemyWhenTheCountdownEnds()
    {
        LosingCat marker = null;
        GameObject cat = null, foe = null;
        Engine.Build(() =>
        {
            Level(0f);
            LevelProps.CatsHud();
            marker = Marker("Losing Cat B");
            // Cat number 1 is paired with the marker lettered B; the next test pairs cat 0 with A.
            cat = LevelProps.Cat(new Vector3(2f, 0f, 0f), 1);
            // The rat stands 0.8 from the cat, within reach for the pickUp below.
            foe = Enemy(new Vector3(2.8f, 0f, 0f));
        });
        // Ninety frames for the marker to take the cat as its target.
        Run(90);
        Assert.Same(cat.transform, marker.target);
        Assert.Equal(1, marker.catsIconID);
        Assert.Same(marker, cat.GetComponentInChildren<PickableRigidbody>().losingCat);
        Assert.Null(cat.GetComponentInChildren<RegisterCatGUI>());

        // Setting pickUp makes the rat take the cat; with the cat in enemy hands the marker's
        // destroy is armed.
        foe.GetComponentInChildren<PickUpRigidbody>().pickUp = true;
        Run(5);
        Assert.True(marker.enableDestroy.current);
        // Moving the rat to x 80 carries the cat off screen and starts the countdown down from
        // maxTime.
        Move(foe, 80f);
        Run(60);
        Assert.True(marker.targetIsOutOfScreen.current);
        Assert.True(marker.timeLeft < marker.maxTime);
        Assert.True(cat != null);
        // 300 frames later the countdown has ended: cat, rat and marker are destroyed, which
        // Unity's == null reports.
        Run(300);
        Assert.True(cat == null);
        Assert.True(foe == null);
        Assert.True(marker == null);
    }

    [Fact]
    public void ACatBroughtBackOnScreenOrDroppedKeepsItsTimeAndASecondCatCannotTakeATakenMarker()
    {
        LosingCat marker = null;
        GameObject cat = null, other = null, foe = null;
        Engine.Build(() =>
        {
            Level(0f);
            LevelProps.CatsHud();
            marker = Marker("Losing Cat A");
            cat = LevelProps.Cat(new Vector3(2f, 0f, 0f), 0);
            // A second cat numbered 0, at x -6; the log and the target show that the marker went
            // to the first cat only.
            other = LevelProps.Cat(new Vector3(-6f, 0f, 0f), 0);
            foe = Enemy(new Vector3(2.8f, 0f, 0f));
        });
        Run(90);
        Assert.Same(cat.transform, marker.target);
        Assert.Contains(Engine.Logs, l => l.Contains("Losing Cat marker being used for this cat: Cat A"));

        PickUpRigidbody hands = foe.GetComponentInChildren<PickUpRigidbody>();
        hands.pickUp = true;
        Run(5);
        Move(foe, 80f);
        Run(120);
        // After 120 frames off screen, less than 1.5 s is left, but time has not run out.
        Assert.True(marker.timeLeft < 1.5f && marker.timeLeft > 0f);
        // Back at x 3 and on screen, timeLeft returns to maxTime.
        Move(foe, 3f);
        Run(10);
        Assert.Equal(marker.maxTime, marker.timeLeft);
        // Drop frees the cat and disarms the marker, so the cat alone off screen for 400 frames is
        // not destroyed.
        hands.Drop();
        Run(2);
        Assert.False(marker.enableDestroy.current);
        Move(cat, 80f);
        Run(400);
        Assert.True(cat != null);
        Assert.True(marker != null);
    }
}

public class ProgressRuleBalloons : ProgressRuleWorld
{
    [Fact]
    public void ABoundsBalloonSpeaksOnlyWhileThePlayerIsInsideAndNotWhileItsCatIsCarried()
    {
        SpeakBaloonAnimate bal = null, catBal = null;
        GameObject player = null, cat = null;
        Engine.Build(() =>
        {
            player = Level(0f);
            GameObject sign = LevelProps.Obj("Sign Balloon", new Vector3(0f, 2f, 0f), null);
            bal = Balloon(sign);
            // Bounds centred at (0, 1, 0) with size 4 span x -2 to 2, which holds the player at
            // the origin.
            sign.AddComponent<SpeakBal_Bounds>().bounds = new Bounds(new Vector3(0f, 1f, 0f), new Vector3(4f, 4f, 4f));

            cat = LevelProps.Cat(new Vector3(-0.8f, 0f, 0f), 0);
            GameObject talk = LevelProps.Obj("Cat Balloon", new Vector3(-0.8f, 2f, 0f), cat.transform);
            catBal = Balloon(talk);
            // SpeakBal_Disable watches the cat's pickable; the 40-unit bounds keep the player
            // always inside, so only the pick can silence this balloon.
            talk.AddComponent<SpeakBal_Disable>().pickable = cat.GetComponentInChildren<PickableRigidbody>();
            talk.AddComponent<SpeakBal_Bounds>().bounds = new Bounds(Vector3.zero, new Vector3(40f, 40f, 40f));
        });
        Run(60);
        Assert.True(bal.playEnabled);
        float spoke = Spoke(bal);
        // After 60 frames both balloons have spoken at some point past 0.3 s.
        Assert.True(spoke > 0.3f);
        Assert.True(Spoke(catBal) > 0.3f);

        // At x 10 the player is outside the sign's bounds.
        Move(player, 10f);
        Run(60);
        Assert.False(bal.playEnabled);
        Assert.True(Spoke(bal) - spoke <= 0.55f);   // at most the one it was due

        Move(player, 0f);
        Run(5);
        // Back inside, A picks up the cat at x -0.8.
        Hold(3, "x");
        Run(20);
        Assert.True(cat.GetComponentInChildren<PickableRigidbody>().beingPicked.current);
        float carried = Time.time;
        Run(90);
        // While carried, disableUntil is pushed past the pick time; the sign balloon keeps
        // speaking because the player is inside its bounds.
        Assert.True(catBal.disableUntil > carried);
        Assert.True(Spoke(catBal) <= carried);      // silent while carried
        Assert.True(Spoke(bal) > carried);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AControlBalloonFollowsItsClipsWeightAndGoesWithItsAnimation()
    {
        SpeakBaloonAnimate bal = null;
        Animation anim = null;
        GameObject talk = null, lone = null;
        Engine.Build(() =>
        {
            Level(0f);
            GameObject npc = LevelProps.Obj("Npc", new Vector3(4f, 0f, 0f), null);
            anim = npc.AddComponent<Animation>();
            // A 1 s "Ask" clip on the npc's Animation; the balloon follows this clip's weight.
            AnimationClip ask = LevelProps.Clip(anim, "Ask", 1f);
            talk = LevelProps.Obj("Npc Balloon", new Vector3(4f, 2f, 0f), npc.transform);
            bal = Balloon(talk);
            talk.AddComponent<SpeakBal_Control>().animClip = ask;

            // A second balloon under a parent that has no Animation.
            GameObject bare = LevelProps.Obj("Bare", new Vector3(6f, 0f, 0f), null);
            lone = LevelProps.Obj("Bare Balloon", new Vector3(6f, 2f, 0f), bare.transform);
            Balloon(lone);
            lone.AddComponent<SpeakBal_Control>().animClip = ask;
        });
        Run(30);
        Assert.False(bal.playEnabled);
        // Within 30 frames the balloon whose parent has no Animation removes itself, while the
        // other one remains.
        Assert.True(lone == null);
        // A weight of 0.95 turns speaking on; the 0.5 set below turns it off again.
        anim["Ask"].weight = 0.95f;
        Run(30);
        Assert.True(bal.playEnabled);
        Assert.True(Spoke(bal) > 0.5f);
        anim["Ask"].weight = 0.5f;
        Run(2);
        Assert.False(bal.playEnabled);
        Assert.True(talk != null);
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressRuleWaitingCat : ProgressRuleWorld
{
    [Fact]
    public void ACatInAWaitAreaStaysAndAsksForHelpUntilThePlayerReachesItsFollowArea()
    {
        GameObject player = null, cat = null;
        WaitForProspero wait = null;
        // The help asset is a generator spawning a balloon every second, each balloon destroying
        // itself after 1 s.
        GameObject helpPrefab = Engine.Asset(() =>
        {
            GameObject b = LevelProps.Obj("Baloon Help Create_Cat", Vector3.zero, null);
            PrefabGenerator gen = b.AddComponent<PrefabGenerator>();
            gen.prefab = LevelProps.Obj("Help Balloon", Vector3.zero, null);
            gen.prefab.AddComponent<TimedDestroy>().destroyTriggerTime = 1f;
            gen.everySeconds = 1f;
            return b;
        });
        // Registered at this resource path; wait.baloonCreate is later required to be set and
        // active.
        Engine.RegisterResource("Prefabs/GUI/Baloons/For Cat/Baloon Help Create_Cat", helpPrefab);
        Engine.Build(() =>
        {
            player = Level(0f);
            cat = LevelProps.Cat(new Vector3(-4f, 0f, 0f), 0);
            LevelProps.Companion(cat);
            cat.GetComponentInChildren<MovementAI>().disableUntil = 1.5f;   // still until the areas are fetched (1 s)
            wait = (LevelProps.Obj("Wait For Prospero", cat.transform.position, cat.transform)).AddComponent<WaitForProspero>();
            wait.askHelpAnim = LevelProps.Clip(cat.GetComponent<Animation>(), "Ask Help", 1f);
            wait.askHelpDistance = 1f;

            // The wait area at x -3 with 4-unit bounds covers the cat at x -4.
            GameObject area = LevelProps.Obj("Wait Area", new Vector3(-3f, 0f, 0f), null);
            WaitProsperoArea areas = area.AddComponent<WaitProsperoArea>();
            areas.waitArea = new[] { Engine.Serialized(new WaitProspero()) };
            areas.waitArea[0].useCenter = area.transform;
            areas.waitArea[0].waitBounds = new Bounds(Vector3.zero, new Vector3(4f, 4f, 4f));
            areas.waitArea[0].helpAnimBounds = new Bounds(Vector3.zero, new Vector3(4f, 4f, 4f));
            // The follow bounds: bringing the player there releases the cat.
            areas.waitArea[0].followProsperoOn = new[] { new Bounds(new Vector3(-6f, 0f, 0f), new Vector3(4f, 4f, 4f)) };
            // An area with no centre is not taken.
            GameObject loose = LevelProps.Obj("Loose Area", new Vector3(-40f, 0f, 0f), null);
            loose.AddComponent<WaitProsperoArea>().waitArea = new[] { Engine.Serialized(new WaitProspero()) };
        });
        Run(120);
        // Only the area that has a centre is taken.
        Assert.Single(wait.waitArea);
        Assert.True(wait.dontMove);
        Assert.True(wait.activateAnimation.current);
        Assert.True(cat.GetComponent<Animation>()["Ask Help"].weight > 0.9f);
        Assert.NotNull(wait.baloonCreate);
        Assert.True(wait.baloonCreate.activeSelf);
        // The cat has stayed within 0.3 of x -4, playing Ask Help at over 0.9 weight.
        Assert.True(Mathf.Abs(cat.transform.position.x + 4f) < 0.3f);

        // At x -9 the player is in the follow area: the cat is released, the generator is switched
        // off and the cat follows past x -5.5.
        Move(player, -9f);
        Run(150);
        Assert.False(wait.dontMove);
        Assert.False(wait.baloonCreate.activeSelf);
        Assert.True(cat.transform.position.x < -5.5f);
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressRulePickingAi : ProgressRuleWorld
{
    [Fact]
    public void AnArmedEnemyKeepsItsPickRequestUntilItArrivesBesideTheCat()
    {
        GameObject cat = null, foe = null;
        PickUpAI ai = null;
        MovementAI move = null;
        Engine.Build(() =>
        {
            Level(-10f);
            cat = LevelProps.Cat(new Vector3(2f, 0f, 0f), 0);
            foe = Enemy(new Vector3(8f, 0f, 0f));
            // MovementAI and PickUpAI go on the object that carries SideMovement.
            GameObject brain = foe.GetComponentInChildren<SideMovement>().gameObject;
            move = brain.AddComponent<MovementAI>();
            move.enableMovement = false;                          // idle until armed
            // A far target of 100, to be replaced once picking is armed.
            move.targetPosition = new Vector3(100f, 0f, 0f);
            ai = brain.AddComponent<PickUpAI>();
            ai.pickUpRigidbody = foe.GetComponentInChildren<PickUpRigidbody>();
            ai.pickupDistance = 0.8f;
        });
        Run(30);
        // Arms picking against the cat's pickable.
        ai.EnablePicking(cat.GetComponentInChildren<PickableRigidbody>().transform);
        Run(30);
        Assert.True(ai.enablePicking);
        Assert.True(move.enableMovement);
        // The target becomes 2.8: the cat's x of 2 plus pickupDistance 0.8, on the side the rat
        // comes from.
        Assert.Equal(2.8f, move.targetPosition.x, 3);
        // The rat is already moving, away from its start at 8.
        Assert.True(foe.transform.position.x < 7f);
        Run(60);
        // Sixty frames later it has arrived and the request is cleared.
        Assert.False(ai.enablePicking);
        Assert.Empty(Engine.Errors);
    }

    // MovementAI with keepEnemyDist: an enemy within its distance sends the character away from it.
    [Fact]
    public void ACharacterKeepingItsDistanceWalksAwayFromTheEnemy()
    {
        GameObject foe = null;
        MovementAI move = null;
        Engine.Build(() =>
        {
            Level(-10f);
            foe = Enemy(new Vector3(8f, 0f, 0f));
            move = foe.GetComponentInChildren<SideMovement>().gameObject.AddComponent<MovementAI>();
            move.keepEnemyDist = true;
            move.enableMovement = true;
            move.targetPosition = new Vector3(8f, 0f, 0f);
            // EnemyKeepDistance at x 7, one unit from the rat at 8, on its -x side.
            LevelProps.Obj("Lit Fuse", new Vector3(7f, 0f, 0f), null).AddComponent<EnemyKeepDistance>();
        });
        Run(5);
        Assert.True(move.keepingDist);
        // Within five frames the target moves past 10, away from the fuse.
        Assert.True(move.targetPosition.x > 10f, "target " + move.targetPosition.x);
        Run(120);
        // And the rat itself walks past 9.5.
        Assert.True(foe.transform.position.x > 9.5f, "at " + foe.transform.position.x);
        Assert.Empty(Engine.Errors);
    }
}

public class ProgressRuleZerkyCats : ProgressWorld
{
    [Fact]
    public void OnlyCatsInsideTheRaysCountAsSavedAndAnEarlierRescueIsKept()
    {
        HoldGlobalValues global = null;
        EndLevelMachine machine = null;
        Engine.Build(() =>
        {
            Level(0f);
            // Carried(3) returns the global values; slot 3 of the saved flags is the one this
            // machine fills, and cat three is marked saved beforehand.
            global = Carried(3);
            global.catThreeSaved[3] = true;
            LevelProps.CatsHud();
            machine = LevelProps.EndMachine(new Vector3(0.5f, 0f, 0f));
            // Cats numbered 0, 1 and 2 at x -2.5, 12 and 20; only the first is near the machine at
            // 0.5.
            LevelProps.Cat(new Vector3(-2.5f, 0f, 0f), 0);
            LevelProps.Cat(new Vector3(12f, 0f, 0f), 1);
            LevelProps.Cat(new Vector3(20f, 0f, 0f), 2);
        });
        Engine.RegisterScene("Island", () => { });
        Run(30);
        Assert.Equal(1, machine.zerkyRays.zerkiesInRange);
        // B presses the machine.
        Hold(10, "z");
        Run(20);
        Assert.True(machine.pressed);
        // Cat 0 sets catOneSaved[3], cat 1 out of range leaves catTwoSaved false, the earlier
        // catThreeSaved stays true and slot 2 is untouched.
        Assert.True(global.catOneSaved[3]);
        Assert.False(global.catTwoSaved[3]);
        Assert.True(global.catThreeSaved[3]);
        Assert.False(global.catOneSaved[2]);
        // Ray 0 has an end for the cat in range; ray 1 has none.
        Assert.NotNull(machine.zerkyRays.rays[0].rayMesh.end);
        Assert.Null(machine.zerkyRays.rays[1].rayMesh.end);
    }
}

public class ProgressRulePlates : ProgressRuleWorld
{
    static Trigger Plate(float x, bool unstep)
    {
        GameObject go = LevelProps.Obj("Pressure Plate", new Vector3(x, 0f, 0f), null);
        Trigger plate = go.AddComponent<Trigger>();
        // Only objects tagged Player step on the plate.
        plate.tagList = new[] { "Player" };
        // Bounds of size 2 centred on the plate span one unit to each side of it.
        plate.bounds = new Bounds(Vector3.zero, new Vector3(2f, 2f, 2f));
        // enableUnstep lets the plate rise again when left.
        plate.enableUnstep = unstep;
        plate.slabSound = Common.Sound("Slab", go.transform);
        return plate;
    }

    static Gate GateOn(Trigger plate)
    {
        // The gate at x 8 with 1 s open and close clips, blending at speed 5.
        GameObject go = LevelProps.Obj("Gate", new Vector3(8f, 0f, 0f), null);
        Animation anim = go.AddComponent<Animation>();
        Gate gate = go.AddComponent<Gate>();
        gate.openClip = LevelProps.Clip(anim, "Gate Open", 1f);
        gate.closeClip = LevelProps.Clip(anim, "Gate Close", 1f);
        gate.clipBlendWeight.speed = 5f;
        gate.slabTrigger = plate;
        return gate;
    }

    [Fact]
    public void StandingOnThePlateOpensTheGateAndChangesTheWeightAndSteppingOffClosesIt()
    {
        GameObject player = null;
        Trigger plate = null;
        Gate gate = null;
        Rigidbody crate = null;
        Engine.Build(() =>
        {
            player = Level(0f);
            plate = Plate(3f, true);
            gate = GateOn(plate);
            GameObject box = LevelProps.Obj("Crate", new Vector3(-6f, 0.5f, 0f), null);
            crate = box.AddComponent<Rigidbody>();
            box.AddComponent<BoxCollider>();
            // SlabChangeWeight sets the crate's mass to 5 when the plate is pressed.
            SlabChangeWeight weight = box.AddComponent<SlabChangeWeight>();
            weight.slab = plate;
            weight.rb = crate;
            weight.newWeight = 5f;
        });
        Run(30);
        Assert.False(plate.stepped.current);
        Assert.Equal(0f, gate.animationTime);
        Move(player, 3f);
        Run(30);
        Assert.True(plate.stepped.current);
        Assert.Equal(5f, crate.mass);
        // A mass put back to 1 stays 1 afterwards, so the change happens once, on the press.
        crate.mass = 1f;
        Run(150);
        // After 150 frames the gate is fully open.
        Assert.Equal(1f, gate.animationTime);
        Assert.True(gate.GetComponent<Animation>()["Gate Open"].weight > 0.9f);
        Assert.Equal(1f, crate.mass);

        // At x -2 the player is off the plate, which unsteps and closes the gate.
        Move(player, -2f);
        Run(60);
        Assert.False(plate.stepped.current);
        Assert.Equal(0f, gate.animationTime);
        Assert.True(gate.GetComponent<Animation>()["Gate Close"].weight > 0.9f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ABriefStepDoesNotFireAndAFiredPlateWithoutUnstepStaysDownForEveryGatePlate()
    {
        GameObject player = null;
        Trigger plate = null, other = null;
        Gate gate = null;
        Engine.Build(() =>
        {
            player = Level(0f);
            plate = Plate(3f, false);
            other = Plate(-3f, false);
            // A gate with no single trigger, watching both plates through slabTriggerMultiple.
            gate = GateOn(null);
            gate.slabTriggerMultiple = new[] { plate, other };
        });
        Run(10);
        // Ten frames on the plate are too short: stepTime falls back to 0 and nothing fires.
        Move(player, 3f);
        Run(10);
        Move(player, 0f);
        Run(30);
        Assert.False(plate.stepped.current);
        Assert.Equal(0f, plate.stepTime);

        // Thirty frames fire it; without unstep the plate stays down after the player leaves.
        Move(player, 3f);
        Run(30);
        Move(player, 0f);
        Run(30);
        Assert.True(plate.stepped.current);
        Assert.Equal(0f, gate.animationTimeTarget);   // the other plate is still up
        // Pressing the other plate completes the set, and the gate opens.
        Move(player, -3f);
        Run(30);
        Move(player, 0f);
        Run(150);
        Assert.True(other.stepped.current);
        Assert.Equal(1f, gate.animationTime);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AWeightRaisesBackToItsHeightWhileItsPlateIsPressedAndHangsThere()
    {
        GameObject player = null;
        Trigger plate = null;
        RaiseBackObject raise = null;
        Engine.Build(() =>
        {
            player = Level(0f);
            plate = Plate(3f, true);
            GameObject weight = LevelProps.Obj("Weight", new Vector3(6f, 3f, 0f), null);
            Rigidbody rb = weight.AddComponent<Rigidbody>();
            // Only y may move; the weight falls from y 3.
            rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation;
            weight.AddComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            (LevelProps.Obj("Ground Sensor", weight.transform.position, weight.transform)).AddComponent<p>().rayOriginOffset = 0.5f;
            raise = weight.AddComponent<RaiseBackObject>();
            raise.raiseOnSlabPress = true;
            // The offset (-3, -3, 0) from the weight at (6, 3, 0) lands on the plate at (3, 0, 0);
            // slabRaise is asserted to be that plate.
            raise.getSlabBounds = new Bounds(new Vector3(-3f, -3f, 0f), new Vector3(2f, 2f, 2f));
            raise.raiseSound = Common.Sound("Raise", weight.transform);
        });
        Run(120);
        Assert.Same(plate, raise.slabRaise);
        // Before the press the weight has fallen below y 1.
        Assert.True(raise.transform.position.y < 1f);
        Move(player, 3f);
        // Pressed for 300 frames, it rises back above 2.9 and hangs there with gravity off.
        Run(300);
        Assert.False(raise.raiseBack);
        Assert.False(raise.GetComponent<Rigidbody>().useGravity);
        Assert.True(raise.transform.position.y > 2.9f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BoundsSendTheirMessageOnceWhenThePlayerEnters()
    {
        GameObject player = null;
        DropCollectibles drop = null;
        BoundsSendMsg send = null;
        Engine.Build(() =>
        {
            player = Level(0f);
            drop = (LevelProps.Obj("Foe", new Vector3(10f, 0f, 0f), null)).AddComponent<DropCollectibles>();
            send = (LevelProps.Obj("Send Bounds", new Vector3(5f, 0f, 0f), null)).AddComponent<BoundsSendMsg>();
            // Bounds 2 wide around x 5, from 4 to 6.
            send.bounds = new Bounds(Vector3.zero, new Vector3(2f, 4f, 4f));
            send.tgtObj = drop.gameObject;
            // The message sent to the DropCollectibles object, which makes it drop a Wings potion.
            send.msg = "GiveWingsPotion";
        });
        Run(20);
        Assert.False(send.sent);
        Assert.False(drop.isPotion);
        Move(player, 5f);
        Run(5);
        Assert.True(send.sent);
        Assert.True(drop.isPotion);
        Assert.Equal(PotionType.Wings, drop.potionType);
        // With the type reset, leaving and re-entering must not send the message again.
        drop.potionType = PotionType.HealthPotion;
        Move(player, 0f);
        Run(5);
        Move(player, 5f);
        Run(5);
        Assert.Equal(PotionType.HealthPotion, drop.potionType);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TheKeyBalloonSpeaksAtTheDoorOnlyOnceAnAreaNamesThatDoor()
    {
        SpeakBaloonAnimate bal = null;
        SpeakBal_Key key = null;
        GameObject area = null;
        Engine.Build(() =>
        {
            Level(0f);
            Carried(1);
            // The door at x -1.2 is named "Door K"; after 60 frames the key reads its doorName as
            // "Castle Door".
            LevelProps.Door(new Vector3(-1.2f, 0f, 0f), "Door K");
            GameObject go = LevelProps.Obj("Key Balloon", new Vector3(0f, 2f, 0f), null);
            bal = Balloon(go);
            key = go.AddComponent<SpeakBal_Key>();
            area = LevelProps.Obj("Name Area", new Vector3(30f, 0f, 0f), null);
            SpeakBal_Key_SetName setName = area.AddComponent<SpeakBal_Key_SetName>();
            // 3-unit bounds at x 30, far from the player.
            setName.bounds = new Bounds(Vector3.zero, new Vector3(3f, 3f, 3f));
            setName.doorName = "Door";
        });
        Run(60);
        Assert.NotNull(key.door);
        Assert.Equal("Castle Door", key.doorName);
        Assert.False(bal.playEnabled);
        // Spoke under 0.1 s means the balloon has not spoken yet.
        Assert.True(Spoke(bal) < 0.1f);

        // Moving the area to the origin puts the player inside it; doorName becomes "Door" and the
        // balloon starts speaking.
        area.transform.position = Vector3.zero;
        Run(30);
        Assert.Equal("Door", key.doorName);
        Assert.True(bal.playEnabled);
        Assert.True(Spoke(bal) > 1f);
        Assert.Empty(Engine.Errors);
    }
}
