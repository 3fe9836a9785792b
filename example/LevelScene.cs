// Builds the one small level that every level name loads: ground, the player character with
// its real components, and what the level jobs need.
using System;
using System.Reflection;
using UnityEngine;

public static class LevelScene
{
    public static void Build()
    {
        Ground(new Vector3(0f, -0.5f, 0f), new Vector3(200f, 1f, 4f));
        Player(new Vector3(0f, 0f, 0f));
        LevelCommon.Build();
        LevelProps.Build();
        LevelEnemies.Build();
        LevelWorld.Build();
    }

    /// <summary>A static box of ground (layer 9, the ground layer p can be told to keep to).</summary>
    public static GameObject Ground(Vector3 center, Vector3 size)
    {
        var ground = new GameObject("Ground");
        ground.layer = 9;
        ground.transform.position = center;
        ground.AddComponent<BoxCollider>().size = size;
        return ground;
    }

    /// <summary>
    /// The player, "Prospero" (tag "Player"), feet at position. The root holds the body
    /// (Rigidbody, CapsuleCollider, Animation, a renderer), the script manager, friction, frame
    /// groups and Death, and a "Shadow" child; each script that looks its parts up through
    /// transform.parent sits on a child.
    /// </summary>
    public static GameObject Player(Vector3 position)
    {
        GameObject root = Character("Prospero", "Player", position, 1.8f, 0.4f);
        // The root's renderer and the blob shadow: Health hides both on a fake destroy.
        root.AddComponent<MeshRenderer>();
        Common.Art("Shadow", root.transform).AddComponent<Shadow>();
        var frames = root.AddComponent<UVFrameGroups>();
        root.AddComponent<Death>();

        GameObject Part(string name, params Type[] types) { return LevelScene.Part(root, name, types); }

        // The body mesh: Squash scales it, while SideMovement flips the root. Its vertex colour
        // groups are the face and leg frames (by index: eyes 0, mouth 1 as FaceAnim and Stamina
        // use them; by name for the rest).
        GameObject body = Part("Body", typeof(MeshFilter), typeof(MeshRenderer));
        body.AddComponent<Squash>().characterIsParent = false;
        Face(body, frames,
            ("Eyes", new[] { "Open", "Closed", "Sleep", "Worried", "Happy" }),
            ("Mouth", new[] { "Open", "Closed", "Angry", "Worried", "Hold Breath" }),
            ("Right Leg", new[] { "Front", "Side" }));
        Part("Spine").transform.localPosition = new Vector3(0f, 1.1f, 0f);
        var head = Part("Head");
        head.transform.localPosition = new Vector3(0f, 1.6f, 0f);
        var input = Part("Controller Input", typeof(ControllerInput)).GetComponent<ControllerInput>();
        input.controllerType = ControllerType.User;
        Part("Side Movement", typeof(SideMovement), typeof(SideMovementAnimation)).GetComponent<SideMovementAnimation>().frameGroups = frames;
        var jumpAnim = Part("Jump Swim", typeof(JumpSwim), typeof(JumpSwimAnimation)).GetComponent<JumpSwimAnimation>();
        jumpAnim.frameGroups = frames;
        // Rising speed gives the jump-up pose, falling the fall pose.
        jumpAnim.blendSpeedCurve = new AnimationCurve(new Keyframe(-2f, 0f), new Keyframe(2f, 1f));
        var ground = Part("Ground Sensor", typeof(p)).GetComponent<p>();
        ground.rayOriginOffset = 0.5f;
        ground.transform.localPosition = new Vector3(0f, 0f, 0f);
        var side = Part("Side Detection", typeof(SideDetection)).GetComponent<SideDetection>();
        side.rayOrigin = new Vector3(0f, 1f, 0f);
        side.feetBlockRayOrigin = new Vector3(0f, 0.2f, 0f);
        side.IgnoreOwn();
        // The water test point is the chest, so the player standing on a pool floor is under.
        Part("Under Water", typeof(UnderWater)).transform.localPosition = new Vector3(0f, 1.2f, 0f);
        var feet = Part("Feet Particle", typeof(FeetParticle)).GetComponent<FeetParticle>();
        feet.smokePrefab = LevelCommon.FeetSmoke();
        feet.stepSound = new[] { Common.Sound("Step", feet.transform, 0.2f) };
        feet.leftFootSmokeTime = 0.1f;
        feet.rightFootSmokeTime = 0.6f;
        feet.feetSmokeTimeout = 0.1f;
        var crouch = Part("Crouch", typeof(Crouch)).GetComponent<Crouch>();
        crouch.crouchColliderCenter = new Vector3(0f, 0.55f, 0f);
        crouch.crouchColliderHeight = 1.1f;
        Part("Look Up", typeof(LookUp));
        Part("Idle", typeof(IdleAnimation)).GetComponent<IdleAnimation>().frameGroups = frames;
        var health = Part("Health", typeof(Health), typeof(Hurt)).GetComponent<Health>();
        health.health = 100f;
        health.destroyOnDeath = false;
        health.minDamageHurt = 15f;
        health.GetComponent<Hurt>().hurtBlendSpeed = 8f;
        Part("Melee Attack", typeof(MeleeAttack));
        Part("Pick Up", typeof(PickUpRigidbody));

        // Still animations (punch, pick up, hurt) are their own components the scripts trigger.
        var attack = root.GetComponentInChildren<MeleeAttack>();
        attack.attackRange = 1.5f;
        attack.frameGroups = frames;
        attack.attackCenterOffset = new Vector3(0f, 0.8f, 0f);
        LevelCommon.Effects(attack);
        attack.punchAnimation = Still(root, "Punch", "punch");
        attack.punchRunAnimation = Still(root, "Punch Run", "punch run");
        attack.kickAnimation = Still(root, "Kick", "kick");
        attack.upperCutAnimation = Still(root, "Upper Cut", "upper cut");
        var pick = root.GetComponentInChildren<PickUpRigidbody>();
        pick.pickUpAnim = Still(root, "Pick Up Anim", "pick up");
        pick.dropAnim = Still(root, "Drop Anim", "drop");
        pick.setShootForce = new Vector3(300f, 250f, 0f);
        // Both poses toggle the carry when their hands reach the object.
        foreach (PlayStillAnimation still in new[] { pick.pickUpAnim, pick.dropAnim })
        {
            still.animationPicksUp = true;
            still.pickupRB = pick;
            still.pickDelay = 0.15f;
        }
        health.hurtAnim = Still(root, "Hurt Anim", "hurt still");

        // Blank clips for every clip the scripts play by name, added to the body's Animation.
        Clips(root);
        return root;
    }

