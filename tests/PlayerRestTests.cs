// The player's remaining parts in the example's level: the pad's art and sounds (J08), the body's
// helpers and safety nets (J09), the simple and AI attacks (J10), removing scripts on pick (J11),
// health sounds and gauge (J14) and the camera's limits and look-up (J27).
using UnityEngine;
using Xunit;

public class PlayerRestTests : PlayerWorld
{
    // Keys press the pad's art: button A sinks by its push delta, the d-pad tilts, the buttons sit
    // at their viewport spot, and ControllerAudio plays A's sound once for the press.
    [Fact]
    public void Pad_HeldKeysPressAndTiltTheArt_ASoundsOnce()
    {
        ControllerAudio audio = null;
        Level(() =>
        {
            GameObject.Find("Button A").GetComponent<ButtonPressAnimation>().pushDeltaPosition = new Vector3(0f, 0f, 0.1f);
            GameObject.Find("DPad").GetComponent<DPadAnimation>().pushAngle = new Vector2(20f, 20f);
            GameObject.Find("DPad").GetComponent<DPadAnimation>().rotationTime = 0.05f;
        });
        audio = input.gameObject.AddComponent<ControllerAudio>();
        audio.buttonASound = Common.Sound("A Sound", input.transform, 2f);
        audio.buttonBSound = Common.Sound("B Sound", input.transform, 2f);
        Transform a = GameObject.Find("Button A").transform;
        Vector3 rest = a.localPosition;
        Hold(30, "x", "left");
        Assert.True(a.localPosition.z - rest.z > 0.05f);
        Assert.NotEqual(Quaternion.identity, GameObject.Find("DPad").transform.localRotation);
        Assert.True(audio.buttonASound.isPlaying);
        Assert.False(audio.buttonBSound.isPlaying);
        Vector3 spot = Camera.main.ViewportToWorldPoint(new Vector3(0.85f, 0.2f, 2f));
        Assert.True(Vector3.Distance(spot, GameObject.Find("Buttons Position").transform.position) < 0.2f);
        Run(60);
        Assert.True(Vector3.Distance(rest, a.localPosition) < 0.02f);
        Assert.Empty(Engine.Errors);
    }

    // TouchPointDialog: a hidden linked renderer turns its point off, PressA reaches the user's
    // controller; ForceInputBounds holds B for a tagged character inside its bounds.
    [Fact]
    public void TouchDialogAndForcedInput_ReachTheUsersController()
    {
        TouchPointDialog dialog = null;
        ForceInputBounds force = null;
        Level(() =>
        {
            GameObject point = Make("Point", typeof(TouchPoint));
            GameObject d = Make("Dialog", typeof(TouchPointDialog));
            d.transform.SetParent(point.transform, false);
            dialog = d.GetComponent<TouchPointDialog>();
            dialog.linkToRenderer = Common.Art("Balloon").GetComponent<Renderer>();
            dialog.linkToRenderer.enabled = false;
            force = Make("Force", typeof(ForceInputBounds)).GetComponent<ForceInputBounds>();
            force.tags = new[] { "Player" };
            force.pressB = true;
            force.bounds = new BoundsArray { bounds = new[] { new Bounds(Vector3.zero, new Vector3(4f, 4f, 4f)) } };
            force.timerButtonB.BDuration = new Vector2(5f, 5f);
        });
        Assert.True(dialog.tp.disable);
        Assert.Same(input, dialog.controller);
        dialog.PressA();
        Assert.True(input.inputButtonA.pressed);
        Assert.True(input.inputButtonB.pressed);
        Assert.Empty(Engine.Errors);
    }

