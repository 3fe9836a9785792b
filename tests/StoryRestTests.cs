// J06, J07, J23, J26 parts the story and enemy tests do not reach: the intro's stages in order,
// the bands, the hints, the level 1 cat, the entry, the bat, projectiles, the jar and the boss.
using System; using System.Linq; using UnityEngine; using Xunit; using Object = UnityEngine.Object;

public abstract class StoryRestWorld : World
{
  /// <summary>
  /// Forwards to LevelScene.Part, so every test here builds named children with the same helper the
  /// level scenes use.
  /// </summary>
  protected static GameObject Part(GameObject parent, string name, params Type[] types) { return LevelScene.Part(parent, name, types); }

  /// <summary>
  /// Creates an empty clip of the given length and registers it on anim under the same name. Tests
  /// can then read anim[name] (the level 1 cat test reads the weight of "ask help") and also hand
  /// the returned clip to components that take an AnimationClip.
  /// </summary>
  protected static AnimationClip Clip(Animation anim, string name, float length = 0.3f)
  {
    var c = new AnimationClip { name = name, length = length };
    anim.AddClip(c, name);
    return c;
  }

  // A hint balloon: its TriggerAnimation deletes it on the next timed play once told to.
  protected static GameObject Balloon(string name)
  {
    // The balloon is built through Engine.Asset so it can serve as a prefab. Its live instances
    // carry the "(Clone)" suffix that instantiation adds, which is what Count and Hints look for.
    return Engine.Asset(() =>
    {
      var b = new GameObject(name, typeof(Parent));
      var t = Part(b, "Pop");
      var ta = t.AddComponent<TriggerAnimation>();
      ta.animationClip = Clip(t.AddComponent<Animation>(), "pop", 0.2f);
      // useTimer hands the pop to playTimer. Its every of 0.2 equals the 0.2 second pop clip, so
      // one timed play covers one whole pop.
      ta.useTimer = true; ta.playTimer.every = 0.2f;
      return b;
    });
  }

  /// <summary>
  /// z is always 0, so every point built with V lies in the same play plane as the level.
  /// </summary>
  protected static Vector3 V(float x, float y) { return new Vector3(x, y, 0); }

  protected static GameObject Obj(string name, Transform parent = null, Vector3 at = default) { return Common.Obj(name, parent, at); }

  /// <summary>
  /// Makes a root object at the given point and returns only the new component, which is the handle
  /// most setups keep.
  /// </summary>
  protected static T Add<T>(string name, Vector3 at = default) where T : Component { return Obj(name, null, at).AddComponent<T>(); }

  /// <summary>
  /// Checks c before each round and runs 5 frames only while it holds, for at most n rounds (300
  /// frames by default). If c is false at the start, no frames run at all. The loop never fails on
  /// its own, so every call is followed by an assert on the same condition.
  /// </summary>
  protected static void While(Func<bool> c, int n = 60) { for (int i = 0; i < n && c(); i++) Run(5); }

  protected static int Count(string name) { return Object.FindObjectsOfType<Transform>().Count(t => t.name == name); }

  protected static void Clean()
  {
    // Each error is reduced to its type, message and stack trace, and Distinct folds an error
    // repeated every frame into one entry. The joined text becomes the assert message, so a
    // failure prints all the errors, and an empty join means none were recorded.
    string errors = string.Join("\n", Engine.Errors.Select(e => e.GetType().Name + ": " + e.Message + e.StackTrace).Distinct());
    Assert.True(errors == "", errors);
  }

  /// <summary>
  /// Makes a trigger box whose size is the full extent. For example, Area at V(-10, 0) with size
  /// (2, 4, 4) spans x -11 to -9 and y -2 to 2.
  /// </summary>
  protected static BoxCollider Area(string name, Vector3 center, Vector3 size)
  {
    var box = Obj(name, null, center).AddComponent<BoxCollider>();
    box.isTrigger = true; box.size = size;
    return box;
  }
}

public class StoryRestPrologueTests : StoryRestWorld
{
  /// <summary>
  /// Returns the live clone count of each named hint, comma joined in argument order. For example,
  /// "1,0" from Hints("Save", "Attack") means one save balloon and no attack balloon.
  /// </summary>
  static string Hints(params string[] n) { return string.Join(",", n.Select(h => Count(h + " Hint(Clone)"))); }

