// Adds to the example's level water to swim in and the griffin to ride, right of the start (the
// camera looks down -z, so screen right is -x; the other props are on the left): the player's
// water and riding parts (UnderWater, Stamina, Ride), a griffin hovering at x -10 whose seat is
// tagged "Ride" (stand under it and jump: falling onto the seat mounts; B dismounts; left, right
// and up flap its wings), a pool (WaterArea) at x -31..-21 (B strokes up), and teleport places
// on the number keys (Teleport, TeleportLVLSet).
using UnityEngine;

public static class LevelWorld
{
    public static void Build()
    {
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null) Equip(player);
        Water(new Vector3(-26f, 2f, 0f), new Vector3(10f, 4f, 4f));
        Griffin(new Vector3(-10f, 1.5f, 0f));
        // The player's Teleport and the level's places: 1 before the end machine, 2 by the pool.
        if (player != null) player.AddComponent<Teleport>();
        new GameObject("Teleports", typeof(TeleportLVLSet)).GetComponent<TeleportLVLSet>().teleportPositions = new[]
        {
            new TeleportPosition { position = new Vector3(27f, 0f, 0f), key = KeyCode.Alpha1 },
            new TeleportPosition { position = new Vector3(-19f, 0f, 0f), key = KeyCode.Alpha2 },
        };
    }

    /// <summary>Gives a character the parts that swim and ride, each on its own child as the scripts expect.</summary>
    public static void Equip(GameObject character)
    {
        // The water test point is the chest, so a character standing on the pool floor is under.
        if (character.GetComponentInChildren<UnderWater>() == null) LevelScene.Part(character, "Under Water", typeof(UnderWater)).transform.localPosition = new Vector3(0f, 1.2f, 0f);
        if (character.GetComponentInChildren<Stamina>() == null) LevelScene.Part(character, "Stamina", typeof(Stamina));
        if (character.GetComponentInChildren<Ride>() == null)
        {
            // Ride turns these off with the other ground scripts while riding, and resets the
            // ground angle's offset on the way down.
            if (character.GetComponentInChildren<GroundAngle>() == null) LevelScene.Part(character, "Ground Angle", typeof(GroundAngle));
            if (character.GetComponentInChildren<FeetParticle>() == null) LevelScene.Part(character, "Feet Particle", typeof(FeetParticle));
            if (character.GetComponentInChildren<BounceSound>() == null) LevelScene.Part(character, "Bounce Sound", typeof(BounceSound));
            GameObject ride = LevelScene.Part(character, "Ride", typeof(Ride), typeof(PlayLoopAnimation));
            var loop = ride.GetComponent<PlayLoopAnimation>();
            loop.loopAnimation = new AnimationClip { name = "ride", length = 1f };
            Animation anim = character.GetComponent<Animation>();
            if (anim != null) anim.AddClip(loop.loopAnimation, loop.loopAnimation.name);
        }
    }

    /// <summary>A body of water: the WaterArea's box in world space.</summary>
    public static WaterArea Water(Vector3 center, Vector3 size)
    {
        var water = new GameObject("Water", typeof(WaterArea)).GetComponent<WaterArea>();
        water.transform.position = center;
        water.bounds = new[] { new Bounds(Vector3.zero, size) };
        water.centerBounds = true;
        water.setWaterDrag = true;
        water.waterDrag = 2f;
        return water;
    }

    /// <summary>
    /// "Griffin": a winged character (Rigidbody, CharacterScriptMng, WingedFlight, Health, p) with
    /// its "Seat" tagged "Ride" holding the "Angle Handle" and "Rein" that Ride reads.
    /// </summary>
    public static GameObject Griffin(Vector3 position)
    {
        var root = new GameObject("Griffin");
        root.transform.position = position;
        var rb = root.AddComponent<Rigidbody>();
        // It hovers (no gravity, some drag) and has no collider, so the player can jump up through
        // it onto the seat; its wing flaps move it.
        rb.useGravity = false;
        rb.drag = 2f;
        rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        var anim = root.AddComponent<Animation>();
        root.AddComponent<CharacterScriptMng>();

        GameObject Child(string name, Vector3 local, Transform parent = null)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent ?? root.transform, false);
            go.transform.localPosition = local;
            return go;
        }

        Transform body = Child("Body", Vector3.zero).transform;
        var flight = Child("Flight", Vector3.zero).AddComponent<WingedFlight>();
        flight.rootRotation = body;
        flight.leftWingBone = Child("Left Wing", new Vector3(-0.5f, 1f, 0f), body).transform;
        flight.rightWingBone = Child("Right Wing", new Vector3(0.5f, 1f, 0f), body).transform;
        flight.leftWingAnimation = new AnimationClip { name = "left wing", length = 0.4f };
        flight.rightWingAnimation = new AnimationClip { name = "right wing", length = 0.4f };
        anim.AddClip(flight.leftWingAnimation, "left wing");
        anim.AddClip(flight.rightWingAnimation, "right wing");
        flight.leftWingWeight.speed = flight.rightWingWeight.speed = 8f;
        flight.wingForce = 300f;
        flight.horizontalForce = 6f;
        // Flaps lose their lift with height above the ground: full at 0, none at 8.
        flight.useHeightCurve = true;
        flight.heightCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(8f, 0f));
        flight.wingRotationTorque = 30f;

        var health = Child("Health", Vector3.zero).AddComponent<Health>();
        health.health = 100f;
        health.destroyOnDeath = false;
        Child("Ground Sensor", Vector3.zero).AddComponent<p>();

        GameObject seat = Child("Seat", new Vector3(0f, 1f, 0f));
        seat.tag = "Ride";
        Child("Angle Handle", new Vector3(1f, 0f, 0f), seat.transform);
        Child("Rein", new Vector3(0.6f, 0.3f, 0f), seat.transform);
        return root;
    }
}