    // Standing still the stop drag ramps up to stopDragFriction; running puts the default back. The
    // feet show the grounded frame on the ground and the loose one in the air.
    [Fact]
    public void StandingStill_DragRamps_RunningRestores_FeetFrameFollowsGround()
    {
        GroundedFeetFrame feet = null;
        Level(() =>
        {
            feet = LevelScene.Part(GameObject.FindWithTag("Player"), "Feet", typeof(GroundedFeetFrame)).GetComponent<GroundedFeetFrame>();
            feet.feetGroup = 2;
            feet.looseFrame = 1;
        });
        Rigidbody body = player.GetComponent<Rigidbody>();
        StopFrictionDrag drag = player.GetComponent<StopFrictionDrag>();
        Run(60);
        Assert.Equal(drag.stopDragFriction, body.drag);
        Hold(10, "right");
        Assert.Equal(drag.defaultDrag, body.drag);
        UVFrameGroups frames = player.GetComponent<UVFrameGroups>();
        Assert.Equal(0, frames.currentFrame[2]);
        Run(40);
        Hold(10, "z");
        Run(5);
        Assert.Equal(1, frames.currentFrame[2]);
        Assert.Empty(Engine.Errors);
    }

    // Safety nets: MaxVelocity caps the speed and lifts a body fallen below minYPosition;
    // SafetyTeleportRB lifts a body in its zone; ClampXPosition holds a body in its box;
    // FallSafetyNet puts a character that fell into a bottomless zone back on its last ground.
    [Fact]
    public void SafetyNets_CapLiftClampAndReturn()
    {
        Rigidbody fast = null, sunk = null;
        Transform clamped = null;
        Level(() =>
        {
            GameObject.FindWithTag("Player").transform.position = new Vector3(2f, 0f, 0f);
            fast = Make("Fast", typeof(Rigidbody), typeof(MaxVelocity)).GetComponent<Rigidbody>();
            fast.transform.position = new Vector3(30f, 5f, 0f);
            fast.useGravity = false;
            fast.GetComponent<MaxVelocity>().maxVel = 3f;
            fast.GetComponent<MaxVelocity>().minYPosition = 3f;
            fast.GetComponent<MaxVelocity>().loopBackYPos = 10f;
            sunk = Make("Sunk", typeof(Rigidbody)).GetComponent<Rigidbody>();
            sunk.isKinematic = true;
            sunk.transform.position = new Vector3(40f, -5f, 0f);
            SafetyTeleportRB net = Make("Net", typeof(SafetyTeleportRB)).GetComponent<SafetyTeleportRB>();
            net.transform.position = new Vector3(40f, 0f, 0f);
            net.bounds = new Bounds(new Vector3(0f, -5f, 0f), new Vector3(4f, 4f, 4f));
            net.teleportY = 3f;
            net.getTimer.every = 0.1f;
            clamped = Make("Clamped", typeof(ClampXPosition)).transform;
            clamped.position = new Vector3(5f, 0f, 0f);
            ClampXPosition clamp = clamped.GetComponent<ClampXPosition>();
            clamp.setMinMax = true;
            clamp.minX = clamp.minY = clamp.minZ = -1f;
            clamp.maxX = clamp.maxY = clamp.maxZ = 1f;
            FallSafetyNet fall = LevelScene.Part(GameObject.FindWithTag("Player"), "Fall Net", typeof(FallSafetyNet)).GetComponent<FallSafetyNet>();
            fall.fallForeverBounds = new[] { new Bounds(new Vector3(0f, -30f, 0f), new Vector3(100f, 10f, 10f)) };
        });
        fast.velocity = new Vector3(10f, 0f, 0f);
        Run(3);
        Assert.Equal(3f, fast.velocity.magnitude, 3);
        fast.transform.position = new Vector3(30f, 2f, 0f);
        Run(3);
        Assert.True(fast.transform.position.y > 9f);
        Assert.Equal(3f, sunk.position.y, 3);
        Assert.Equal(new Vector3(1f, 0f, 0f), clamped.position);
        player.GetComponent<Rigidbody>().isKinematic = true;
        player.transform.position = new Vector3(2f, -30f, 0f);
        Run(2);
        Assert.Equal(new Vector3(2f, 0f, 0f), player.transform.position);
        Assert.Empty(Engine.Errors);
    }

