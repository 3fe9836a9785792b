// The rest of the J32 animation kit and J34's RotationInertia: vertex-colour group alphas, mesh
// bones and proportions, spring-driven secondary motion, material colour animators and the
// late switches, each run by the loop in a small scene and read back.
using UnityEngine;
using Xunit;

public class KitRestGroupTests : KitMoreWorld
{
    [Fact]
    public void ColourGroupScriptsShowOneFrameSetAlphaAndPlayCurvesOnTheirGroupOnly()
    {
        Color yellow = new Color(1, 1, 0, 1);
        // Eight vertices in four two-vertex colour groups: red 0–1, green 2–3, blue 4–5 and yellow
        // 6–7. The assertions show frame IDs 0 and 1 selecting the red and green groups, blue
        // taking a fixed alpha, and yellow following a curve.
        var asset = new Mesh { vertices = new Vector3[8], colors = new[] { Color.red, Color.red, Color.green, Color.green, Color.blue, Color.blue, yellow, yellow } };
        MeshFilter mf = null; AlphaColorGroups frames = null; VColorGroupAlpha fade = null;
        Engine.Build(() =>
        {
            var go = Make("Sign", typeof(MeshFilter));
            mf = go.GetComponent<MeshFilter>(); mf.sharedMesh = asset;
            go.AddComponent<VertexColorGroups>().autoDetectColorGroups = true;
            frames = go.AddComponent<AlphaColorGroups>();
            frames.alphaFrameGroups = new[] { new AlphaFrameGroup { frameID = new[] { 0, 1 } } };
            fade = go.AddComponent<VColorGroupAlpha>();
            // Magenta matches no vertex colour in the mesh, so this second entry finds no group;
            // the hasScrollGroup check further down reads that back.
            fade.setAlphaGroups = new[] { new ControlCGroupAlpha { color = Color.blue, alpha = 0.25f }, new ControlCGroupAlpha { color = Color.magenta, alpha = 0.5f } };
            // The assertions read this curve as alpha rising from 0 to 1 over two seconds. After
            // one frame yellow's alpha equals Time.time / 2, and after the long run it holds at 1.
            go.AddComponent<AlphaCGroupCurveAnim>().anims = new[] { new GroupCurveAnim { color = yellow, curveAnim = Line(2, 0, 1) } };
        });
        // Reads the filter's current mesh, not the asset, because the scripts leave the asset's
        // colours as they were, as the last checks show.
        float A(int v) => mf.sharedMesh.colors[v].a;
        // Later steps set currentFrame and read frameChange and previousFrame through g.
        AlphaFrameGroup g = frames.alphaFrameGroups[0];
        // First frame: frame 0 shows red at alpha 1 and hides green at 0, and blue takes its set
        // 0.25.
        Run(1);
        Assert.Equal((1f, 1f, 0f, 0.25f), (A(0), A(1), A(2), A(4)));
        Assert.Equal(Time.time / 2, A(6), 3);
        // Both changes are made in place on the live arrays. The next frame must swap red and
        // green and pick up blue's new 0.75.
        g.currentFrame = 1; fade.setAlphaGroups[0].alpha = 0.75f;
        Run(1);
        Assert.Equal((0f, 1f, 0.75f, true), (A(0), A(2), A(4), g.frameChange));
        // frameChange is true only on the frame the switch happened, so one more frame clears it.
        Run(1);
        Assert.False(g.frameChange);
        g.currentFrame = 5;                                      // no such frame: ignored
        Run(1);
        // Frame 5 is past the two frame entries, so green stays shown and previousFrame still
        // records 1.
        Assert.Equal((1f, 1), (A(2), g.previousFrame));
        g.currentFrame = -1;                                     // hides the shown frame
        Run(1);
        Assert.Equal((0f, 0f), (A(0), A(2)));
        Assert.False(fade.setAlphaGroups[1].hasScrollGroup);
        // 120 frames is two more seconds at the 60 frames a second these tests step. That is past
        // the curve's end, so yellow holds at full alpha.
        Run(120);
        Assert.Equal(1f, A(7));
        Assert.Equal(1f, asset.colors[2].a);                     // the asset is left alone
        Assert.Empty(Engine.Errors);
    }
}

