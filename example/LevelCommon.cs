// What the level adds around Common's pieces: the camera follow (FollowCharacter on the rig,
// StayInRoom on its child, Shakiness on the main camera's parent, where Health, MeleeAttack and
// CameraShake reach it), the camera looking from +z toward -z as FollowCharacter's zDistance puts
// it; the hearts HUD; and the prefabs Health and MeleeAttack load or instantiate.
using UnityEngine;

public static class LevelCommon
{
    public static void Build()
    {
        Common.Prefabs();
        Prefabs();
        CameraFollow();
        Common.Spiral();
        Common.InputPad(false);
        // The level's camera looks toward -z, so the pad is turned with it: its right side stays
        // the screen's right (A right of B, the d-pad's right is right).
        GameObject.Find("/Input").transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        Common.Pause();
        Common.MenuSounds();
        HealthHud();
    }

    /// <summary>
    /// "Camera Follow" (FollowCharacter) → "Camera Room" (StayInRoom) → Common's "Camera Rig",
    /// turned to look toward -z, with Shakiness added → "Main Camera".
    /// </summary>
    public static FollowCharacter CameraFollow()
    {
        GameObject follow = Common.Obj("Camera Follow");
        follow.transform.position = new Vector3(0f, 1f, 12f);
        FollowCharacter fc = follow.AddComponent<FollowCharacter>();
        fc.minX = -1000f;
        fc.maxX = 1000f;
        fc.zDistanceSpeedCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(10f, 1f));
        GameObject room = Common.Obj("Camera Room", follow.transform);
        room.AddComponent<StayInRoom>();

        Camera cam = Common.CameraRig();
        Transform rig = cam.transform.parent;
        rig.SetParent(room.transform, false);
        rig.localRotation = Quaternion.Euler(0f, 180f, 0f);
        Shakiness shake = rig.gameObject.AddComponent<Shakiness>();
        shake.dynamicMultiplier = true;
        shake.multiplier = 0f;
        shake.changeSpeed = 20f;
        shake.setNewEvery = new Vector2(0.05f, 0.1f);
        shake.minPos = new Vector3(-0.3f, -0.3f, 0f);
        shake.maxPos = new Vector3(0.3f, 0.3f, 0f);
        shake.minRot = new Vector3(0f, 0f, -2f);
        shake.maxRot = new Vector3(0f, 0f, 2f);
        return fc;
    }

    /// <summary>
    /// The hearts: a HealthGUI whose mesh has four colour groups (one per heart) with five UV
    /// frames each, and four shaking hearts under it.
    /// </summary>
    public static HealthGUI HealthHud()
    {
        GameObject go = Common.Art("Health GUI");
        var mesh = new Mesh();
        mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.right * 2, Vector3.right * 3 };
        mesh.uv = new Vector2[4];
        mesh.colors = new[] { Color.red, Color.green, Color.blue, Color.yellow };
        go.GetComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<VertexColorGroups>().autoDetectColorGroups = true;
        UVFrameGroups frames = go.AddComponent<UVFrameGroups>();
        frames.uvOffsetGroups = new UVFrameGroup[4];
        for (int g = 0; g < 4; g++)
        {
            frames.uvOffsetGroups[g] = new UVFrameGroup { name = "Heart " + g, uvOffset = new UVFrameOffset[5] };
            for (int f = 0; f < 5; f++) frames.uvOffsetGroups[g].uvOffset[f] = new UVFrameOffset { name = "Fill " + (4 - f), offset = new Vector2(0.2f * f, 0f) };
        }
        HealthGUI gui = go.AddComponent<HealthGUI>();
        gui.screenPosition = new Vector2(0.1f, 0.9f);
        gui.cameraDistance = 3f;
        for (int h = 0; h < 4; h++) Common.Obj("Heart " + h, go.transform, new Vector3(h * 0.3f, 0f, 0f)).AddComponent<Shakiness>();
        return gui;
    }

    /// <summary>
    /// Prefabs the level's characters use: the health-loss numbers Health loads from Resources,
    /// and the smoke, hit effect and fireball MeleeAttack instantiates.
    /// </summary>
    public static void Prefabs()
    {
        foreach (string side in new[] { "L", "R" })
        {
            GameObject text = Engine.Asset(() =>
            {
                GameObject go = Common.Obj("Health Loss Indicator " + side);
                FontMeshArrange arrange = go.AddComponent<FontMeshArrange>();
                arrange.charsPrefab = (GameObject)Resources.Load("Prefabs/GUI/Chars", typeof(GameObject));
                arrange.text = new[] { "" };
                go.AddComponent<TimedDestroy>().destroyTriggerTime = 1f;
                return go;
            });
            Engine.RegisterResource("Prefabs/GUI/Health Loss Indicator " + side, text);
        }
    }

    /// <summary>The fireball the wizard hat lets A throw: a small bouncing body with its spinning
    /// "Center", its "Trail", a ground sensor and a burst sound.</summary>
    static GameObject FireballPrefab()
    {
        GameObject go = Common.Obj("Fireball");
        go.AddComponent<Rigidbody>().mass = 0.2f;
        go.AddComponent<SphereCollider>().radius = 0.2f;
        Common.Art("Center", go.transform);
        Common.Art("Trail", go.transform);
        Common.Obj("Ground Sensor", go.transform).AddComponent<p>().rayOriginOffset = 0.2f;
        Fireball fireball = go.AddComponent<Fireball>();
        fireball.centerScaleCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 1f));
        fireball.distCheckOffset = new Vector3(0f, 0.6f, 0f);   // a character's middle, above its feet
        fireball.trailStretch = 0.1f;
        fireball.trailStretchMax = 1f;
        fireball.fireBurstSounds = new[] { Common.Sound("Burst", go.transform) };
        return go;
    }

    static GameObject feetSmoke;

    /// <summary>The dust puff FeetParticle leaves at the feet (sized by RandomStartSize, pushed by ParticleSpeed).</summary>
    public static GameObject FeetSmoke()
    {
        if (feetSmoke == null)
            feetSmoke = Engine.Asset(() =>
            {
                GameObject go = Common.Art("Feet Smoke");
                go.AddComponent<RandomStartSize>();
                go.AddComponent<ParticleSpeed>();
                go.AddComponent<TimedDestroy>().destroyTriggerTime = 0.5f;
                return go;
            });
        return feetSmoke;
    }

    public static Transform Smoke, HitEffect;
    public static GameObject Fireball;

    /// <summary>The blank effects MeleeAttack spawns on a hit and the fireball it throws.</summary>
    public static void Effects(MeleeAttack attack)
    {
        if (Smoke == null) Smoke = Engine.Asset(() => { GameObject go = Common.Art("Punch Smoke"); go.AddComponent<TimedDestroy>().destroyTriggerTime = 0.5f; return go; }).transform;
        if (HitEffect == null) HitEffect = Engine.Asset(() => { GameObject go = Common.Art("Punch Hit"); go.AddComponent<TimedDestroy>().destroyTriggerTime = 0.5f; return go; }).transform;
        if (Fireball == null) Fireball = Engine.Asset(FireballPrefab);
        attack.smokePrefab = Smoke;
        attack.punchHitEffectPrefab = HitEffect;
        attack.fireballPrefab = Fireball;
        attack.fireballPosition = new Vector3(0.8f, 0.6f, 0f);
    }
}