  [Fact]
  public void TutorialHintsComeInTheirAreasAndGoWhenDoneOrLeft()
  {
    // These are filled inside the setup callback so the test body can wake the sleeper, save the
    // checkpoint and move the bat after the level is built.
    TutorialControl_LVL1 tut = null; ProsperoWakeUp wake = null; CheckpointMachine cp = null; GameObject bat = null;
    GameObject player = Level(Vector3.zero, false, p =>
    {
      wake = Part(p, "Wake Up").AddComponent<ProsperoWakeUp>();
      wake.enabled = false; // the sleeper stays asleep until the test wakes it
      tut = Add<TutorialControl_LVL1>("Tutorial"); tut.baloon_WakeUp_Prefab = Balloon("Wake Hint");
      tut.baloon_wakeUp_Pos = Obj("Wake Pos").transform; tut.wakeUpHintDelay = 1f;
      tut.waitForCatsArea = Area("Cats Area", V(-10, 0), new Vector3(2, 4, 4));
      tut.waitForCatsBaloonPrefab = Balloon("Cats Hint"); tut.waitForCatsPos = Obj("Cats Pos").transform;
      tut.saveArea = Area("Save Area", V(0, 1), new Vector3(3, 4, 4)); tut.baloon_Save_Prefab = Balloon("Save Hint");
      // The checkpoint at x 30 is far from the player. The test marks it saved by hand instead of
      // reaching it.
      tut.baloon_Save_Pos = Obj("Save Pos").transform; cp = Add<CheckpointMachine>("Checkpoint", V(30, 0));
      tut.checkPoint = cp; tut.beforeBridgeCatsArea = Area("Bridge Area", V(20, 0), Vector3.one);
      tut.catWaitArea = Area("Wait Area", V(20, 0), Vector3.one);
      tut.chest_RequiredPlayerArea = Area("Chest Area", V(20, 0), Vector3.one);
      // The bat starts at (3, 1) near the player, and GetFatBat hands it to the tutorial. Moving
      // it to x 20 later is what ends the attack hint.
      tut.baloon_Attack_Prefab = Balloon("Attack Hint"); bat = Obj("Fat Bat", null, V(3, 1)); tut.GetFatBat(bat);
    });
    // After 30 frames the player at the origin stands inside the save area, which spans x -1.5 to
    // 1.5, and is far from the cats area at x -10. So only the save and attack balloons show,
    // while the wake hint still waits out its wakeUpHintDelay.
    Run(30);
    Assert.Equal("1,1,0,0", Hints("Save", "Attack", "Wake", "Cats"));
    Run(60);
    Assert.Equal("1", Hints("Wake"));
    // Waking the sleeper, saving the checkpoint and moving the bat away together must remove the
    // wake, save and attack balloons within 30 frames.
    wake.wokenUp = true; cp.saved = true; bat.transform.position = V(20, 1);
    Run(30);
    Assert.Equal("0,0,0", Hints("Wake", "Save", "Attack"));
    // x -10 is the centre of the cats area, so this is the first position that can raise the cats
    // hint.
    player.transform.position = V(-10, 0);
    Run(10);
    Assert.Equal("1", Hints("Cats"));
    // The origin is outside the cats area but inside the save area. The cats hint goes because its
    // area was left, and the save hint stays away because the checkpoint is saved.
    player.transform.position = Vector3.zero;
    Run(30);
    Assert.Equal("0,0", Hints("Cats", "Save")); // saved: no more save hint
    Clean();
  }

  [Fact]
  public void KeyInHandShowsTheInventoryHintUntilDropped()
  {
    TutorialControl_LVL2 tut = null; PickableRigidbody key = null;
    Level(Vector3.zero, false, p =>
    {
      tut = Add<TutorialControl_LVL2>("Tutorial"); tut.baloon_Inventory_Prefab = Balloon("Inventory Hint");
      GameObject k = Obj("Key", null, V(-0.8f, 0.3f));
      // The key needs a Rigidbody next to PickableRigidbody to be picked up. GetKey registers this
      // very key with the tutorial.
      k.AddComponent<Rigidbody>(); key = k.AddComponent<PickableRigidbody>(); tut.GetKey(k);
    });
    Hold(3, "right"); // face the key (screen right is -x)
    Run(10);
    // Facing the key is not enough; the inventory hint waits for the key to be held.
    Assert.Equal(0, Count("Inventory Hint(Clone)"));
    // Holding x picks up the key in front of the player, which should raise exactly one inventory
    // hint.
    Hold(2, "x");
    Run(30);
    Assert.Equal(1, Count("Inventory Hint(Clone)"));
    Hold(2, "x"); // thrown away
    Run(30);
    Assert.Equal(0, Count("Inventory Hint(Clone)"));
    Clean();
  }

