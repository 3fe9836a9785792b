// The player in the example's level (LevelScene.Ground/Player and LevelCommon): input and pad
// (J08), run/jump/crouch/look up (J09), attack (J10), pick up and throw (J11), health (J14), pause
// (J16), camera (J27); then the rules those jobs rest on.
using UnityEngine;
using Xunit;

public abstract class PlayerWorld : World
{
    protected GameObject player;
    protected ControllerInput input;

    /// <summary>The level's ground, player and common pieces, "Island" loadable; settles 30 frames.</summary>
    protected void Level(System.Action more = null)
    {
        Scenes.Register();
        // The extra builder is handed to Level as its callback; the kill-zone test shows that its
        // objects already take part in the 30 settling frames below.
        player = Level(Vector3.zero, false, p => more?.Invoke(), 100f);
        input = player.GetComponentInChildren<ControllerInput>();
        // Thirty frames let the player drop onto the ground and the components run their first
        // updates, so every test starts from a settled, standing character.
        Run(30);
    }

    /// <summary>A target for punches: a body whose child is tagged "Enemy", with Health and Hurt.</summary>
    protected static Health Dummy(Vector3 position, float health = 300f)
    {
        // The dummy root carries the physics body; its collider is raised half a unit so it sits
        // on the ground when placed at y 0.
        GameObject root = Make("Dummy", typeof(Rigidbody), typeof(BoxCollider));
        root.transform.position = position;
        root.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
        // The Enemy tag goes on a child; GameObject.Find locates that child by name so it can be
        // moved under the root.
        Make("Tag").tag = "Enemy";
        GameObject.Find("Tag").transform.SetParent(root.transform, false);
        GameObject h = Make("Health", typeof(Health), typeof(Hurt));
        h.transform.SetParent(root.transform, false);
        h.GetComponent<Health>().health = health;
        // With destroyOnDeath the kill-zone test expects the dummy's root body itself to be gone
        // once health runs out.
        h.GetComponent<Health>().destroyOnDeath = true;
        return h.GetComponent<Health>();
    }

    /// <summary>A crate that can be picked: a body with a PickableRigidbody child.</summary>
    protected static PickableRigidbody Crate(Vector3 position)
    {
        GameObject crate = Make("Crate", typeof(Rigidbody), typeof(BoxCollider));
        crate.transform.position = position;
        // A 0.6 cube; placed at y 0.3 in J11 it rests on the ground.
        crate.GetComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
        GameObject pick = Make("Pickable", typeof(PickableRigidbody));
        pick.transform.SetParent(crate.transform, false);
        pick.GetComponent<PickableRigidbody>().pickable = true;
        // The throw push, 100 along x and 100 up; J11 expects a thrown crate to land beyond x -2.
        pick.GetComponent<PickableRigidbody>().unPickShootForce = new Vector3(100f, 100f, 0f);
        return pick.GetComponent<PickableRigidbody>();
    }

    /// <summary>
    /// The first Health under the player; it starts at 100, as the kill-zone and damage-threshold
    /// tests assert.
    /// </summary>
    protected Health PlayerHealth => player.GetComponentInChildren<Health>();
}