    // A blank mesh with one vertex per frame group (its own vertex colour) and the named UV
    // frames of each group, as the character's art would hold them.
    static void Face(GameObject art, UVFrameGroups frames, params (string group, string[] names)[] groups)
    {
        var mesh = new Mesh { name = art.name };
        mesh.vertices = new Vector3[groups.Length];
        mesh.uv = new Vector2[groups.Length];
        var colors = new Color[groups.Length];
        for (int g = 0; g < groups.Length; g++) colors[g] = new Color(0.2f * (g + 1), 0.5f, 0.1f);
        mesh.colors = colors;
        art.GetComponent<MeshFilter>().sharedMesh = mesh;
        art.AddComponent<VertexColorGroups>().autoDetectColorGroups = true;
        frames.uvOffsetGroups = new UVFrameGroup[groups.Length];
        for (int g = 0; g < groups.Length; g++)
        {
            var offsets = new UVFrameOffset[groups[g].names.Length];
            for (int f = 0; f < offsets.Length; f++) offsets[f] = new UVFrameOffset { name = groups[g].names[f], offset = new Vector2(0.2f * f, 0.25f * g) };
            frames.uvOffsetGroups[g] = new UVFrameGroup { name = groups[g].group, uvOffset = offsets };
        }
    }

    // A PlayStillAnimation child with its own blank clip.
    static PlayStillAnimation Still(GameObject root, string name, string clip)
    {
        var go = new GameObject(name, typeof(PlayStillAnimation));
        go.transform.SetParent(root.transform, false);
        var still = go.GetComponent<PlayStillAnimation>();
        still.stillAnimation = new AnimationClip { name = clip, length = 0.5f };
        return still;
    }

    /// <summary>
    /// A character's root, feet at position: the body (a Rigidbody held to the plane, a
    /// CapsuleCollider of the given height and radius, an Animation), the script manager and
    /// friction. The scripts that find their parts through transform.parent go on Part children.
    /// </summary>
    public static GameObject Character(string name, string tag, Vector3 position, float height, float radius)
    {
        var root = new GameObject(name);
        root.tag = tag;
        root.transform.position = position;
        var rb = root.AddComponent<Rigidbody>();
        rb.mass = 1f;
        rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        var col = root.AddComponent<CapsuleCollider>();
        col.center = new Vector3(0f, height / 2f, 0f);
        col.height = height;
        col.radius = radius;
        root.AddComponent<Animation>();
        root.AddComponent<CharacterScriptMng>();
        root.AddComponent<StopFrictionDrag>();
        root.AddComponent<ForceFriction>();
        return root;
    }

    public static GameObject Part(GameObject root, string name, params Type[] types)
    {
        var go = new GameObject(name, types);
        go.transform.SetParent(root.transform, false);
        return go;
    }

    /// <summary>
    /// Gives each unset AnimationClip field of the character's scripts a blank clip named after
    /// the field, and adds every clip they hold to its Animation (the art a scene would hold).
    /// </summary>
    public static void Clips(GameObject root)
    {
        var anim = root.GetComponent<Animation>();
        foreach (Component c in root.GetComponentsInChildren<MonoBehaviour>())
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.FieldType != typeof(AnimationClip)) continue;
                var clip = (AnimationClip)f.GetValue(c);
                if (clip == null) { clip = new AnimationClip { name = c.GetType().Name + " " + f.Name, length = 1f }; f.SetValue(c, clip); }
                if (anim[clip.name] == null) anim.AddClip(clip, clip.name);
            }
    }
}