  [Fact]
  public void Level1CatAsksForHelpThenLeadsThePlayerAndFollowsPastTheLeadPoint()
  {
    CatNPCLevel1 npc = null; GameObject cat = null;
    GameObject help = Balloon("Help Hint");
    // The cat loads its help balloon by resource path. The path is registered to a generator whose
    // prefab is the Help Hint balloon, so the lookup yields a real object.
    Engine.RegisterResource("Prefabs/GUI/Baloons/For Cat/Baloon Help Create_Cat", Engine.Asset(() => { var g = new GameObject("Help Create", typeof(PrefabGenerator)); g.GetComponent<PrefabGenerator>().prefab = help; return g; }));
    // The player starts at x 12 and the cat at x 6, so the player is 6 away, beyond
    // startLeadingDistance 3, and the cat only waits and asks for help.
    GameObject player = Level(V(12, 0), false, p =>
    {
      cat = LevelProps.Cat(V(6, 0), 0); LevelProps.Companion(cat);
      var party = Part(cat, "Party", typeof(CharacterParty), typeof(PlayLoopAnimation)).GetComponent<CharacterParty>();
      party.partyAnimation = party.GetComponent<PlayLoopAnimation>();
      party.partyAnimation.loopAnimation = Clip(cat.GetComponent<Animation>(), "party");
      Part(cat, "Wait", typeof(WaitForProspero)).GetComponent<WaitForProspero>().askHelpAnim = Clip(cat.GetComponent<Animation>(), "wait help");
      Part(cat, "Face", typeof(FaceAnim)); npc = Add<CatNPCLevel1>("Cat NPC", V(6, 0));
      var anim = cat.GetComponent<Animation>();
      npc.idleAnim = Clip(anim, "idle npc"); npc.askHelpAnimation = Clip(anim, "ask help");
      // leadUntilXPosition 0 makes the cat lead towards negative x. comeBackDistance 6 is larger
      // than the 2 that the loop below keeps between cat and player.
      npc.blendSpeed = 5; npc.startLeadingDistance = 3; npc.leadDistance = 4; npc.comeBackDistance = 6;
      npc.askHelpWaitTime = 1; npc.leadUntilXPosition = 0; npc.followProsperoDistance = 2;
    }, 80f);
    Run(30);
    Assert.Equal(CatLVL1NPC_Stages.WaitingProspero, npc.currentStage);
    // A weight of exactly 1 shows the blend (blendSpeed 5) has fully reached the ask-help clip
    // while waiting.
    Assert.Equal(1f, cat.GetComponent<Animation>()["ask help"].weight);
    // x 8 is 2 from the cat, inside startLeadingDistance 3, which is expected to switch the cat to
    // leading within 5 frames.
    player.transform.position = V(8, 0);
    Run(5);
    Assert.Equal(CatLVL1NPC_Stages.LeadingProspero, npc.currentStage);
    // The first lead target already lies at or left of x 4, with a little float tolerance: the
    // lead heads away from the player towards x 0.
    Assert.True(npc.movementAI.targetPosition.x <= 4.01f);
    // Keeps the player 2 to the right of the cat, close enough that the cat does not turn back,
    // for up to 40 rounds of 15 frames, or until the stage changes.
    for (int i = 0; i < 40 && npc.currentStage == CatLVL1NPC_Stages.LeadingProspero; i++)
    {
      player.transform.position = V(cat.transform.position.x + 2, 0);
      Run(15);
    }
    // Leading must have carried the cat past leadUntilXPosition 0 before the stage changed.
    Assert.True(cat.transform.position.x < 0);
    Run(120);
    Assert.Equal(CatLVL1NPC_Stages.NoAction, npc.currentStage);
    // After leading, the cat rests in NoAction and its WaitForProspero follower takes over.
    Assert.True(npc.wProspero.enabled);
    Clean();
  }

  [Fact]
  public void WakingFadesTheSleepSignsAndOpenDoorLetsItsBalloonSpeak()
  {
    ProsperoWakeUp wake = null; GameObject zs = null; FadeOut fade = null; Renderer pad = null;
    LVL1SpeakBal_Door bal = null; OpenDoor door = null;
    Level(Vector3.zero, false, p =>
    {
      wake = Part(p, "Wake Up").AddComponent<ProsperoWakeUp>(); wake.enabled = false; zs = Common.Art("Sleeping Zs");
      zs.AddComponent<LVL1SleepingZs>(); pad = Common.Art("Pad Art").GetComponent<Renderer>();
      // The pad material starts fully white so its alpha can be read as the fade progresses.
      pad.material.color = Color.white; fade = Add<FadeOut>("Pad Fade");
      fade.fadeOutObjects = new[] { pad };
      // With showTime 1 and fadeOutTime 1, the pad is expected to stay opaque at frame 60 and to
      // be below 0.1 alpha by frame 180. The OpenDoor starts disabled so only the test opens it.
      fade.showTime = 1; fade.fadeOutTime = 1; door = Add<OpenDoor>("Door"); door.enabled = false;
      bal = Add<LVL1SpeakBal_Door>("Door Balloon");
      var speak = bal.gameObject.AddComponent<SpeakBaloonAnimate>();
      speak.playEvery.every = 1; Part(bal.gameObject, "Play", typeof(PlayAnimation), typeof(ColorAnimation));
      bal.door = door;
    });
    Run(60);
    Assert.Equal(1f, pad.material.color.a, 2);
    Run(120);
    Assert.True(pad.material.color.a < 0.1f);
    wake.wokenUp = true;
    Run(60);
    // zs == null uses Unity's overloaded equality, which is true for a destroyed object, so this
    // checks that waking destroyed the sleep signs.
    Assert.True(zs == null);
    var speakBal = bal.GetComponent<SpeakBaloonAnimate>();
    speakBal.playEnabled = true;
    Run(2);
    Assert.False(speakBal.playEnabled); // shut while the door is closed
    // Opening the door at the current time should make the balloon schedule its next play
    // delayAfterDoor after openTime, to within three decimals.
    door.alreadyOpened = true; door.openTime = Time.time;
    Run(2);
    Assert.Equal(door.openTime + bal.delayAfterDoor, speakBal.playEvery.next, 3);
    Clean();
  }