public class PlayerJobTests : PlayerWorld
{
    [Fact]
    public void J08_KeysAndPadTouchReachTheController()
    {
        Level();
        // Keys stay held until removed; "x" is read as the A button.
        Engine.Keys.Add("x");
        Run(2);
        Assert.True(input.inputButtonA.pressed);
        // "left" drives the axis toward -1; "return" is Start, and ten frames of it may already
        // have toggled the pause, hence the three-way check below.
        Hold(10, "left", "return");
        Assert.True(input.inputAxis.current.x < -0.9f);
        Assert.True(input.startButton.down || input.startButton.pressed || Object.FindObjectOfType<Pause>().pause.current);

        // The A button on the pad, right of the buttons' centre (viewport 0.85, 0.2).
        Engine.Touching = true;
        // Viewport (0.9, 0.2) lies right of the pad's centre, so only A must register, not B.
        Engine.MousePosition = new Vector3(0.9f * Screen.width, 0.2f * Screen.height, 0f);
        Run(2);
        Assert.True(input.inputButtonA.pressed);
        Assert.False(input.inputButtonB.pressed);
        // Engine.Errors collects errors logged during the run; most tests end by requiring none.
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J09_ArrowsRunAndTurn_BJumps_DownCrouches_UpLooksUp()
    {
        Level();
        SideMovement side = player.GetComponentInChildren<SideMovement>();
        Hold(40, "right");
        // The camera looks toward -z, so the screen's right is world -x.
        Assert.Equal(1, side.currentSide);
        // Forty frames of "right" carry the player beyond x -2, that is along world -x.
        Assert.True(player.transform.position.x < -2f);
        Hold(40, "left");
        Assert.Equal(-1, side.currentSide);
        // Facing side -1 mirrors the character through a negative x scale on its root.
        Assert.True(player.transform.localScale.x < 0f);
        // Forty idle frames let the character stop before the jump.
        Run(40);
        // "z" is B; within 30 frames the player must be above y 1.
        Hold(10, "z");
        Run(20);
        Assert.True(player.transform.position.y > 1f);
        // Ninety frames to land before crouching.
        Run(90);
        Hold(10, "down");
        Assert.True(player.GetComponentInChildren<Crouch>().crouching.current);
        // Crouching shrinks the root capsule to a height of 1.1.
        Assert.Equal(1.1f, player.GetComponent<CapsuleCollider>().height);
        Hold(10, "up");
        Assert.True(player.GetComponentInChildren<LookUp>().lookingUp.current);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J09_AnAiCharacterRunsThroughTheSameCode()
    {
        GameObject cat = null;
        Level(() =>
        {
            // The cat is built inside Level's callback so it settles together with the player.
            cat = LevelScene.Player(new Vector3(5f, 0f, 0f));
            cat.tag = "Untagged";
            cat.GetComponentInChildren<ControllerInput>().controllerType = ControllerType.Ai;
        });
        // The AI's axis target (-1, 0) steers the cat while the keys held next must reach only the
        // player.
        cat.GetComponentInChildren<ControllerInput>().inputAxis.target = new Vector2(-1f, 0f);
        Hold(40, "right");
        Assert.Equal(-1, cat.GetComponentInChildren<SideMovement>().currentSide);
        // From x 5 the cat ends past 7, so an axis of -1 moves toward +x, as the "left" key does
        // for the player.
        Assert.True(cat.transform.position.x > 7f);
        Assert.True(player.transform.position.x < -2f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J10_APunchesAndHurtsWhatItHits()
    {
        Health dummy = null;
        // The dummy stands one unit toward the player's facing side, -x.
        Level(() => dummy = Dummy(new Vector3(-1f, 0f, 0f)));
        Hold(3, "x");
        Run(30);
        // One punch takes 300 down to 240, a hit of 60.
        Assert.Equal(240f, dummy.health);
        // The hit also knocks the body along -x, away from the player.
        Assert.True(dummy.transform.parent.GetComponent<Rigidbody>().velocity.x < 0f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J10_WithTheHatAThrowsAFireball()
    {
        Health dummy = null;
        // This dummy stands at x -2.5, farther out than the punch dummy at -1.
        Level(() => dummy = Dummy(new Vector3(-2.5f, 0f, 0f)));
        MeleeAttack attack = player.GetComponentInChildren<MeleeAttack>();
        attack.lockPunch = true;           // as WizardHat sets them
        attack.throwFireball = true;
        // With both flags set, pressing A spawns a Fireball within four frames.
        Hold(3, "x");
        Run(4);
        Assert.NotNull(Object.FindObjectOfType<Fireball>());
        Run(60);
        // The fireball takes 150 of the dummy's 300.
        Assert.Equal(150f, dummy.health);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J11_APicksTheNearest_AAgainThrows_TunePlaysOnce()
    {
        PickableRigidbody crate = null;
        TuneOnPick tune = null;
        Level(() =>
        {
            // The nearer crate at x -0.9 and a second at -3; the pick must take the nearer one.
            crate = Crate(new Vector3(-0.9f, 0.3f, 0f));
            Crate(new Vector3(-3f, 0.3f, 0f));
            // TuneOnPick with radius 0.5 centred on the near crate; its sound is kept from playing
            // at start so only the pick starts it.
            GameObject t = Make("Tune", typeof(TuneOnPick), typeof(PlayRandomSound), typeof(AudioSource));
            t.transform.position = crate.transform.position;
            tune = t.GetComponent<TuneOnPick>();
            tune.radius = 0.5f;
            tune.tune = t.GetComponent<PlayRandomSound>();
            tune.tune.playOnStart = false;
            tune.tune.soundList = new[] { t.GetComponent<AudioSource>() };
            // A 2 s clip, so the AudioSource is still playing 30 frames after the pick.
            t.GetComponent<AudioSource>().clip = AudioClip.Create("Tune", 2f);
        });
        PickUpRigidbody pick = player.GetComponentInChildren<PickUpRigidbody>();
        Hold(3, "x");
        Run(30);
        Assert.True(pick.isPickingUp);
        Assert.Same(crate, pick.pickedObject);
        Assert.True(tune.played);
        Assert.True(tune.GetComponent<AudioSource>().isPlaying);
        // A second A press while holding throws; the crate must end beyond x -2, having started
        // near -0.9.
        Hold(3, "x");
        Run(30);
        Assert.False(pick.isPickingUp);
        Assert.True(crate.transform.position.x < -2f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J14_HitHurts_HeartsShow_ZeroLoadsIsland()
    {
        Level();
        HealthGUI gui = Object.FindObjectOfType<HealthGUI>();
        // A drop from 100 to 60 in one frame is 40, above the 15 that the threshold test shows
        // does not hurt; either the hurt flag or a movement lock still running counts.
        PlayerHealth.health = 60f;
        Run(60);
        Assert.True(player.GetComponentInChildren<Hurt>().hurt.current || player.GetComponentInChildren<SideMovement>().disableMovementUntil > Time.time);
        // Health 60 of 100 leaves heart 3 empty (frame 4), heart 2 half full (frame 2) and heart 0
        // full.
        Assert.Equal(4, gui.frameGroups.currentFrame[3]);
        Assert.Equal(2, gui.frameGroups.currentFrame[2]);
        Assert.Equal(0, gui.frameGroups.currentFrame[0]);
        // Zero health hands the player over to Death.
        PlayerHealth.health = 0f;
        Run(2);
        Assert.NotNull(player);   // the player is not destroyed: Death ends the life
        // 240 frames for the level to load Island.
        Run(240);
        Assert.Equal("Island", Engine.ActiveScene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J14_KillZoneKillsAndADeadEnemyIsDestroyed()
    {
        GameObject body = null;
        Level(() =>
        {
            // A dummy of 50 health at x -5, the kill zone's centre; the zone spans x -6 to -4, so
            // the player at the origin stays outside it.
            body = Dummy(new Vector3(-5f, 0f, 0f), 50f).transform.parent.gameObject;
            // The probe is added during the build, so it is in place before the kill zone acts.
            body.AddComponent<CharacterDestroyProbe>();
            Make("Kill Zone", typeof(KillZone)).GetComponent<KillZone>().bounds = new Bounds(new Vector3(-5f, 0.5f, 0f), new Vector3(2f, 2f, 2f));
        });
        // Everything happens within Level's 30 settling frames, so no Run is needed before these
        // checks.
        Assert.True(CharacterDestroyProbe.Received);
        Assert.True(body == null);
        Assert.Equal(100f, PlayerHealth.health);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J16_StartPauses_AAsksGoBack_ALoadsIsland()
    {
        Level();
        Pause pause = Object.FindObjectOfType<Pause>();
        SideMovement side = player.GetComponentInChildren<SideMovement>();
        // Start pauses: SideMovement goes off while ControllerInput stays on, so Start and A can
        // still be read.
        Hold(3, "return");
        Assert.True(pause.pause.current);
        Assert.False(side.enabled);
        Assert.True(input.enabled);
        Vector3 at = player.transform.position;
        // Twenty frames of "right" while paused must leave the player exactly where it was.
        Hold(20, "right");
        Assert.Equal(at, player.transform.position);
        // A opens the go-back popup; the B press after it closes the popup without leaving the
        // pause.
        Hold(3, "x");
        Assert.True(pause.popup_GoBack);
        Hold(3, "z");                                 // B stays
        Assert.False(pause.popup_GoBack);
        Assert.True(pause.pause.current);
        // A opens the popup again, and the A two frames later confirms, loading Island.
        Hold(3, "x");
        Run(2);
        Hold(3, "x");
        Run(120);
        Assert.Equal("Island", Engine.ActiveScene);
    }

    [Fact]
    public void J16_StartAgainResumes()
    {
        Level();
        Pause pause = Object.FindObjectOfType<Pause>();
        Hold(3, "return");
        // Five frames between the two presses make the second one a fresh press.
        Run(5);
        Hold(3, "return");
        Assert.False(pause.pause.current);
        Assert.True(player.GetComponentInChildren<SideMovement>().enabled);
        // After resuming the body is dynamic again and 30 frames of running move it past x -1.
        Assert.False(player.GetComponent<Rigidbody>().isKinematic);
        Hold(30, "right");
        Assert.True(player.transform.position.x < -1f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J16_AScriptOffBeforeThePauseStaysOff_EvenOneThePauseKeepsRunning()
    {
        Level();
        Death death = player.GetComponent<Death>();
        // Death is switched off before the pause; resuming must not switch it back on, while
        // SideMovement, switched off by the pause itself, comes back.
        death.enabled = false;
        Hold(3, "return");
        Run(5);
        Hold(3, "return");
        Assert.False(death.enabled);
        Assert.True(player.GetComponentInChildren<SideMovement>().enabled);
    }

    [Fact]
    public void J27_CameraFollowsThePlayer_ShakeSettles()
    {
        Level();
        Camera cam = Camera.main;
        // 120 frames of running and 60 to settle; then the camera must be within 1.5 of the player
        // in x and the player within the middle 40% of the view.
        Hold(120, "right");
        Run(60);
        Assert.True(Mathf.Abs(cam.transform.position.x - player.transform.position.x) < 1.5f);
        Vector3 view = cam.WorldToViewportPoint(player.transform.position);
        Assert.InRange(view.x, 0.3f, 0.7f);

        // Shakiness sits on the camera's parent; its multiplier and local offset show the shake.
        Shakiness shake = cam.transform.parent.GetComponent<Shakiness>();
        CameraShake shaker = Make("Shaker", typeof(CameraShake)).GetComponent<CameraShake>();
        Run(1);
        // shakeNow starts a shake: the multiplier goes above 0.9 and the offset leaves zero, and
        // 90 frames later the multiplier is at 0.05 or below with the offset back at zero.
        shaker.shakeNow = true;
        Run(2);
        Assert.True(shake.multiplier > 0.9f);
        Run(10);
        Assert.NotEqual(Vector3.zero, shake.transform.localPosition);
        Run(90);
        Assert.True(shake.multiplier <= 0.05f);
        Assert.Equal(Vector3.zero, shake.transform.localPosition);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void J27_RoomsAndLockBoundsHoldTheCamera()
    {
        Level(() =>
        {
            GameObject lockObj = Make("Camera Lock");
            lockObj.transform.position = new Vector3(-20f, 0f, 0f);
            CameraLockBounds lockBounds = lockObj.AddComponent<CameraLockBounds>();
            // Lock bounds of size 4 on an object placed at x -20.
            lockBounds.bounds = new BoundsArray { bounds = new[] { new Bounds(Vector3.zero, new Vector3(4f, 4f, 4f)) } };
        });
        StayInRoom room = Object.FindObjectOfType<StayInRoom>();
        // One room spanning x -10 to -6 and y -2 to 4, with the camera held at y 3 and a range of
        // 100.
        room.rooms = new[] { new CameraRoom { bounds = new Bounds(new Vector3(-8f, 1f, 0f), new Vector3(4f, 6f, 4f)), cameraPosition = new Vector3(-8f, 3f, 0f), range = 100f } };
        // 75 frames of "right" bring the player into the room; the rig must then be within 0.5 of
        // y 3.
        Hold(75, "right");
        Run(40);
        Assert.Equal(0, room.currentRoom);
        Assert.True(Mathf.Abs(room.transform.position.y - 3f) < 0.5f);
        // 200 more frames carry the player toward the lock object; the follow target's x must then
        // match lockPos.x.
        Hold(200, "right");
        Run(100);
        FollowCharacter follow = Object.FindObjectOfType<FollowCharacter>();
        Assert.True(Object.FindObjectOfType<CameraLockBounds>().lockCam);
        Assert.True(Mathf.Abs(follow.targetPos.x - Object.FindObjectOfType<CameraLockBounds>().lockPos.x) < 0.01f);
        Assert.Empty(Engine.Errors);
    }
}

public class PlayerRuleTests : PlayerWorld
{
    // ControllerInput: until disableUntil passes, keys and touches set nothing.
    [Fact]
    public void Controller_DisableUntilBlocksKeysAndTouches()
    {
        Level();
        // The test counts on 30 frames falling inside the blocked second and 70 in all passing it.
        input.DisableOneSecond();
        Engine.Touching = true;
        Engine.MousePosition = new Vector3(0.9f * Screen.width, 0.2f * Screen.height, 0f);
        Hold(30, "x", "left");
        Assert.False(input.inputButtonA.pressed);
        // Exactly zero: the held "left" did not move the axis at all.
        Assert.Equal(0f, input.inputAxis.current.x);
        Hold(40, "x", "left");
        Assert.True(input.inputButtonA.pressed);
        Assert.True(input.inputAxis.current.x < -0.9f);
    }

    // p: a ray whose hit lies under minFloorDistance (0.1) below the feet counts as ground.
    [Theory]
    [InlineData(0.05f, true)]
    [InlineData(0.3f, false)]
    public void GroundSensor_CountsGroundOnlyWithinMinFloorDistance(float height, bool grounded)
    {
        Level();
        // Kinematic, so gravity cannot pull the player down and the set height stays fixed while
        // it is read.
        player.GetComponent<Rigidbody>().isKinematic = true;
        player.transform.position = new Vector3(0f, height, 0f);
        Run(4);
        p sensor = player.GetComponentInChildren<p>();
        Assert.Equal(grounded, sensor.isGrounded);
        // The reported distance matches the height to three decimals.
        Assert.Equal(height, sensor.GetGroundDistance(), 3);
    }

    // p: at an edge, a side ray that finds nothing is left out of the averages.
    [Fact]
    public void GroundSensor_AtAnEdgeAveragesOnlyTheRaysThatHit()
    {
        Level();
        player.GetComponent<Rigidbody>().isKinematic = true;
        // At x 49.95 the player stands at the ground's edge, so at least one ray finds nothing and
        // reports Infinity.
        player.transform.position = new Vector3(49.95f, 0.05f, 0f);
        Run(4);
        p sensor = player.GetComponentInChildren<p>();
        Assert.Contains(Mathf.Infinity, sensor.groundDistance);
        // The average still equals the 0.05 height and the slope stays 0, so the missed ray's
        // Infinity enters neither.
        Assert.Equal(0.05f, sensor.avgGroundDistance, 3);
        Assert.Equal(0f, sensor.slopeAngle, 3);
    }

    // JumpSwim: hanging from a ledge on the left, the jump press lets go as it does on the right.
    [Fact]
    public void Jump_PressLetsGoOfALeftLedgeGrab()
    {
        // An extra block 1 wide and 6 high at x 1.4: its face is at x 0.9 and its top at y 6.
        Level(() => LevelScene.Ground(new Vector3(1.4f, 3f, 0f), new Vector3(1f, 6f, 4f)));
        JumpSwim jump = player.GetComponentInChildren<JumpSwim>();
        player.transform.position = new Vector3(0f, 4f, 0f);
        // "left" moves toward world +x, into that face, while the player falls from y 4.
        Engine.Keys.Add("left");
        Run(30);
        Assert.True(jump.grabbingLedgeLeft.current);
        Engine.Keys.Add("z");
        Run(2);
        Assert.False(jump.grabbingLedgeLeft.current);
        // Cleared because keys in Engine.Keys stay held otherwise.
        Engine.Keys.Clear();
    }

    [Fact]
    public void GroundSensor_ForcedNotGroundedWinsOverForcedGround()
    {
        Level();
        p sensor = player.GetComponentInChildren<p>();
        sensor.forceGroundUntil = Time.time + 1f;
        // Both forcings run for the next second.
        sensor.forceNotGroundedUntil = Time.time + 1f;
        Run(4);
        Assert.False(sensor.isGrounded);
        sensor.forceNotGroundedUntil = 0f;
        player.GetComponent<Rigidbody>().isKinematic = true;
        // With only forceGroundUntil left, the player held kinematic at y 3 still counts as
        // grounded.
        player.transform.position = new Vector3(0f, 3f, 0f);
        Run(4);
        Assert.True(sensor.isGrounded);
    }

    // SideMovement: the frame that turns the character only turns it; then the run force fades as
    // the speed nears targetRunSpeed, so the speed settles there.
    [Fact]
    public void SideMovement_TurnsFirstThenRunsUpToTargetSpeed()
    {
        Level();
        SideMovement side = player.GetComponentInChildren<SideMovement>();
        Rigidbody rb = player.GetComponent<Rigidbody>();
        Engine.Keys.Add("left");
        // Step one frame at a time, at most six, until the side flips, so the turning frame itself
        // can be checked.
        for (int i = 0; i < 6 && side.currentSide == 1; i++) Run(1);
        Assert.Equal(-1, side.currentSide);
        Assert.Equal(side.minRunSpeed, side.smoothRunSpeed.current, 1);
        // On that frame no run force is applied: x velocity is still 0 and the smoothed speed sits
        // at minRunSpeed.
        Assert.Equal(0f, rb.velocity.x, 2);
        Run(180);
        Engine.Keys.Clear();
        // After 180 frames the speed lies between 80% and 101% of targetRunSpeed.
        Assert.InRange(rb.velocity.x, side.targetRunSpeed * 0.8f, side.targetRunSpeed * 1.01f);
        Assert.Empty(Engine.Errors);
    }

    // JumpSwim: a ground jump needs requiredGroundTime (0.5 s) of contact, and there is none in
    // the air.
    [Fact]
    public void Jump_NeedsHalfASecondOnTheGround_AndNoneInTheAir()
    {
        Level();
        JumpSwim jump = player.GetComponentInChildren<JumpSwim>();
        // Sixty frames on the ground build up groundedTime first.
        Run(60);
        Hold(6, "z");
        Run(20);
        float first = jump.lastJumpTime;
        Assert.True(first > 0f);
        // Pressing B in the air must leave lastJumpTime unchanged.
        Hold(6, "z");                     // in the air
        Assert.Equal(first, jump.lastJumpTime);
        Run(120);
        Assert.True(jump.groundedTime > 0.5f);
        // A groundedTime under 0.5 stands for a fresh landing, so this press must not jump either.
        jump.groundedTime = 0.1f;         // just landed
        Hold(6, "z");
        Assert.Equal(first, jump.lastJumpTime);
    }

    // Health: a drop of no more than minDamageHurt (15) in one frame lowers health and nothing
    // else.
    [Fact]
    public void Health_DamageAtOrBelowThresholdDoesNotHurt()
    {
        Level();
        // Exactly 15, the threshold itself: health goes to 85 with no hurt flag and no movement
        // lock.
        PlayerHealth.health -= 15f;
        Run(3);
        Assert.Equal(85f, PlayerHealth.health);
        Assert.False(PlayerHealth.hurt);
        Assert.True(player.GetComponentInChildren<SideMovement>().disableMovementUntil < Time.time);
        // 16 passes the threshold and locks movement within one frame.
        PlayerHealth.health -= 16f;
        Run(1);
        Assert.True(player.GetComponentInChildren<SideMovement>().disableMovementUntil > Time.time);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void Health_RegenStopsAtItsShare_GodModeRefills()
    {
        Level();
        Health health = PlayerHealth;
        health.regenRate = 60f;
        health.regenUpToPercent = 0.5f;
        health.health = 10f;
        // From 10 at a rate of 60, health rises but stops at 0.5 of 100, that is 50.
        Run(60);
        Assert.Equal(50f, health.health, 3);
        health.godMode = true;
        // godMode restores the full 100 within a frame.
        health.health = 20f;
        Run(1);
        Assert.Equal(100f, health.health);
        health.godMode = false;
        health.health = 0f;
        Run(60);
        Assert.Equal(0f, health.health);   // the dead do not regenerate
    }

    // CollisionDamage: damage = speed * damagePower, only when the speed passes minSpeed and the
    // damage passes minDamage.
    [Theory]
    [InlineData(-8f, 70f)]
    [InlineData(-2f, 100f)]
    public void CollisionDamage_HurtsOnlyPastItsThresholds(float fallSpeed, float healthAfter)
    {
        CollisionDamage damage = null;
        Level(() =>
        {
            GameObject rock = Make("Rock", typeof(Rigidbody), typeof(BoxCollider));
            rock.transform.position = new Vector3(0f, 2.5f, 0f);
            rock.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            rock.GetComponent<Rigidbody>().useGravity = false;
            // Kinematic and gravity-free, so the rock hangs at y 2.5 above the player through
            // Level's settling.
            rock.GetComponent<Rigidbody>().isKinematic = true;
            damage = rock.AddComponent<CollisionDamage>();
            // With damagePower 5, a speed of 8 gives 40, held to maxDamage 30, leaving 70; a speed
            // of 2 gives 10, under minDamage 20, leaving 100.
            damage.damagePower = 5f;
            damage.minDamage = 20f;
            damage.maxDamage = 30f;
            damage.sType = SpeedType.Relative;
        });
        Rigidbody body = damage.GetComponent<Rigidbody>();
        // Released with the given downward velocity and no gravity, so it meets the player at that
        // speed.
        body.isKinematic = false;
        body.velocity = new Vector3(0f, fallSpeed, 0f);
        Run(30);
        Assert.Equal(healthAfter, PlayerHealth.health);
    }
}

/// <summary>Records the "CharacterDestroy" broadcast a dying character's Health sends.</summary>
public class CharacterDestroyProbe : MonoBehaviour
{
    /// <summary>
    /// Static, so it can be read after the body is destroyed; Awake resets it, so a value left by
    /// an earlier test does not carry over.
    /// </summary>
    public static bool Received;
    void Awake() { Received = false; }
    /// <summary>
    /// Unity calls this by name when the broadcast reaches the body.
    /// </summary>
    void CharacterDestroy() { Received = true; }
}