    // MeleeAttackSimple: A hits the nearest enemy in front once, for attackPower, with smoke and a
    // hit effect; GlowOnAttack swells the glow while the attack is fresh.
    [Fact]
    public void SimpleAttack_HitsTheEnemyInFrontOnce_GlowSwells()
    {
        MeleeAttackSimple simple = null;
        Health target = null;
        GlowItem glow = null;
        Level(() =>
        {
            GameObject me = GameObject.FindWithTag("Player");
            me.GetComponentInChildren<MeleeAttack>().attackRange = 0f;   // the punch reaches nothing
            simple = LevelScene.Part(me, "Simple Attack", typeof(PlayStillAnimation), typeof(MeleeAttackSimple)).GetComponent<MeleeAttackSimple>();
            simple.GetComponent<PlayStillAnimation>().stillAnimation = Common.Clip(me.GetComponent<Animation>(), "jab", 0.5f);
            simple.attackRange = 1.5f;
            simple.attackPower = 25f;
            simple.applyForceTime = 0.1f;
            GameObject enemy = Make("Enemy", typeof(Rigidbody), typeof(BoxCollider));
            enemy.tag = "Enemy";
            enemy.transform.SetParent(Make("Holder").transform, false);   // MeleeAttack lists tagged parts' parents
            enemy.transform.position = new Vector3(-1f, 0f, 0f);
            enemy.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            target = LevelScene.Part(enemy, "Health", typeof(Health), typeof(Hurt)).GetComponent<Health>();
            target.health = 100f;
            GameObject glows = LevelScene.Part(me, "Glow", typeof(GlowOnAttack));
            glows.GetComponent<GlowOnAttack>().melee = simple;
            glows.GetComponent<GlowOnAttack>().glowCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
            glow = LevelScene.Part(glows, "Item", typeof(GlowItem)).GetComponent<GlowItem>();
        });
        simple.smokePrefab = LevelCommon.Smoke;
        simple.punchHitEffectPrefab = LevelCommon.HitEffect;
        Hold(3, "x");
        Run(10);
        Assert.Equal(10f, glow.size, 1);
        Assert.Equal(75f, target.health);
        Assert.NotNull(GameObject.Find("Punch Hit(Clone)"));
        Run(30);
        Assert.Equal(75f, target.health);
        Assert.Empty(Engine.Errors);
    }