  [Fact]
  public void EnteringPlayerWalksInUntilItsFinalSpotAndCancelStopsIt()
  {
    ProsperoEnterLevel enter = null;
    GameObject player = Level(V(10, 0), false, p =>
    {
      enter = Part(p, "Enter Level").AddComponent<ProsperoEnterLevel>();
      // relative false makes the x values absolute. Starting at x 10, the player is expected to
      // walk in and stop between 0 and 3, around finalXPosition 2, with enterLevel cleared on
      // arrival.
      enter.relative = false; enter.enterXPos = 8; enter.finalXPosition = 2; enter.startTime = 0.2f;
    });
    Run(120);
    float x = player.transform.position.x;
    Assert.True(x < 3f && x > 0f);
    Assert.False(enter.enterLevel);
    // The player is put back at x 10 and the walk is cancelled. It must then stay above 9 instead
    // of walking in again.
    player.transform.position = V(10, 0); enter.CancelEnterLevel();
    Run(60);
    Assert.True(player.transform.position.x > 9f);
    Clean();
  }

  [Fact]
  public void PreviewLocationHidesAndHoldsThePlayerThenPutsItBackAndSendBackReturnsAnObject()
  {
    PlayerCameraLocation loc = null; SendObjectBack back = null; Transform rock = null;
    GameObject player = Level(V(1, 0), false, p =>
    {
      // MaxRigidbodyDeltaPos and a SkinnedMeshRenderer child are added because the preview works
      // on them; the assert on sMesh below reads that skin.
      p.AddComponent<MaxRigidbodyDeltaPos>(); Part(p, "Skin", typeof(SkinnedMeshRenderer));
      loc = Add<PlayerCameraLocation>("Preview", V(20, 0));
      // The preview puts the player at its own position plus location: (20, 0) + (0, 5) gives the
      // asserted (20, 5).
      loc.location = V(0, 5); loc.zoom = 7; loc.getTimer.every = 0.1f; rock = Obj("Rock", null, V(-6, 0)).transform;
      back = Add<SendObjectBack>("Send Back", V(-6, 0));
      back.sendBackObject = rock; back.detectDistance = 1; back.delayTime = 1.6f;
      back.sendBackPosition = Obj("Back Spot", null, V(-20, 0)).transform;
    });
    Run(30);
    // Records x before the preview so the return can be checked. Setting showLocation.current
    // starts the preview.
    float at = player.transform.position.x; loc.showLocation.current = true;
    Run(30);
    Assert.Equal(V(20, 5), player.transform.position);
    // During the preview the player is held kinematic, its skin and Health child are hidden, and
    // the camera uses zoom 7.
    Assert.True(player.GetComponent<Rigidbody>().isKinematic);
    Assert.False(loc.sMesh.enabled);
    Assert.False(player.transform.Find("Health").gameObject.activeSelf);
    Assert.Equal(7f, loc.characterCamera.cameraLocationZoom);
    loc.showLocation.current = false;
    Run(2);
    // Clearing the flag should restore x within one decimal in just 2 frames, and set the location
    // zoom back to 0.
    Assert.Equal(at, player.transform.position.x, 1);
    Assert.True(player.transform.Find("Health").gameObject.activeSelf);
    Assert.Equal(0f, loc.characterCamera.cameraLocationZoom);
    // The rock at (-6, 0) lies within detectDistance 1 of the Send Back object at the same spot.
    // It is expected to stay put 20 frames into its 1.6 second delay, then be at the back spot x
    // -20 after 30 more.
    Run(20);
    Assert.Equal(-6f, rock.position.x); // waits out its delay
    Run(30);
    Assert.Equal(-20f, rock.position.x);
    Clean();
  }
}

