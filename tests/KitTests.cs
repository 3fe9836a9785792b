// The kits every job calls (J32 animation and sprites, J33 particles, J34 transform and physics
// helpers) and the debug tools (J35), each run by the loop in a small scene.
using UnityEngine;
using Xunit;

public class KitAnimationTests : World
{
    /// <summary>
    /// Receiver counts the calls to Open; the gate test sends "Open" by name, so renaming this
    /// method breaks that test.
    /// </summary>
    class Receiver : MonoBehaviour { public int opened; void Open() { opened++; } }

    /// <summary>
    /// Registers an empty clip under its own name, so the clip and its state can both be reached as
    /// anim[name]; length sets the time scale the tests measure against.
    /// </summary>
    static AnimationClip Clip(Animation anim, string name, float length)
    {
        var clip = new AnimationClip { name = name, length = length };
        anim.AddClip(clip, name);
        return clip;
    }

    /// <summary>
    /// Fills every array field with an empty array, so the component has no null array to loop
    /// over; each test then replaces only the arrays it needs.
    /// </summary>
    static TriggerAnimation Trigger(GameObject go, AnimationClip clip)
    {
        var ta = go.AddComponent<TriggerAnimation>();
        ta.animationClip = clip;
        ta.soundSequence = new SoundSequence[0];
        ta.offsetFramesAnim_Reset = new OffsetFramesAnim[0];
        ta.sendMsg = new TrigggerAnim_SendMsg[0];
        return ta;
    }