public class KitRestPoseTests : KitMoreWorld
{
    [Fact]
    public void CustomBoneMovesAndTurnsOnlyItsColouredVerticesInTheMeshSpace()
    {
        // Mesh-space x values are 0, 1 and 2. The two red vertices belong to the bone and the
        // white one does not.
        var asset = new Mesh { vertices = new[] { Vector3.zero, Vector3.right, 2 * Vector3.right }, colors = new[] { Color.red, Color.red, Color.white } };
        MeshFilter mf = null; CustomBone bone = null;
        Engine.Build(() =>
        {
            // The body sits at world x = 1, so mesh point (1,0,0) is world (2,0,0), where the bone
            // starts.
            var body = Make("Body", typeof(MeshFilter)); body.transform.position = Vector3.right;
            mf = body.GetComponent<MeshFilter>(); mf.sharedMesh = asset;
            bone = On<CustomBone>("Bone", 2 * Vector3.right); bone.meshFilter = mf; bone.vertexColor = Color.red;
        });
        Run(1);
        // By the end of the first frame the bone has collected exactly the two red vertices.
        Assert.Equal(2, bone.vertices.Length);
        // Raising the bone by 1 lifts both red vertices by (0,1,0) in mesh space, while the white
        // one stays at (2,0,0).
        bone.transform.position = new Vector3(2, 1, 0);
        Run(1);
        Vector3[] v = mf.sharedMesh.vertices;
        Near(new Vector3(0, 1, 0), v[0]); Near(new Vector3(1, 1, 0), v[1]); Near(2 * Vector3.right, v[2]);
        bone.transform.rotation = Quaternion.Euler(0, 0, 90);    // about the bone at (2,1)
        Run(1);
        v = mf.sharedMesh.vertices;
        // Traced: the bone at world (2,1) is mesh (1,1). Vertex 0 at mesh (0,1) is offset (-1,0),
        // which a 90° turn about z takes to (0,-1), giving (1,0). Vertex 1 sits on the bone and
        // stays put.
        Near(Vector3.right, v[0]); Near(new Vector3(1, 1, 0), v[1]);
        Near(Vector3.zero, asset.vertices[0]);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ProportionAndRelativeBonesOffsetFromRestAndPoseLerpBlendsByTheStillWeight()
    {
        Transform arm = null, tip = null, head = null, jaw = null, hip = null, rig = null;
        ChangeProportions cp = null; SetRelativeBones rel = null; PoseLerp pose = null; PlayStillAnimation still = null;
        Engine.Build(() =>
        {
            cp = On<ChangeProportions>("Body", Vector3.zero);
            // The arm's rest local position is (0,1,0). The deltas below give (1,1,0), an x scale
            // of 1 + 1 = 2 and a 30° turn about z.
            arm = Make("Arm").transform; arm.parent = cp.transform; arm.localPosition = Vector3.up;
            cp.bodyParts = new[] { new BodyPartProportion { transform = arm, deltaPosition = Vector3.right, deltaScale = Vector3.right, deltaRotation = new Vector3(0, 0, 30) } };
            var skin = Make("Skin", typeof(SkinnedMeshRenderer)).GetComponent<SkinnedMeshRenderer>();
            tip = Make("Tip").transform; skin.bones = new[] { tip };
            rel = skin.gameObject.AddComponent<SetRelativeBones>(); rel.skinnedMesh = skin; rel.getBones = true;
            rel.bones = new[] { new PreserveLocalPositionBone { bone = tip, delta = Vector3.up } };
            still = On<PlayStillAnimation>("Still", Vector3.zero); still.enabled = false;
            var src = Make("Source").transform;
            // Makes a child of parent turned z degrees about z. The source head is at 90 and the
            // source jaw at 40, while the rig copies start at 0.
            Transform Bone(string name, Transform parent, float z) { var t = Make(name).transform; t.parent = parent; t.localRotation = Quaternion.Euler(0, 0, z); return t; }
            Transform srcHead = Bone("Head", src, 90), srcJaw = Bone("Jaw", src, 40);
            hip = Make("Hip").transform; hip.localPosition = Vector3.up;
            rig = Make("Rig").transform;
            head = Bone("Head", rig, 0); jaw = Bone("Jaw", rig, 0);
            // The Pose object's scale of 2 multiplies the hip's movement before it reaches the
            // rig.
            pose = On<PoseLerp>("Pose", Vector3.zero); pose.transform.localScale = 2 * Vector3.one;
            pose.anim = still; pose.lerpValue.speed = 30;
            // Lerped rotations ease toward their sources at the lerp speed, while forced ones are
            // copied outright. After five frames the head is past 80° but the jaw is exactly 40°.
            pose.lerpLocalRotation = new[] { head }; pose.lerpLocalRotationSource = new[] { srcHead };
            pose.forceLocalRotation = new[] { jaw }; pose.forceLocalRotationSource = new[] { srcJaw };
            // The rig is moved by the hip's change from its start at (0,1,0), so nothing moves
            // until the hip does.
            pose.deltaPosSource = hip; pose.addDeltaPos = new[] { rig };
        });
        Run(3);
        Near(new Vector3(1, 1, 0), arm.localPosition);           // reset, then the delta once
        Assert.Equal(2f, arm.localScale.x, 3); Assert.Equal(30f, arm.localEulerAngles.z, 2);
        Assert.Equal(Vector3.zero, tip.localPosition);           // getBones dropped the inspector delta
        // With the position delta set to zero, the arm returns to its rest (0,1,0).
        cp.bodyParts[0].deltaPosition = Vector3.zero; rel.bones[0].delta = new Vector3(0, 0.5f, 0);
        Run(2);
        Near(Vector3.up, arm.localPosition);
        Near(Vector3.up, tip.localPosition);
        Assert.True(head.localEulerAngles.z > 80);                // toward the source while the still weight is 0
        Assert.Equal(40f, jaw.localEulerAngles.z, 2);
        Near(Vector3.zero, rig.position);
        // The hip moves by (0,0.5,0). playNow is a one-shot request that is cleared once the still
        // animation starts.
        hip.localPosition = new Vector3(0, 1.5f, 0); pose.playNow = true;
        still.stillAnimationWeightControl.current = 1;            // a full still pose: no blend
        Run(1);
        Near(Vector3.up, rig.position);                          // (0,0.5) scaled by 2
        Assert.True(still.animationPlay.current && !pose.playNow);
        // After these thirty frames, resetting the head shows it is no longer pulled toward its
        // source.
        Run(30);                                                 // the blend eases out
        head.localRotation = Quaternion.identity;
        Run(1);
        Assert.Equal(0f, head.localEulerAngles.z, 1);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ScaleJointCharSavesAnEndBlendsScaleAndAnchorsAndGrowsOnSpawn()
    {
        ScaleJointChar sj = null; HingeJoint knee = null;
        Engine.Build(() =>
        {
            sj = On<ScaleJointChar>("Giant", Vector3.zero);
            knee = Make("Knee", typeof(HingeJoint)).GetComponent<HingeJoint>();
            knee.transform.parent = sj.transform; knee.transform.localPosition = Vector3.up;
            // scaleRange blends between these two: a range of 0.5 gives a scale of 1 + 0.5 × (2 −
            // 1) = 1.5.
            sj.scaleSmall = Vector3.one; sj.scaleBig = 2 * Vector3.one;
            sj.hJoints_ConnectedAnchor_Big = new[] { new Vector3(0, 3, 0) };
            sj.scaleEffectCurve = Line(0.5f, 0, 1); sj.scaleEffectCurve_Mul = 1;
        });
        // saveOnSmall acts once. One frame records the knee's connected anchor, here local
        // (0,1,0), as the small-end anchor, clears the flag and turns automatic anchor setup off.
        sj.saveOnSmall = true;
        Run(1);
        Assert.False(sj.saveOnSmall || knee.autoConfigureConnectedAnchor);
        Near(Vector3.up, sj.hJoints_ConnectedAnchor_Small[0]);
        // Half way: the anchor lerps from (0,1,0) to (0,3,0), giving (0,2,0).
        sj.scaleRange = 0.5f;
        Run(1);
        Near(1.5f * Vector3.one, sj.transform.localScale);
        Near(new Vector3(0, 2, 0), knee.connectedAnchor);
        // The spawn effect drops back to the small scale on the next frame, then grows along the
        // effect curve times its multiplier.
        sj.ApplySpawnEffect();
        Run(1);
        Near(Vector3.one, sj.transform.localScale);
        // Forty more frames bring the range up to near 1.
        Run(40);
        float end = sj.scaleRange;
        Assert.InRange(end, 0.95f, 1f);
        Run(10);
        Assert.Equal(end, sj.scaleRange);                        // held after the curve's last key
        Assert.Empty(Engine.Errors);
    }
}

public class KitRestMotionTests : KitMoreWorld
{
    [Fact]
    public void SecondaryAnimationLagsBehindMotionSettlesAndTakesAShake()
    {
        // speed is captured by the driver lambda, so setting it to 0 later stops the root.
        Transform root = null, tail = null; SecondaryAnimation sa = null; float speed = 0.1f;
        Engine.Build(() =>
        {
            // The lambda captures the variable root, not its current null value, so it sees the
            // transform made on the next line.
            Drive(() => root.position += new Vector3(speed, 0, 0));
            root = Make("Cat").transform;
            tail = Make("Tail").transform; tail.parent = root; tail.localPosition = Vector3.up;
            sa = tail.gameObject.AddComponent<SecondaryAnimation>();
            // useAccel is off, so the offset tracks speed rather than change of speed, and at a
            // steady speed the lag stays fixed instead of fading.
            sa.springForce = 10; sa.damp = 10; sa.multiplier = new Vector2(0.05f, 0.05f); sa.useAccel = false;
        });
        Run(240);
        Assert.Equal(-0.3f, tail.position.x - root.position.x, 1);   // 6 u/s × 0.05 behind
        speed = 0;
        // Once the root stops, the spring brings the tail back to its rest offset of one unit
        // above the root.
        Run(400);
        Near(root.position + Vector3.up, tail.position);
        // The call sets shakeVel, which the next frame consumes while throwing the tail upward
        // past its rest.
        sa.AddShakeVelocity(new Vector3(0, 3, 0));
        Run(1);
        Assert.True(tail.position.y > root.position.y + 1.01f && !sa.shakeVel);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SecondaryAnimationBoneOffsetsByItsBonesClimbAndItsWindSettles()
    {
        Transform ear = null; SecondaryAnimationBone sb = null;
        Engine.Build(() =>
        {
            Drive(() => ear.position = new Vector3(0, Time.time, 0));   // an animated bone climbing 1 u/s
            var info = On<TransformSpeedInfo>("Ear", Vector3.zero); info.useUpdate = true; ear = info.transform;
            sb = ear.gameObject.AddComponent<SecondaryAnimationBone>(); sb.bone = info;
            // wind starts at 1 and decays. The 0.5 offset lands on top of wherever the driver puts
            // the bone each frame.
            sb.verticalPositiveOffset = new Vector3(0, 0.5f, 0); sb.wind = 1;
        });
        Run(60);
        Assert.Equal(0.8f, sb.wind, 2);                           // settles 0.2 a second
        Run(300);
        // After six more seconds the bone rides a steady 0.5 above the driven height.
        Assert.Equal(0.5f, ear.position.y - Time.time, 2);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void RotationInertiaLeansWithAccelerationUpToItsLimitAndSquashPhysicsSpringsBack()
    {
        TransformSpeedInfo info = null; RotationInertia ri = null; SquashPhysics sp = null; Squash sq = null;
        Engine.Build(() =>
        {
            info = On<TransformSpeedInfo>("Lamp", Vector3.zero);
            // Only the x part of the multiplier is non-zero, so sideways acceleration leans the
            // lamp about z.
            ri = info.gameObject.AddComponent<RotationInertia>(); ri.multiplier = new Vector2(1, 0);
            ri.currentRotation.springForce = 1; ri.currentRotation.damp = 20;
            // A body at rest with no gravity gives SquashPhysics no acceleration, so the squash
            // settles at addSquash, 0.1.
            var body = Make("Body", typeof(Rigidbody)); body.GetComponent<Rigidbody>().useGravity = false;
            body.AddComponent<RigidbodyAccelerationInfo>();
            var s = Make("Squash"); s.transform.parent = body.transform;
            sq = s.AddComponent<Squash>(); sp = s.AddComponent<SquashPhysics>();
            sp.multiplier = 1; sp.addSquash = 0.1f;
        });
        info.acceleration = new Vector3(100, 0, 0);
        Run(600);
        // A large push leans it to 35°, which the test name treats as the limit.
        Assert.Equal(35f, ri.transform.localEulerAngles.z, 0);
        info.acceleration = new Vector3(-100, 0, 0);
        Run(600);
        // The reverse push gives −35°, which Unity reads back as 360 − 35 = 325.
        Assert.Equal(325f, ri.transform.localEulerAngles.z, 0);
        Assert.Equal(0.1f, sq.squashAmount, 4);
        // The external input is taken once and reset to 0, briefly pushing the squash above 0.25
        // before it springs back.
        sp.externalSquashInput = 0.2f;
        Run(1);
        Assert.True(sq.squashAmount > 0.25f && sp.externalSquashInput == 0);
        Run(600);
        Assert.Equal(0.1f, sq.squashAmount, 2);
        Assert.Empty(Engine.Errors);
    }
}

public class KitRestMaterialTests : KitMoreWorld
{
    [Fact]
    public void BlinkMaterialShowsAlternatesItsColourAndHides()
    {
        BlinkMaterial blink = null; Renderer rend = null;
        Engine.Build(() =>
        {
            blink = On<BlinkMaterial>("Star", Vector3.zero, typeof(MeshRenderer)); rend = blink.GetComponent<Renderer>();
            // The renderer starts hidden, and turning show on enables it on the next frame.
            rend.enabled = false;
            // Both phases are set to 0.1 s, six frames each.
            blink.blink.ADuration = blink.blink.BDuration = new Vector2(0.1f, 0.1f);
            blink.show.current = true;
        });
        Run(1);
        Assert.True(rend.enabled);
        Assert.Equal(0f, rend.material.GetColor("_Color").a);    // B comes first
        // Nine frames in, 0.15 s, the blink is in its A phase with the plain white colour.
        Run(8);
        Assert.Equal(Color.white, rend.material.GetColor("_Color"));
        blink.show.current = false;
        Run(1);
        Assert.False(rend.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ColourAnimatorsFollowTheirCurvesFadeInAndRestartWithTheirAnimation()
    {
        ColorAnimation ca = null; PlayAnimation pa = null; AnimationAlphaCurve ghost = null; Animation ghostAnim = null;
        Engine.Build(() =>
        {
            var sync = On<CombineColorWAnim>("Sync", Vector3.zero);    // reads playAgain before PlayAnimation clears it
            ca = On<ColorAnimation>("Glow", Vector3.zero, typeof(MeshRenderer), typeof(Animation));
            ca.colorProperty = "_TintColor"; ca.multiplyColor = Color.white;
            // Red runs from 0 to 1 across the one-second clip while the other channels hold at 1.
            // After 20 frames, 19 steps of 1/60 have passed, so red is 19/60.
            ca.red = Line(1, 0, 1); ca.green = ca.blue = ca.alpha = Line(1, 1, 1);
            // Alpha lerps toward the multiply colour only after the half-second fade-in delay of
            // 30 frames, and speed 60 carries it to 1 within the next ten.
            ca.lerpMColorAlpha = true; ca.fadeIn = true; ca.fadeInDelay = 0.5f; ca.mColLerp.speed = 60;
            pa = ca.gameObject.AddComponent<PlayAnimation>(); pa.animationClip = Clip(ca.GetComponent<Animation>(), "glow", 1);
            sync.anim = pa; sync.cAnim = ca;
            ghost = On<AnimationAlphaCurve>("Ghost", Vector3.zero, typeof(MeshRenderer), typeof(Animation)); ghostAnim = ghost.GetComponent<Animation>();
            // The ghost's alpha is hidden at 0 for the first 20 frames. After that it follows the
            // clip's normalized time, about 0.33 on this two-second clip after 40 frames.
            ghost.animationClip = Clip(ghostAnim, "float", 2); ghost.alphaCurve = Line(1, 0, 1); ghost.propertyName = "_Color"; ghost.hideUntil = 0.5f;
        });
        Color Tint() => ca.GetComponent<Renderer>().material.GetColor("_TintColor");
        float Ghost() => ghost.GetComponent<Renderer>().material.GetColor("_Color").a;
        // The float clip is enabled at full weight by hand, so the ghost has a running state to
        // read.
        ghostAnim["float"].enabled = true; ghostAnim["float"].weight = 1;
        Run(20);
        Assert.Equal(19 / 60f, Tint().r, 3);
        Assert.Equal(0f, Tint().a);                              // not faded in yet
        Assert.Equal(0f, Ghost());
        Run(20);
        Assert.Equal(1f, Tint().a, 3);
        Assert.Equal(ghostAnim["float"].normalizedTime, Ghost(), 2);
        Assert.True(Ghost() > 0.25f);
        // playAgain restarts the clip, so red drops back to 0 on the next frame.
        pa.playAgain = true;
        Run(1);
        Assert.Equal(0f, Tint().r, 3);
        Assert.Empty(Engine.Errors);
    }
}

public class KitRestSwitchTests : KitMoreWorld
{
    [Fact]
    public void LateRendererMeshSwapAndAnimSetSwitchOnTheirTurn()
    {
        Renderer pop = null; MeshFilterSwap swap = null; MeshFilter mf = null; Animation now = null, later = null;
        var a = new Mesh { name = "a" }; var b = new Mesh { name = "b" };
        Engine.Build(() =>
        {
            // The renderer starts off and is switched on only after a few frames, not at once.
            pop = On<EnableRendererLate>("Pop", Vector3.zero, typeof(MeshRenderer)).GetComponent<Renderer>(); pop.enabled = false;
            swap = On<MeshFilterSwap>("Door", Vector3.zero); swap.meshes = new[] { a, b };
            mf = Make("Model", typeof(MeshFilter)).GetComponent<MeshFilter>(); mf.transform.parent = swap.transform; mf.sharedMesh = a;
            Animation Cat(string name, bool playNow, bool playDelayed)
            {
                var psa = On<PlayStillAnimation>(name, Vector3.zero, typeof(Animation)); var anim = psa.GetComponent<Animation>();
                psa.stillAnimation = Clip(anim, "stretch", 1); psa.delay = 0.5f;
                // Now asks to play at once. Later asks for a delayed play, which waits the
                // half-second delay of 30 frames.
                var set = psa.gameObject.AddComponent<PlayAnimSet>(); set.pAnim = psa; set.playNow = playNow; set.playDelayed = playDelayed;
                return anim;
            }
            now = Cat("Now", true, false); later = Cat("Later", false, true);
        });
        Run(2);
        Assert.False(pop.enabled);
        Assert.True(now["stretch"].enabled);
        Assert.False(later["stretch"].enabled);
        Run(1);
        Assert.True(pop.enabled);                                // on the third LateUpdate
        // That makes 33 frames in total, past the 0.5 s delay.
        Run(30);
        Assert.True(later["stretch"].enabled);
        // MeshSwap sets the child filter's mesh to the indexed entry. Index 2 is beyond the two
        // meshes and leaves b in place.
        swap.MeshSwap(1);
        Assert.Same(b, mf.sharedMesh);
        swap.MeshSwap(2);
        Assert.Same(b, mf.sharedMesh);
        Assert.Empty(Engine.Errors);
    }
}