public class StoryRestCreatureTests : StoryRestWorld
{
  // A hovering bat steered by WingedFlightAI, its BatAI one level below the root.
  static GameObject Bat(Vector3 at)
  {
    var root = Obj("Bat", null, at);
    var rb = root.AddComponent<Rigidbody>();
    // With gravity off and drag 2, the bat's height comes from the flight forces and its speed
    // falls off quickly between them.
    rb.useGravity = false; rb.drag = 2f;
    // Freezing z keeps the bat in the play plane, and freezing rotation stops physics from tipping
    // the root.
    rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
    root.AddComponent<SphereCollider>().radius = 0.3f;
    var anim = root.AddComponent<Animation>();
    var body = Part(root, "Body").transform;
    var flight = Part(root, "Flight").AddComponent<WingedFlight>();
    flight.rootRotation = body; flight.leftWingBone = Part(body.gameObject, "Left Wing").transform;
    flight.rightWingBone = Part(body.gameObject, "Right Wing").transform;
    flight.leftWingAnimation = Clip(anim, "left wing", 0.2f);
    flight.rightWingAnimation = Clip(anim, "right wing", 0.2f); flight.wingForce = 20f; flight.horizontalForce = 2f;
    Part(root, "Health", typeof(Health), typeof(Hurt)).GetComponent<Health>().health = 20f;
    Part(root, "Ground Sensor", typeof(p));
    Part(root, "Side Detection", typeof(SideDetection)).GetComponent<SideDetection>().IgnoreOwn();
    Part(root, "Controller Input", typeof(ControllerInput)).GetComponent<ControllerInput>().controllerType = ControllerType.Ai;
    var fly = Part(root, "Flight AI", typeof(WingedFlightAI)).GetComponent<WingedFlightAI>();
    // A curve flat at 1 from 0 to 100 keeps the help force scale the same at every distance up to
    // 100.
    fly.targetPosition = at; fly.constantForceHelp = 12f; fly.forceHelp_DistanceCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(100, 1));
    fly.faceTarget = true; fly.targetRange = 0.5f;
    // The patrol runs between the start point and 3 to its right.
    Part(root, "Patrol", typeof(PatrolAI)).GetComponent<PatrolAI>().points = new[] { at, at + V(3, 0) };
    Part(root, "Fly Away", typeof(FlyAwayAI)); Part(root, "Leg Grab", typeof(PickUpRigidbody));
    var ai = Part(root, "Bat AI", typeof(BatAI)).GetComponent<BatAI>();
    // getCatsTimer every 0.5 sets how often the bat rescans for cats. BatAI reads its Health
    // through ai.health rather than finding it itself.
    ai.health = root.GetComponentInChildren<Health>(); ai.getCatsTimer.every = 0.5f;
    return root;
  }

  [Fact]
  public void BatGoesForTheClosestFreeCatAndPatrolsAgainWhenItIsGone()
  {
    BatAI bat = null; GameObject near = null;
    Level(V(-15, 0), false, p =>
    {
      // The bat hovers at (4, 2.5). The free cat at x 2 is the one it should choose.
      bat = Bat(V(4, 2.5f)).GetComponentInChildren<BatAI>(); near = LevelProps.Cat(V(2, 0), 0);
      LevelProps.Cat(V(20, 0), 1); // beyond its detect range
      // The caged cat at x 4.5 is nearer to the bat's x 4 than the free cat at x 2. Choosing x 2
      // shows that caged cats are passed over.
      var caged = LevelProps.Cat(V(4.5f, 0), 2);
      caged.GetComponent<Caged>().isCaged = true;
    });
    Run(10);
    Assert.Equal(near.transform, bat.closestCatInRange);
    Assert.Equal(near.transform, bat.wingedFlightAI.targetTransform);
    Assert.False(bat.patrolAI.enablePatrol);
    bool reached = false;
    // Gives the bat up to 60 rounds of 5 frames to fly down into pick range of the chosen cat.
    for (int i = 0; i < 60 && !reached; i++) { Run(5); reached = bat.catInPickRange; }
    Assert.True(reached);
    // Once the target is destroyed, the next rescan should clear closestCatInRange and hand
    // control back to the patrol.
    Object.Destroy(near);
    Run(5);
    Assert.Null(bat.closestCatInRange);
    Assert.True(bat.patrolAI.enablePatrol);
    Clean();
  }

  [Fact]
  public void SweatDropArcsUpThenFallsAndAShotProjectileFliesFromItsStartAndResets()
  {
    Transform drop = null; Projectile shot = null;
    Engine.Build(() =>
    {
      var rp = Add<RandomProjectile>("Drop");
      // Equal minimum and maximum values remove the randomness: every launch is at 60 degrees and
      // speed 4. side -1 sends the drop towards negative x.
      rp.minAngle = rp.maxAngle = 60; rp.minVelocity = rp.maxVelocity = 4; rp.side = -1; drop = rp.transform;
      // Gravity is set but held off until shooting, so the shot must stay exactly at (0, 10) until
      // shoot is raised.
      shot = Add<Projectile>("Shot", V(0, 10)); shot.gravity = V(0, -10); shot.disableGravityUntilShooting = true;
      // shootSpeed (6, 0) is purely horizontal, so after firing x grows while gravity pulls y
      // below 10.
      shot.aimForwardVector = Vector3.forward; shot.upVector = Vector3.up; shot.shootSpeed = V(6, 0);
    });
    Run(12);
    Assert.True(drop.position.y > 0.2f && drop.position.x < -0.3f); // up, to its side
    Run(60);
    Assert.True(drop.position.y < -0.5f);
    Assert.Equal(V(0, 10), shot.transform.position); // held until shot
    shot.shoot = true;
    Run(30);
    Assert.True(shot.transform.position.x > 2f && shot.transform.position.y < 10f);
    // reset returns the shot to its start, within 0.2, in a single frame.
    shot.reset = true;
    Run(1);
    Assert.True(Vector3.Distance(shot.transform.position, V(0, 10)) < 0.2f);
    Clean();
  }
}