    [Fact]
    public void TriggerAnimationTimerPlaysTheClipAndDeletesItsObject()
    {
        Animation anim = null; TriggerAnimation ta = null; GameObject hint = null;
        Engine.Build(() =>
        {
            var go = Make("Lever", typeof(Animation));
            anim = go.GetComponent<Animation>();
            ta = Trigger(go, Clip(anim, "pull", 1f));
            // The 2 s period is longer than the whole 31-frame run, so the play checked below can
            // only be the timer's first firing.
            ta.useTimer = true; ta.playTimer = new Timer { every = 2f };
            hint = ta.timer_NextPlayDeletesObject = Make("Hint");
        });
        // At 1/60 s a frame, 31 frames are about 0.52 s, so a 1 s clip started near the first
        // frame stands at about half, and Assert.Equal with precision 1 accepts 0.5.
        Run(31);
        // The test checks with == null rather than Assert.Null because Unity's overloaded equality
        // reports a destroyed object as null, while the C# reference is still set.
        Assert.True(hint == null);
        Assert.True(ta.played && anim["pull"].enabled);
        Assert.Equal(1f, anim["pull"].weight);
        Assert.Equal(0.5f, anim["pull"].normalizedTime, 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TriggerAnimationReversesFansOutAndDisablesAfterItsDelay()
    {
        Animation anim = null; TriggerAnimation ta = null, other = null; Receiver door = null;
        Engine.Build(() =>
        {
            var go = Make("Gate", typeof(Animation));
            anim = go.GetComponent<Animation>();
            ta = Trigger(go, Clip(anim, "lift", 1f));
            var go2 = Make("Chain", typeof(Animation));
            other = Trigger(go2, Clip(go2.GetComponent<Animation>(), "rattle", 1f));
            door = Make("Door").AddComponent<Receiver>();
            // Speed 2 with reverse is expected to show up as a state speed of -2; the 1 s clip
            // then lasts 0.5 s, the same span as disableDelay.
            ta.reverse = true; ta.speed = 2; ta.triggerOtherAnim = new[] { other };
            ta.sendMsg = new[] { new TrigggerAnim_SendMsg { msg = new[] { "Open" }, tgt = new[] { door.gameObject } } };
            ta.disableAfterAnim = true; ta.disableDelay = 0.5f;
        });
        // One frame first lets the components start before play is set, so the next frame is the
        // one that acts on the flag.
        Run(1);
        ta.play = true;
        Run(1);
        Assert.Equal(-2f, anim["lift"].speed);
        // After one frame at speed -2 from the end, normalizedTime is about 1 - 2/60 ≈ 0.97.
        Assert.True(anim["lift"].normalizedTime > 0.9f);   // runs back from the end
        Assert.Equal(1, door.opened);
        Run(1);
        // The chained animation is checked a frame after the message, so the fan-out to
        // triggerOtherAnim is allowed one extra frame.
        Assert.True(other.played);
        Run(30);
        // By now 32 frames, about 0.53 s, have passed since play; the test expects the object to
        // have turned itself inactive within that time.
        Assert.False(ta.gameObject.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TimedDestroySpawnsThenDestroysParentAndOthersAfterItsTime()
    {
        GameObject crate = null, other = null;
        Engine.Build(() =>
        {
            crate = Make("Crate");
            var fuse = Make("Fuse");
            // The fuse is a child, so destroyParent acts on the crate; both the spawn point and
            // the scale are taken from the crate at (3, 0, 0).
            fuse.transform.parent = crate.transform;
            crate.transform.position = new Vector3(3, 0, 0);
            other = Make("Rope");
            var td = fuse.AddComponent<TimedDestroy>();
            td.destroyTriggerTime = 0.5f; td.destroyParent = true; td.multiplySize = new Vector3(2, 1, 1);
            td.destroyOther = new[] { other };
            td.createPrefab = Engine.Asset(() => Make("Puff"));
        });
        // 30 frames are exactly the 0.5 s trigger time, and nothing has happened yet, so the
        // trigger needs that time to be passed, not merely reached.
        Run(30);
        Assert.True(crate != null && GameObject.Find("Puff(Clone)") == null);
        Run(3);
        Assert.True(crate == null && other == null);
        // Instantiate names a copy by adding "(Clone)", which is why the spawned puff is looked up
        // by that name.
        var puff = GameObject.Find("Puff(Clone)");
        Assert.Equal(new Vector3(3, 0, 0), puff.transform.position);
        // The puff starts at unit scale, so (2, 1, 1) is multiplySize itself.
        Assert.Equal(new Vector3(2, 1, 1), puff.transform.localScale);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void AlphaControlFadesInInsideItsBoundsOutAfterItsLimitAndGoesOnceViewed()
    {
        GameObject player = null; AlphaControl ac = null; Renderer rend = null;
        Engine.Build(() =>
        {
            player = Make("Hero"); player.tag = "Player";
            // The player starts outside the bounds, which are centred on the sign at the origin
            // with half-size 2, so the sign must stay invisible at first.
            player.transform.position = new Vector3(10, 0, 0);
            var sign = Make("Sign", typeof(MeshRenderer));
            rend = sign.GetComponent<Renderer>();
            ac = sign.AddComponent<AlphaControl>();
            ac.cAnims = new AlphaControl_ColorAnimation[0]; ac.glows = new GlowItem[0]; ac.audioSources = new AudioSource[0];
            ac.rends = new[] { rend };
            ac.inBounds = new ToggleBoolean(); ac.getTimer = new Timer(); ac.lerpAlpha = new FloatLerp();
            ac.useBounds = true; ac.bounds = new Bounds(Vector3.zero, Vector3.one * 4);
            ac.boundsTimeLimit = 1.5f; ac.viewOnlyOnce = true;
        });
        Run(30);
        Assert.Equal(0f, rend.material.color.a);
        player.transform.position = Vector3.zero;
        // One second inside is enough for the fade-in to reach above 0.95, and viewed is set along
        // the way.
        Run(60);
        Assert.True(ac.mainAlpha > 0.95f && ac.viewed);
        // The alpha given to the renderer's material is the component's mainAlpha.
        Assert.Equal(ac.mainAlpha, rend.material.color.a);
        Run(90);                                   // past the 1.5 s limit: fades out
        Assert.True(ac.timeOut && ac.mainAlpha < 0.1f);
        // The component is still there after timing out; it only goes once the player has left the
        // bounds again.
        Assert.True(ac != null);
        player.transform.position = new Vector3(10, 0, 0);
        Run(2);
        // viewOnlyOnce removes the component itself within two frames of the player leaving, which
        // Unity's == null shows.
        Assert.True(ac == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayStillAnimationBrakesEndsBeforeTheClipAndHoldsOffReplays()
    {
        Animation anim = null; PlayStillAnimation still = null; Rigidbody body = null;
        Engine.Build(() =>
        {
            var hero = Make("Hero", typeof(Animation), typeof(Rigidbody));
            anim = hero.GetComponent<Animation>();
            // Gravity is off, so the only thing that slows the body below is the component's
            // brake.
            body = hero.GetComponent<Rigidbody>(); body.useGravity = false;
            var poses = Make("Poses");
            poses.transform.parent = hero.transform;
            // The component sits on a child, and its body is never assigned, yet the braking below
            // shows it reaching the Rigidbody on its parent.
            still = poses.AddComponent<PlayStillAnimation>();
            still.animationPlay = new ToggleBoolean(); still.playDelayed = new ToggleBoolean();
            still.stillAnimationWeightControl = new FloatLerp();
            still.stillAnimation = Clip(anim, "wave", 1f);
            still.useUVGroupAnim = new UVGroupAnim[0];
            still.brake = 10; still.disableAfterPlayDuration = 1;
        });
        Run(1);
        // The velocity is set after the first frame, once the scene is running, so the brake has
        // something to slow from 5.
        body.velocity = new Vector3(5, 0, 0);
        still.Play();
        Run(20);
        Assert.True(anim["wave"].enabled && anim["wave"].weight > 0.9f);
        // Within 20 frames, a third of a second, brake 10 takes x from 5 to under 1.
        Assert.True(body.velocity.x < 1f);
        Run(60);                                   // ends at 1 - 3/20 s and blends out
        Assert.False(still.animationPlay.current);
        Assert.False(anim["wave"].enabled);
        still.Play();                              // inside the 1 s hold-off after the end
        Run(1);
        Assert.False(anim["wave"].enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PlayLoopAnimationBlendsInOverOthersAndOut()
    {
        Animation anim = null; PlayLoopAnimation loop = null;
        Engine.Build(() =>
        {
            var go = Make("Cat", typeof(Animation));
            anim = go.GetComponent<Animation>();
            Clip(anim, "idle", 1f);
            loop = go.AddComponent<PlayLoopAnimation>();
            loop.animationPlay = new ToggleBoolean(); loop.loopAnimationWeightControl = new FloatLerp();
            loop.loopAnimation = Clip(anim, "swim", 1f);
            loop.blendOutAllOthers = true;
        });
        // The idle state is turned on by hand after the build, so it is what blendOutAllOthers has
        // to push down.
        anim["idle"].enabled = true; anim["idle"].weight = 1;
        // Setting current directly stands in for a caller asking for the loop; the blend-in
        // follows over the next frames.
        loop.animationPlay.current = true;
        Run(60);
        Assert.True(anim["swim"].enabled && anim["swim"].weight > 0.99f);
        // While swim climbs to full weight, idle drops below 0.01.
        Assert.True(anim["idle"].weight < 0.01f);
        loop.animationPlay.current = false;
        Run(60);
        Assert.True(anim["swim"].weight < 0.01f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void UVFrameGroupsOffsetOnlyTheirVertexColourGroupOnACopyOfTheMesh()
    {
        // The vertex colours make the groups: two red vertices, one green and one white, so one
        // group should hold vertices 0 and 1.
        var mesh = new Mesh
        {
            vertices = new Vector3[4],
            uv = new Vector2[4],
            colors = new[] { Color.red, Color.red, Color.green, Color.white },
        };
        UVFrameGroups uv = null; MeshFilter mf = null;
        Engine.Build(() =>
        {
            var face = Make("Face", typeof(MeshFilter));
            mf = face.GetComponent<MeshFilter>(); mf.sharedMesh = mesh;
            // autoDetectColorGroups forms the groups from the mesh's vertex colours, and
            // UVFrameGroups uses them to pick which UVs to move.
            face.AddComponent<VertexColorGroups>().autoDetectColorGroups = true;
            uv = face.AddComponent<UVFrameGroups>();
            uv.uvOffsetGroups = new[]
            {
                new UVFrameGroup { name = "eyes", uvOffset = new[] { new UVFrameOffset { name = "open" }, new UVFrameOffset { name = "shut", offset = new Vector2(0.5f, 0) } } },
                new UVFrameGroup { name = "mouth", uvOffset = new[] { new UVFrameOffset { name = "closed" } } },
            };
        });
        Run(1);
        // SetFrame returns true only when it changes the shown frame; the next line shows a repeat
        // returning false.
        Assert.True(uv.SetFrame("eyes", "shut"));
        Assert.False(uv.SetFrame("eyes", "shut"));        // already showing
        // An unknown group name makes SetFrame return false; the test expects no error from it.
        Assert.False(uv.SetFrame("nose", "open"));
        Assert.Equal(1, uv.GetFrame("mouth"));
        // sharedMesh is read again, because the filter now holds a different mesh from the one
        // assigned at build.
        Vector2[] got = mf.sharedMesh.uv;
        Assert.Equal(new Vector2(0.5f, 0), got[0]);
        Assert.Equal(new Vector2(0.5f, 0), got[1]);
        // Vertex 2 is the green one, in the other group, so the eyes' offset leaves it at zero.
        Assert.Equal(Vector2.zero, got[2]);
        Assert.Equal(Vector2.zero, mesh.uv[0]);            // the shared asset is left alone
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SquashKeepsVolumeClampsAndSpringsBackFromASpawn()
    {
        Transform body = null; Squash sq = null;
        Engine.Build(() =>
        {
            body = Make("Body").transform;
            var s = Make("Squash");
            // The Squash component sits on a child but scales its parent, so every check reads
            // body.localScale.
            s.transform.parent = body;
            sq = s.AddComponent<Squash>();
            sq.controlScale = new FloatSpring();
        });
        sq.squashAmount = 0.2f;
        Run(1);
        Assert.Equal(0.8f, body.localScale.y, 3);
        // 1.25 is 1 / 0.8, so x times y stays 1 as y shrinks.
        Assert.Equal(1.25f, body.localScale.x, 3);
        sq.squashAmount = 2f;
        Run(1);
        // An amount of 2 is clamped, and y stops at 0.5 instead of going negative.
        Assert.Equal(0.5f, body.localScale.y, 3);
        sq.squashAmount = 0;
        // squashAmount is reset to 0 first, so only the spawn effect drives the scale; it starts
        // near zero and springs back to 1 within 300 frames.
        sq.SpawnScaleEffect();
        Run(1);
        Assert.True(body.localScale.y < 0.1f);
        Run(300);
        Assert.Equal(1f, body.localScale.y, 2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void DestroyHelpersEndTheirObjects()
    {
        GameObject fading = null, linked = null, link = null, animated = null; Renderer rend = null;
        Engine.Build(() =>
        {
            fading = Make("Ghost", typeof(MeshRenderer));
            rend = fading.GetComponent<Renderer>();
            var fd = fading.AddComponent<FadeAndDestroy>();
            // totalTime 1 makes 30 frames half the fade, hence the alpha of 0.5 below.
            fd.beginDestroy = true; fd.totalTime = 1; fd.useRenderer = rend; fd.propertyName = "_Color";
            link = Make("Anchor");
            linked = Make("Tag-along");
            linked.AddComponent<LinkedDestroy>().otherObject = link;
            animated = Make("Pop", typeof(Animation));
            var anim = animated.GetComponent<Animation>();
            anim.AddClip(new AnimationClip { name = "pop", length = 1 }, "pop");
            anim.Play("pop");
            // The clip is taken from the Animation's own state, so this is the clip that is
            // actually playing.
            animated.AddComponent<DestroyAfterAnimation>().destroyAnimation = anim["pop"].clip;
        });
        Run(30);
        Assert.Equal(0.5f, rend.material.GetColor("_Color").a, 1);
        Object.Destroy(link);
        // Destroy takes effect at the end of a frame, so two frames give LinkedDestroy time to see
        // its link gone and follow it.
        Run(2);
        Assert.True(linked == null);
        Run(25);                                        // past 0.9 of the clip
        // About 57 frames (0.95 s) have passed, so the 1 s fade has not yet finished while the 1 s
        // clip is past 0.9.
        Assert.True(animated == null && fading != null);
        Run(10);
        Assert.True(fading == null);
        Assert.Empty(Engine.Errors);
    }
}

public class KitParticleTests : World
{
    /// <summary>
    /// Turns automatic emission off, then emits exactly one particle of size 0.1 that lives 2 s, so
    /// particles[0] is always that particle.
    /// </summary>
    static Particle[] One(ParticleEmitter e, Vector3 at, Vector3 velocity)
    {
        e.emit = false;
        e.Emit(at, velocity, 0.1f, 2f, Color.white);
        return e.particles;
    }

    [Fact]
    public void ParticleAnimateStepsTheSpriteSheetThenDestroys()
    {
        GameObject go = null; Renderer rend = null;
        Engine.Build(() =>
        {
            go = Make("Spark", typeof(MeshRenderer));
            rend = go.GetComponent<Renderer>();
            // A 2 by 2 grid splits the sheet into quarters, so each frame's texture offset is a
            // multiple of 0.5.
            go.AddComponent<SpriteSheetUV>().gridSize = new Vector2(2, 2);
            go.AddComponent<ParticleAnimate>().playSpeed = 10;
        });
        Run(10);                                        // frame 1 of a 2x2 sheet
        Assert.Equal(new Vector2(0.5f, 0.5f), rend.material.mainTextureOffset);
        Run(20);
        // The spark is still there after 30 frames and gone by 35, which marks when the last frame
        // ends.
        Assert.True(go != null);
        Run(5);                                         // past frame 4
        Assert.True(go == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ParticleFadeFadesBetweenItsTimesThenDestroys()
    {
        GameObject go = null;
        Engine.Build(() =>
        {
            go = Make("Smoke", typeof(MeshRenderer));
            var pf = go.AddComponent<ParticleFade>();
            pf.fadeStart = 0.5f; pf.fadeEnd = 1.5f;
        });
        // 61 frames are about 1.02 s, about halfway from fadeStart 0.5 to fadeEnd 1.5, so the tint
        // alpha is about 0.5.
        Run(61);
        // ParticleFade writes alpha to the "_TintColor" property, not to the main colour.
        Assert.Equal(0.5f, go.GetComponent<Renderer>().material.GetColor("_TintColor").a, 1);
        // 93 frames in all are about 1.55 s, past fadeEnd, and by then the object has destroyed
        // itself.
        Run(32);
        Assert.True(go == null);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ParticlesMagicLaunchesWithTheBodyThenDragsAndColoursByAge()
    {
        ParticleEmitter em = null; Rigidbody rb = null;
        Engine.Build(() =>
        {
            rb = Make("Wand", typeof(Rigidbody)).GetComponent<Rigidbody>();
            // A kinematic body keeps the velocity set here, so the particle has a steady 3 to
            // inherit.
            rb.isKinematic = true; rb.velocity = new Vector3(3, 0, 0);
            var go = Make("Magic", typeof(ParticleEmitter));
            em = go.GetComponent<ParticleEmitter>();
            var pm = go.AddComponent<ParticlesMagic>();
            // originGravityForce 0 turns the pull toward the origin off, so the drag alone slows
            // the particle.
            pm.rb = rb; pm.drag = 2; pm.originGravityForce = 0;
            // The red curve falls in a straight line from 1 to 0, so red is 1 minus the share of
            // the particle's life used.
            pm.redCurve = new AnimationCurve(new Keyframe(0, 1, -1, -1), new Keyframe(1, 0, -1, -1));
            pm.greenCurve = pm.blueCurve = pm.alphaCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 1));
        });
        One(em, Vector3.zero, Vector3.zero);
        Run(1);
        // On its first frame the particle takes the body's x velocity of 3.
        Assert.Equal(3f, em.particles[0].velocity.x, 3);
        Run(20);
        Particle p = em.particles[0];
        Assert.True(p.velocity.x < 2.9f && p.position.x > 0);
        // Worked: after 21 frames, about 0.35 s of a 2 s life, the share used is about 0.175, so
        // red is about 0.83.
        Assert.Equal(1 - (p.startEnergy - p.energy) / p.startEnergy, p.color.r, 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LegacyParticleHelpersPullToTheCentreAndFaceTheirMotion()
    {
        ParticleEmitter pull = null, face = null;
        Engine.Build(() =>
        {
            pull = Make("Vortex", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
            var g = pull.gameObject.AddComponent<LegacyParticleSphereGrav>();
            // destroyRadius 0.3 is far smaller than the starting distance of 2, so the particle is
            // only pulled in and not removed during the 20 frames.
            g.gravForce = 20; g.destroyRadius = 0.3f;
            face = Make("Leaves", typeof(ParticleEmitter)).GetComponent<ParticleEmitter>();
            face.gameObject.AddComponent<LegacyParticleFollowSpeed>();
        });
        One(pull, new Vector3(2, 0, 0), Vector3.zero);
        One(face, Vector3.zero, new Vector3(0, 1, 0));
        Run(20);
        Assert.True(pull.particles[0].position.x < 1.9f);
        // Moving straight up, along +y, gives a facing angle of 90 degrees.
        Assert.Equal(90f, face.particles[0].rotation, 2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShrinkParticleOverTimeShrinksToNothingThenDestroys()
    {
        GameObject go = null;
        Engine.Build(() =>
        {
            go = Make("Ember");
            go.transform.localScale = Vector3.one * 2;
            go.AddComponent<ShrinkParticleOverTime>().shrinkTime = 1;
        });
        // 31 frames are about 0.52 s of the 1 s shrink, so the scale is about halfway from 2 to 0.
        Run(31);
        Assert.Equal(1f, go.transform.localScale.x, 1);
        Run(31);
        // About 1.03 s in, the scale has reached nothing, and the object has destroyed itself.
        Assert.True(go == null);
        Assert.Empty(Engine.Errors);
    }
}

public class KitHelperTests : World
{
    [Fact]
    public void FindUtilitySearchesUpTheTreeAndByTagAndName()
    {
        GameObject root = null, leaf = null, hidden = null, a = null, b = null;
        Engine.Build(() =>
        {
            root = Make("Hero", typeof(Animation));
            var mid = Make("Spine"); mid.transform.parent = root.transform;
            leaf = Make("Hand"); leaf.transform.parent = mid.transform;
            // The cape is inactive and the hat active; only the hat is a candidate for the
            // renderer search below.
            hidden = Make("Cape", typeof(MeshRenderer)); hidden.transform.parent = leaf.transform; hidden.SetActive(false);
            var shown = Make("Hat", typeof(MeshRenderer)); shown.transform.parent = root.transform;
            a = Make("Rat A"); a.tag = "Enemy"; a.transform.position = new Vector3(2, 0, 0);
            b = Make("Rat B"); b.tag = "Enemy"; b.transform.position = new Vector3(-2, 0, 0);
        });
        // The search climbs from Hand through Spine to Hero to find the Animation.
        Assert.Same(root.GetComponent<Animation>(), FindUtility.ReverseFindAnimation(leaf.transform));
        Assert.Equal("Hat", FindUtility.ReverseFindRenderer(leaf.transform).name);   // the inactive one is skipped
        // No object in the tree has a Rigidbody, so the upward search returns null.
        Assert.Null(FindUtility.ReverseFindRigidbody(leaf.transform));
        Assert.Same(b, FindUtility.FindWithTagAndName("Enemy", "Rat B"));
        Assert.Same(a, FindUtility.GetClosest(Vector3.zero, new[] { a, b }));         // a tie keeps the first
        // "Hand" is the only name here that contains "and", and it is a grandchild of root, so the
        // search goes below direct children.
        Assert.Same(leaf, FindUtility.FindWithNameInObjChildren_Contains(root, "and"));
        Object.Destroy(a);
        // Destroy only takes effect at the end of the frame, so a frame passes before the search
        // by tag is run again.
        Run(1);
        Assert.Same(b, FindUtility.FindWithTagAndName("Enemy", "anything"));            // the only one
    }

    [Fact]
    public void BoundsHelpersTestAroundACentreAndLeaveTheirBoundsAlone()
    {
        var box = new Bounds(Vector3.zero, Vector3.one * 2);
        // The bounds are moved to the given centre: 10.5 against centre 10 is 0.5 off, inside the
        // box's half-size of 1, while 0.5 is 9.5 off and outside.
        Assert.True(BoundsUtility.BoundsContainsWithCenter(box, new Vector3(10.5f, 0, 0), new Vector3(10, 0, 0)));
        Assert.False(BoundsUtility.BoundsContainsWithCenter(box, new Vector3(0.5f, 0, 0), new Vector3(10, 0, 0)));
        var arr = new BoundsArray { bounds = new[] { box, new Bounds(new Vector3(5, 0, 0), Vector3.one) } };
        // 15 against centre 10 is 5 off, which falls in the second box around 5; 3 is -7 off and
        // falls in neither.
        Assert.True(arr.ContainsWithCenter(new Vector3(15, 0, 0), new Vector3(10, 0, 0)));
        Assert.False(arr.ContainsWithCenter(new Vector3(3, 0, 0), new Vector3(10, 0, 0)));
        // After the centred tests, the stored bounds still sit where they were made.
        Assert.Equal(new Vector3(5, 0, 0), arr.bounds[1].center);
        Assert.True(arr.Contains(new Vector3(5, 0, 0)));
    }

    [Fact]
    public void PhysicsUtilityPushesOnlyTowardsTheVelocityItLacks()
    {
        // x is already 4 against a target of 2 and gets no push; y lacks 1 and, times 2, gives 2.
        Assert.Equal(new Vector3(0, 2, 0), PhysicsUtility.GetForceForVelocity(new Vector3(4, 0, 0), new Vector3(2, 1, 0), 2));
        Assert.Equal(new Vector3(-36, 0, 0), PhysicsUtility.GetForceForVelocity(new Vector3(2, 0, 0), new Vector3(-4, 0, 0), 1, 2));
        Rigidbody rb = null;
        // Gravity is off, so the forces applied below are the only thing changing the velocity.
        Engine.Build(() => { rb = Make("Box", typeof(Rigidbody)).GetComponent<Rigidbody>(); rb.useGravity = false; });
        rb.velocity = new Vector3(4, 0, 0);
        PhysicsUtility.ApplyForceForVelocity(rb, new Vector3(2, 1, 0), 50);   // already faster along x
        Run(2);
        Assert.Equal(4f, rb.velocity.x, 3);
        // The vector form keeps x at 4, above its target, and brings y up to its target of 1.
        Assert.Equal(1f, rb.velocity.y, 3);
        PhysicsUtility.ApplyForceForXVelocity(rb, 2, 50);                      // one axis: brakes
        Run(2);
        Assert.Equal(2f, rb.velocity.x, 3);
    }

    [Fact]
    public void AnimationCurveSetLinearStraightensSegmentsOfACopy()
    {
        // Keyframes built from time and value alone have zero tangents, which the check on smooth
        // below relies on.
        var smooth = new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 1), new Keyframe(3, 3));
        var line = AnimationCurveUtility.SetLinear(smooth);
        // With straight segments, time 1 is halfway from (0, 0) to (2, 1), giving 0.5; time 2.5 is
        // halfway from 1 to 3, giving 2.
        Assert.Equal(0.5f, line.Evaluate(1), 3);
        Assert.Equal(2f, line.Evaluate(2.5f), 3);
        // The source curve keeps its zero tangent, so SetLinear changes a copy and leaves its
        // argument alone.
        Assert.Equal(0f, smooth.keys[1].inTangent);
        // The length is the time span from the first key at 0 to the last at 3.
        Assert.Equal(3f, AnimationCurveUtility.GetLength(line));
    }

    [Fact]
    public void FollowFindsItsTargetKeepsTheOffsetAndMirrorsItWithTheRoot()
    {
        GameObject hero = null; Follow f = null;
        Engine.Build(() =>
        {
            hero = Make("Hero"); hero.tag = "Player";
            var bal = Make("Balloon"); bal.transform.position = new Vector3(2, 1, 0);
            f = bal.AddComponent<Follow>();
            f.findTag = "Player"; f.x = f.y = true;
        });
        // The first frame finds the hero by tag and takes the balloon's offset from it, which here
        // is (2, 1, 0).
        Run(1);
        hero.transform.position = new Vector3(5, 0, 0);
        Run(1);
        // The hero moved to x 5, so the balloon follows to 5 + 2 and keeps y 1.
        Assert.Equal(new Vector3(7, 1, 0), f.transform.position);
        f.rootCharacter = hero.transform; f.useRootCharSide = true;
        hero.transform.localScale = new Vector3(-1, 1, 1);
        Run(1);
        // With the root's x scale at -1, the x offset flips sign: 5 - 2 = 3.
        Assert.Equal(new Vector3(3, 1, 0), f.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FollowBreakLetsGoPastItsDistanceAndPlaysTheBreak()
    {
        GameObject boat = null; FollowBreak fb = null;
        Engine.Build(() =>
        {
            boat = Make("Boat");
            var plank = Make("Plank", typeof(Animation));
            plank.GetComponent<Animation>().AddClip(new AnimationClip { name = "snap", length = 1 }, "snap");
            fb = plank.AddComponent<FollowBreak>();
            fb.target = boat.transform; fb.x = true; fb.breakDist = 1;
            fb.playBreakAnim = plank.GetComponent<Animation>()["snap"].clip;
        });
        Run(1);
        boat.transform.position = new Vector3(0.5f, 0, 0);
        Run(1);
        // The boat is 0.5 away, inside breakDist 1, so the plank still follows.
        Assert.False(fb.breakFollow);
        boat.transform.position = new Vector3(2, 0, 0);
        Run(1);
        // A distance of 2 is past breakDist, so the link breaks and the snap clip starts on the
        // same frame.
        Assert.True(fb.breakFollow && fb.GetComponent<Animation>()["snap"].enabled);
        boat.transform.position = new Vector3(9, 0, 0);
        Run(1);
        // Once broken, the plank stays at x 2, where it was on the breaking frame, however far the
        // boat goes.
        Assert.Equal(2f, fb.transform.position.x);
    }

    [Fact]
    public void UnparentDetachesAtOnceOrAtTheEndOfTheFrame()
    {
        Transform now = null, later = null;
        Engine.Build(() =>
        {
            var holder = Make("Holder").transform;
            now = Make("Now").transform; now.parent = holder; now.gameObject.AddComponent<Unparent>();
            // waitForEndOfFrame puts the detach off until the end of that frame, which still lands
            // within the one frame run below.
            later = Make("Later").transform; later.parent = holder; later.gameObject.AddComponent<Unparent>().waitForEndOfFrame = true;
        });
        Run(1);
        Assert.Null(now.parent);
        Assert.Null(later.parent);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void CheckProximityTogglesAsTargetsComeAndGo()
    {
        Transform cat = null; CheckProximity cp = null;
        Engine.Build(() =>
        {
            cat = Make("Cat").transform; cat.position = new Vector3(5, 0, 0);
            cp = Make("Sensor").AddComponent<CheckProximity>();
            // The null entry in the list must be skipped without an error, which the empty Errors
            // check at the end confirms.
            cp.checkObjects = new[] { null, cat }; cp.range = 2; cp.inRange = new ToggleBoolean();
        });
        Run(1);
        Assert.False(cp.inRange.current);
        cat.position = new Vector3(1, 0, 0);
        Run(1);
        // toggledTrue marks the frame on which inRange turns true, the one where the cat came
        // within range 2.
        Assert.True(cp.inRange.toggledTrue);
        Assert.Empty(Engine.Errors);
    }
}

public class KitDebugTests : World
{
    [Fact]
    public void FpsShowsTheFrameRateAndFlagsBadPerformance()
    {
        // No Engine.Build here, since the component needs no other setup before the loop starts.
        var fps = Make("FPS").AddComponent<FPS>();
        Run(40);
        Assert.InRange(fps.fps, 60, 62);          // counted per half second, each one frame late
        Assert.Contains(fps.fps.ToString(), Engine.GuiLabels);
        Assert.DoesNotContain("Bad perf.", Engine.GuiLabels);
        try
        {
            // At 1/20 s a frame, 25 frames are 1.25 s, long enough for the half-second counts to
            // settle at about 20.
            Engine.FrameTime = 1 / 20f;
            Run(25);
        }
        finally { Engine.FrameTime = 1 / 60f; }
        Assert.InRange(fps.fps, 20, 22);
        Assert.Contains("Bad perf.", Engine.GuiLabels);
    }

    [Fact]
    public void ResetLevelReloadsTheSceneOnItsKey()
    {
        // The scene is registered as a builder, so a reload runs it again and makes a fresh crate.
        Engine.RegisterScene("Test Room", () =>
        {
            Make("Resetter").AddComponent<ResetLevel>().key = KeyCode.R;
            Make("Crate");
        });
        Engine.LoadScene("Test Room");
        var crate = GameObject.Find("Crate");
        Run(2);
        Assert.True(crate != null);
        // Holding r for one frame matches the KeyCode.R set on the component and reloads the
        // scene.
        Hold(1, "r");
        Assert.True(crate == null);
        // The old crate reads as destroyed while a new one with the same name exists, and the
        // scene keeps its name.
        Assert.NotNull(GameObject.Find("Crate"));
        Assert.Equal("Test Room", Engine.ActiveScene);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ResetPositionPutsTheObjectBackOnItsKey()
    {
        var go = Make("Ball");
        go.transform.position = new Vector3(1, 2, 3);
        go.AddComponent<ResetPosition>();
        // One frame lets the component record the starting position before the ball is moved.
        Run(1);
        go.transform.position = new Vector3(9, 9, 9);
        // No key is set on ResetPosition, so r here is the component's default.
        Hold(1, "r");
        Assert.Equal(new Vector3(1, 2, 3), go.transform.position);
    }

    [Fact]
    public void ListAnimWeightsListsEveryState()
    {
        Animation anim = null;
        Engine.Build(() =>
        {
            anim = Make("Dummy", typeof(Animation)).GetComponent<Animation>();
            anim.AddClip(new AnimationClip { name = "walk", length = 1 }, "walk");
            anim.AddClip(new AnimationClip { name = "run", length = 1 }, "run");
            anim.gameObject.AddComponent<ListAnimWeights>();
        });
        // A blend time of 0 sets walk's weight to 0.5 at once.
        anim.Blend("walk", 0.5f, 0);
        anim["run"].layer = 2;
        Run(1);
        // Each animation state gives one label, which is why two clips give exactly two labels.
        Assert.Equal(2, Engine.GuiLabels.Count);
        Assert.StartsWith("Dummy - Animation: walk : 0.5 - time: ", Engine.GuiLabels[0]);
        Assert.EndsWith(" - layer: 2", Engine.GuiLabels[1]);
        Assert.Empty(Engine.Errors);
    }
}