    // A crouching enemy dodges a simple attack, with the dodge text; the dodge holds once per
    // dodgeText_DisableDuration, so a quick second attack makes no text and hits.
    [Fact]
    public void SimpleAttack_ACrouchDodgesOncePerDisableDuration_AQuickSecondAttackHits()
    {
        MeleeAttackSimple simple = null;
        Health target = null;
        Level(() =>
        {
            GameObject me = GameObject.FindWithTag("Player");
            me.GetComponentInChildren<MeleeAttack>().attackRange = 0f;
            simple = LevelScene.Part(me, "Simple Attack", typeof(PlayStillAnimation), typeof(MeleeAttackSimple)).GetComponent<MeleeAttackSimple>();
            simple.GetComponent<PlayStillAnimation>().stillAnimation = Common.Clip(me.GetComponent<Animation>(), "jab", 0.2f);
            simple.attackRange = 1.5f;
            simple.attackPower = 25f;
            simple.applyForceTime = 0.05f;
            simple.dodgedL_Prefab = simple.dodgedR_Prefab = Engine.Asset(() => new GameObject("Dodged"));
            GameObject enemy = Make("Enemy", typeof(Rigidbody), typeof(BoxCollider));
            enemy.tag = "Enemy";
            enemy.transform.SetParent(Make("Holder").transform, false);
            enemy.transform.position = new Vector3(-1f, 0f, 0f);
            enemy.GetComponent<BoxCollider>().center = new Vector3(0f, 0.5f, 0f);
            target = LevelScene.Part(enemy, "Health", typeof(Health), typeof(Hurt)).GetComponent<Health>();
            target.health = 100f;
            Crouch crouch = LevelScene.Part(enemy, "Crouch", typeof(Crouch)).GetComponent<Crouch>();
            crouch.enabled = false;
            crouch.crouching.current = true;
            crouch.crouchDodgeDuration = 100f;
            enemy.GetComponent<Rigidbody>().isKinematic = true;   // stays in reach
        });
        simple.smokePrefab = LevelCommon.Smoke;
        simple.punchHitEffectPrefab = LevelCommon.HitEffect;
        Hold(3, "x");
        Run(15);
        Assert.Equal(100f, target.health);
        Hold(3, "x");
        Run(10);
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.name == "Dodged(Clone)");
        Assert.Equal(75f, target.health);
        Assert.Empty(Engine.Errors);
    }

    // BasicAttackAI: an AI facing the player (side 1 faces -x) with it in range lunges, pushes it
    // away and hurts it, then waits disableTimeAfterHit.
    [Fact]
    public void AiAttack_PushesAndHurtsThePlayerInFront()
    {
        BasicAttackAI bite = null;
        Level(() =>
        {
            GameObject cat = LevelScene.Player(new Vector3(1.2f, 0f, 0f));
            cat.tag = "Untagged";
            cat.GetComponentInChildren<ControllerInput>().controllerType = ControllerType.Ai;
            bite = cat.AddComponent<BasicAttackAI>();
            bite.attackClip = Common.Clip(cat.GetComponent<Animation>(), "bite", 1f);
            bite.sideMovement = cat.GetComponentInChildren<SideMovement>();
            bite.isGrounded = cat.GetComponentInChildren<p>();
            bite.attackRange = 1.5f;
        });
        bite.attack = true;
        Run(30);
        Assert.True(bite.appliedForce);
        Assert.True(player.GetComponentInChildren<SideMovement>().forceSkidUntil > Time.time);
        Assert.True(player.GetComponent<Rigidbody>().velocity.x < 0f);
        Assert.False(bite.enableAttack);
        Assert.Empty(Engine.Errors);
    }

    // PickRemoveScript: the frame the crate is picked, its listed scripts go.
    [Fact]
    public void PickingTheCrate_RemovesItsListedScripts()
    {
        PickRemoveScript remove = null;
        Level(() =>
        {
            PickableRigidbody crate = Crate(new Vector3(-0.9f, 0.3f, 0f));
            GameObject box = crate.transform.parent.gameObject;
            remove = box.AddComponent<PickRemoveScript>();
            remove.removeScripts = new MonoBehaviour[] { box.AddComponent<Spin>() };
        });
        Hold(3, "x");
        Run(30);
        Assert.Null(remove.GetComponent<Spin>());
        Assert.Empty(Engine.Errors);
    }

    // Health: below onHealthPct the sound plays once and the balloon comes after useDelay; the
    // gauge shows the value in slices, the icons under it turned away.
    [Fact]
    public void LowHealth_SoundsOnceBalloonLater_GaugeShowsSlices()
    {
        GaugeGUI gauge = null;
        GameObject balloon = null;
        Level(() =>
        {
            GameObject hud = GameObject.Find("Health GUI");
            hud.GetComponent<HealthGUI>().enabled = false;
            gauge = hud.AddComponent<GaugeGUI>();
            gauge.gaugeIcons = 4;
            balloon = Engine.Asset(() => Common.Obj("Squeak"));
        });
        Health health = PlayerHealth;
        AudioSource squeak = Common.Sound("Squeak Sound", health.transform, 2f);
        health.healthAudio = new[] { new HealthAudio { onHealthPct = 0.5f, audio = squeak, baloon = balloon, baloonChance = 2f, useDelay = 0.5f } };
        health.health = 40f;
        Run(2);
        Assert.True(squeak.isPlaying);
        Assert.Null(GameObject.Find("Squeak(Clone)"));
        Run(40);
        Assert.NotNull(GameObject.Find("Squeak(Clone)"));
        Assert.True(health.healthAudio[0].played);
        Run(120);
        UVFrameGroups frames = gauge.frameGroups;
        Assert.Equal(2, frames.currentFrame[1]);
        Assert.Equal(Quaternion.Euler(0f, 180f, 0f), gauge.shakyHearts[3].defaultLocalRotation);
        Assert.Equal(Quaternion.identity, gauge.shakyHearts[1].defaultLocalRotation);
        Assert.Empty(Engine.Errors);
    }

    // CollisionDamage's explode path: a hit that leaves a fake-destroyed character under 1 health
    // fake-destroys it.
    [Fact]
    public void CollisionDamage_ExplodesAFakeDestroyCharacterItEmpties()
    {
        Level(() =>
        {
            GameObject rock = Make("Rock", typeof(Rigidbody), typeof(BoxCollider), typeof(CollisionDamage));
            rock.transform.position = new Vector3(0f, 2.5f, 0f);
            rock.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 0.5f);
            rock.GetComponent<CollisionDamage>().damagePower = 50f;
            rock.GetComponent<CollisionDamage>().sType = SpeedType.Relative;
            GameObject.FindWithTag("Player").GetComponentInChildren<Health>().fakeDestroy = true;
        });
        Assert.Equal(0f, PlayerHealth.health);
        Assert.True(PlayerHealth.delayDestroy);
        Assert.True(PlayerHealth.destroyOnDeath);
    }

    // Camera: a registered Y limit below its minY locks the follow's x to its centre until the
    // character walks past its edge; CameraClampXVals gives the follow its x limits; look up raises
    // the offset; SetSkyTexture sets the sky's textures.
    [Fact]
    public void Camera_YLimitLocksX_ClampGivesLimits_LookUpRaises_SkySet()
    {
        CameraCharacterLookUp look = null;
        Texture sky = new Texture();
        Level(() =>
        {
            FollowCharacter follow = Object.FindObjectOfType<FollowCharacter>();
            follow.gameObject.AddComponent<CameraYLimitBounds>();
            CameraYLimitBoundsRegister reg = Make("Y Limit", typeof(CameraYLimitBoundsRegister)).GetComponent<CameraYLimitBoundsRegister>();
            reg.limitBounds = new CameraYLimitBound { bounds = new Bounds(new Vector3(3f, 0f, 0f), new Vector3(10f, 10f, 10f)), minY = 2f };
            CameraClampXVals clamp = Make("Clamp", typeof(CameraClampXVals)).GetComponent<CameraClampXVals>();
            clamp.minX = -20f;
            clamp.maxX = 20f;
            look = Make("Look", typeof(CameraCharacterLookUp)).GetComponent<CameraCharacterLookUp>();
            look.applyMode = ApplyMode.absolute;
            look.lookUpTime = look.lookDownTime = 0.1f;
            Common.Art("Sky", Camera.main.transform);
            Make("Set Sky", typeof(SetSkyTexture)).GetComponent<SetSkyTexture>().textureA = sky;
        });
        FollowCharacter cam = Object.FindObjectOfType<FollowCharacter>();
        Assert.Equal(-20f, cam.minX);
        Assert.Equal(20f, cam.maxX);
        Assert.True(cam.lockX);
        Assert.Equal(3f, cam.lockXPos);
        Assert.Single(cam.GetComponent<CameraYLimitBounds>().limitBounds);
        Assert.Same(sky, Camera.main.transform.Find("Sky").GetComponent<Renderer>().material.GetTexture("_MainTex"));
        Hold(40, "up");
        Assert.True(look.transform.localPosition.y > 1.5f);
        Run(40);
        Assert.Equal(0.5f, look.transform.localPosition.y, 1);
        player.GetComponent<Rigidbody>().isKinematic = true;
        player.transform.position = new Vector3(-5f, 0f, 0f);
        Run(3);
        Assert.False(cam.lockX);
        Assert.Empty(Engine.Errors);
    }
}