public class StoryRestJarTests : StoryRestWorld
{
  [Fact]
  public void OpenJarDrawsItsParticlesInAndWhenTheDragonDiesClearsThemAndFliesAway()
  {
    EvilJar_Magic jar = null; Rigidbody jarRB = null;
    Level(V(-8, 0), false, p =>
    {
      var music = Add<TriggerMusic>("Music");
      music.music = Common.Sound("Jar Music"); music.gameMusic = Common.Sound("Game Music");
      // The jar is one body carrying its pickup, squash, shake and acceleration components. The
      // magic component then reads them from its child.
      var body = new GameObject("Jar", typeof(Rigidbody), typeof(PickUpRigidbody), typeof(Squash), typeof(RigidbodyAccelerationInfo), typeof(SquashPhysics), typeof(ShakeRB));
      // Gravity is off so the jar stays at (3, 1) until the fly-away velocity moves it.
      body.transform.position = V(3, 1); jarRB = body.GetComponent<Rigidbody>(); jarRB.useGravity = false;
      // Pickup and shake start disabled so only the test's isPickingUp flag and the jar's own
      // logic drive them.
      body.GetComponent<PickUpRigidbody>().enabled = false; body.GetComponent<ShakeRB>().enabled = false;
      body.GetComponent<ShakeRB>().shakeTorqueCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.5f, 0f));
      var magic = Part(body, "Magic", typeof(AlphaControl));
      Part(magic, "Scare", typeof(SetFrameBounds)); Part(magic, "Lock Cam", typeof(StayInRoomArea));
      Part(magic, "Grav Point").tag = "Grav Point";
      jar = magic.AddComponent<EvilJar_Magic>(); jar.dragonDeadScream = Common.Sound("Scream", magic.transform);
      jar.flyAudio = Common.Sound("Fly", magic.transform);
      jar.enemyParticlePrefab = Engine.Asset(() => new GameObject("Jar Particle", typeof(Rigidbody), typeof(JarParticle), typeof(RenderQueue), typeof(p)));
      // Particles are emitted every 0.1 seconds, start 3 from the jar and are absorbed within 0.4.
      jar.emitEnemyTimer.every = 0.1f; jar.partStartDist = 3; jar.absorbDist = 0.4f;
      jar.flyEffect = Obj("Fly Effect"); jar.flyEffect.SetActive(false);
      jar.flyAwayDelay = 1; jar.flyAudioDelay = 0.2f; jar.alpha.speed = 5;
      // A curve flat at 5 makes the fly-away speed independent of time, so the velocity y can be
      // asserted as 5.
      jar.flyAwayVel = new AnimationCurve(new Keyframe(0f, 5f), new Keyframe(1f, 5f));
    });
    Run(10);
    jar.pRB.isPickingUp = true; // the lid goes on
    Run(90);
    Assert.True(jar.enableMagic.current);
    // While the magic is on, some particles live, but never more than 5 at a time.
    Assert.True(jar.particles.length > 0 && jar.particles.length <= 5);
    Run(300);
    Assert.True(jar.alpha.current > 0.9f);
    // The dragon's death must at once play the scream, empty the particle list and stop any new
    // emission.
    jar.dragonDead.current = true;
    Run(2);
    Assert.True(jar.dragonDeadScream.isPlaying);
    Assert.Equal(0, jar.particles.length);
    Run(5);
    Assert.Equal(0, Count("Jar Particle(Clone)")); // none emitted after the death
    // flyAwayDelay 1 keeps the fly effect off at first. It is on 60 frames later, and the fly
    // audio starts after its own flyAudioDelay.
    Assert.False(jar.flyEffect.activeSelf);
    Run(60);
    Assert.True(jar.flyEffect.activeSelf);
    Assert.Equal(5f, jarRB.velocity.y, 1);
    Run(20);
    Assert.True(jar.flyAudio.isPlaying);
    Clean();
  }

  [Fact]
  public void RatBossTurnsFromThePlayerToANearerCatGrabsItAndEatsIt()
  {
    RatBoss boss = null; GameObject cat = null; GameObject rat = null;
    Level(V(-3.5f, 0), false, p =>
    {
      // RatEnemy is disabled so that only the RatBoss decides where the rat goes.
      rat = LevelEnemies.Rat(V(1, 0)); rat.GetComponentInChildren<RatEnemy>().enabled = false;
      var ai = Part(rat, "Boss AI");
      boss = ai.AddComponent<RatBoss>();
      var anim = rat.GetComponent<Animation>();
      boss.angryAnim = Part(rat, "Angry", typeof(PlayStillAnimation)).GetComponent<PlayStillAnimation>();
      boss.angryAnim.stillAnimation = Clip(anim, "Angry", 0.2f);
      boss.eatCatAnim = Part(rat, "Eat", typeof(PlayStillAnimation)).GetComponent<PlayStillAnimation>();
      boss.eatCatAnim.stillAnimation = Clip(anim, "Eat", 1f);
      boss.waitingPlayerPosition = Part(ai, "Boss Wait").transform;
      boss.escapeLocation = new[] { Obj("Boss Escape").transform };
      // The rat at x 1 has the player at -3.5, 4.5 away, and the cat at 0, 1 away, inside
      // pickUpDistance 1.5. delayAttack 5 and focusOnPlayerDuration 1 decide how long it faces the
      // player.
      boss.attackDistance = 3f; boss.delayAttack = 5f; boss.pickUpDistance = 1.5f; boss.focusOnPlayerDuration = 1f;
      boss.eatCatPrefab = Engine.Asset(() => new GameObject("Cat Eaten"));
      rat.GetComponentInChildren<PickUpRigidbody>().pickableDistance = 1.5f; // its reach over the cat it leans on
      cat = LevelProps.Cat(V(0, 0), 0);
    });
    Run(60);
    Assert.Equal(RatBoss_Stages.AttackingPlayer, boss.currentStage);
    // Allows up to 40 rounds of 5 frames for the boss to give up on the player and go for the cat.
    While(() => boss.currentStage != RatBoss_Stages.StealingCat, 40);
    Assert.Equal(RatBoss_Stages.StealingCat, boss.currentStage);
    Assert.Equal(cat.transform, boss.closestCat);
    While(() => !boss.hasTheCat.current);
    Assert.True(boss.hasTheCat.current);
    // cat != null uses Unity's overloaded equality, so the loop ends once the eaten cat is
    // destroyed.
    While(() => cat != null);
    Assert.True(cat == null);
    Assert.Equal(1, Count("Cat Eaten(Clone)"));
    // disableEatingCatUntil must be no older than one second, so the cooldown was set when the cat
    // was eaten.
    Assert.True(boss.disableEatingCatUntil > Time.time - 1f);
    Clean();
  }
}

public class StoryRestIntroTests : StoryRestWorld
{
  /// <summary>
  /// Gives each still its own Animation with one clip of the given length. Every caller passes a
  /// freshly made object as the owner.
  /// </summary>
  static PlayStillAnimation Still(GameObject owner, string name, float length)
  {
    var s = owner.AddComponent<PlayStillAnimation>();
    s.stillAnimation = Clip(owner.AddComponent<Animation>(), name, length);
    return s;
  }

  [Fact]
  public void UnskippedIntroRunsFromTheBumpToTheLidGlowAndTheJarsParticlesInOrder()
  {
    INTRO_Control intro = null; GameObject cat = null; CinematicBands bands = null;
    Level(V(-30, 0), false, p =>
    {
      // The bands are parented to the main camera, so their local positions are measured in camera
      // space.
      bands = Obj("Cinematic Bands", Camera.main.transform).AddComponent<CinematicBands>();
      bands.top = Obj("Top", bands.transform).transform; bands.bottom = Obj("Bottom", bands.transform).transform;
      Common.Spiral(); cat = LevelProps.Cat(V(-3, 0), 0);
      var movAI = Part(cat, "Movement AI", typeof(MovementAI)).GetComponent<MovementAI>();
      movAI.enableMovement = true;
      var catchB = Part(cat, "Catch Butterfly").AddComponent<CatchButterfly>();
      catchB.catchAnim = Still(catchB.gameObject, "catch", 0.3f);
      catchB.butterflyList = new[] { Obj("Butterfly", null, V(3, 0)).transform };
      // changeButterFly every 100 keeps the cat chasing the single butterfly at (3, 0), which
      // leads it into the jar.
      catchB.changeButterFly.every = 100;
      var cam = Add<IntroCameraPlayer>("Intro Camera");
      cam.changeTgt = new IntroCamPlayer_ChangeTarget[0]; cam.cameraZPos.speed = 5;
      cam.fChar = Object.FindObjectOfType<FollowCharacter>(); intro = Add<INTRO_Control>("Intro");
      intro.camPlayer = cam; intro.catchB = catchB;
      intro.sweat = Part(cat, "Sweat", typeof(SweatDropsParticles)).GetComponent<SweatDropsParticles>();
      intro.sweat.sweatDropPrefab = Engine.Asset(() => new GameObject("Sweat Drop", typeof(RandomProjectile)));
      intro.fAnim = Part(cat, "Face", typeof(FaceAnim)).GetComponent<FaceAnim>();
      // Two face animations with no frames fill the indexes the intro may play without drawing
      // anything.
      intro.fAnim.frameAnims = new[] { new UVOF_Anim { frames = new UVOF_Anim_Frame[0] }, new UVOF_Anim { frames = new UVOF_Anim_Frame[0] } };
      intro.collideForce = Add<ExplosionForce>("Bump Force"); intro.collideForce.pieces = new Rigidbody[0];
      intro.impactPrefab = Engine.Asset(() => new GameObject("Impact"));
      intro.impactSound = Common.Sound("Impact Sound"); intro.catBump = Still(Obj("Bump"), "bump", 0.3f);
      intro.catExclamation = Add<SpeakBaloonAnimate>("Cat Excl"); intro.catExclamation.enabled = false;
      // The rat's exclamation shares the cat's balloon, so any exclamation the intro raises lands
      // on one disabled object.
      intro.ratExcl = intro.catExclamation; intro.lid = Obj("Lid", null, V(-1, 0.3f));
      intro.lid.AddComponent<Rigidbody>(); intro.lidPickable = intro.lid.AddComponent<PickableRigidbody>();
      intro.catPickRB = cat.GetComponentInChildren<PickUpRigidbody>();
      intro.pickLidAnim = Still(Obj("Pick Lid"), "pick lid", 0.3f); intro.pickLidAnim.delay = 0.2f;
      intro.jarShake = Add<ShakeRB>("Jar"); intro.jarShake.enabled = false; intro.jarGlowControl.speed = 5;
      intro.jarGlowAlpha = Add<AlphaControl>("Jar Glow");
      // Short delays keep the scare and the zoom-out within a few seconds. zoomOutAfterGlowValue
      // 20 is the camera z target asserted later.
      intro.scareCatDelay = 0.5f; intro.ZoomeOutAfterGlowDelay = 0.5f; intro.zoomOutAfterGlowValue = 20;
      intro.emitEnemyTimer.every = 0.2f;
      intro.enemyParticlePrefab = Engine.Asset(() => new GameObject("Intro Particle", typeof(Rigidbody), typeof(JarParticle), typeof(p), typeof(Squash), typeof(MeshRenderer)));
      intro.pointSpeeds = new[] { Vector3.up, Vector3.left };
      // particlesLeft 3 caps the emission: exactly 3 particle clones are expected, with the
      // counter at 0.
      intro.emitPos = Obj("Emit", null, V(0, 1)).transform; intro.particlesLeft = 3;
      // Empty spawn lists let the intro run its emission without any extra scripted particles.
      intro.spawnParticlesID = new int[0]; intro.spawnParticles = new INTRO_Control_EnemyParticles[0];
      intro.jarSquashP = Add<SquashPhysics>("Jar Squash"); intro.jarSquashP.enabled = false;
      intro.jarSquashEffectCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
      intro.dragonParticleDelay = 100;
      // The final rat is far away and disabled, so it plays no part before the intro ends.
      var rat = Add<RatEnemy>("Rat", V(30, 0));
      rat.enabled = false; intro.finalRatAI = rat;
      intro.cloudsRenderer = Common.Art("Clouds").GetComponent<Renderer>();
      intro.finalCameraTarget = Obj("Final Camera Target").transform;
      intro.dragonLookAtTarget = Obj("Dragon Look").transform;
      intro.blueButterFlyRend = catchB.butterflyList[0].gameObject.AddComponent<MeshRenderer>();
    });
    Run(2);
    // The bands show from the start of the unskipped intro.
    Assert.True(bands.show);
    While(() => !intro.collide.current);
    Assert.True(intro.collide.current); // the cat chasing its butterfly ran into the jar
    Assert.False(intro.catchB.enabled);
    Assert.Equal(1, Count("Impact(Clone)"));
    // After the bump the cat must get close to the lid and pick it up. Picking it hides the blue
    // butterfly while the jar glow target is still 0.
    While(() => !intro.pickedLid);
    Assert.True(intro.gotCloseToLid);
    Assert.True(intro.pickedLid);
    Assert.False(intro.blueButterFlyRend.enabled);
    Assert.Equal(0f, intro.jarGlowControl.target);
    While(() => intro.jarGlowControl.target < 1);
    Assert.Equal(1f, intro.jarGlowControl.target); // stepped back: the open jar glows
    Assert.False(intro.zoomOutAfterGlow.current);
    // After the glow, ZoomeOutAfterGlowDelay passes before the zoom-out flag rises, and the same
    // step starts the emission.
    While(() => !intro.zoomOutAfterGlow.current);
    Assert.Equal(20f, intro.camPlayer.cameraZPos.target);
    Assert.True(intro.emitEnemy.current);
    Run(120);
    Assert.Equal(0, intro.particlesLeft);
    Assert.Equal(3, Count("Intro Particle(Clone)"));
    // Once all particles are out, the glow target drops back to 0 and the dragon particle step
    // begins.
    Assert.Equal(0f, intro.jarGlowControl.target);
    Assert.True(intro.emitDragonParticle.current);
    Clean();
  }

  [Fact]
  public void EndSceneShowsItsBandsAndHiddenBandsSlideOutAndSwitchOff()
  {
    CinematicBands bands = null;
    Level(Vector3.zero, false, p =>
    {
      bands = Obj("Cinematic Bands", Camera.main.transform).AddComponent<CinematicBands>();
      // The bands rest at y 1 and -1. Hiding slides them to 1.1 and -1.1, and then they are
      // switched off.
      bands.top = Obj("Top", bands.transform, V(0, 1)).transform;
      bands.bottom = Obj("Bottom", bands.transform, V(0, -1)).transform; Add<EndScene_Control>("End Scene");
    });
    Run(30);
    Assert.True(bands.show);
    Assert.True(bands.top.gameObject.activeSelf);
    Assert.Equal(1f, bands.top.localPosition.y, 2);
    // Hiding is asserted after 120 frames. Both the slide and the deactivation must be done by
    // then.
    bands.show = false;
    Run(120);
    Assert.Equal(1.1f, bands.top.localPosition.y, 2);
    Assert.Equal(-1.1f, bands.bottom.localPosition.y, 2);
    Assert.False(bands.top.gameObject.activeSelf);
    Assert.False(bands.bottom.gameObject.activeSelf);
    // Showing again reactivates the top band and returns it to y 1.
    bands.show = true;
    Run(60);
    Assert.True(bands.top.gameObject.activeSelf);
    Assert.Equal(1f, bands.top.localPosition.y, 2);
    Clean();
  }
}
