// Adds to the example's level the rat enemy that a new user meets: a rat a few steps to the
// player's right that waits at its spot, goes for the player once it is within reach, bites, and
// dies to the player's punches.
using System;
using UnityEngine;

public static class LevelEnemies
{
    public static void Build()
    {
        Rat(new Vector3(6f, 0f, 0f));
    }

    /// <summary>
    /// A rat, feet at position. The root (tag "Rat", as RatEnemy looks for a rat holding the
    /// key) holds the body (Rigidbody, CapsuleCollider, Animation), friction and the script manager;
    /// each script that finds its parts through transform.parent sits on a child, as on the
    /// player. Its ControllerInput is driven by MovementAI (ControllerType.Ai); RatEnemy waits
    /// at "Rat Wait", flees toward "Rat Escape", and keeps its "Hold Position" child.
    /// </summary>
    public static GameObject Rat(Vector3 position)
    {
        GameObject root = LevelScene.Character("Rat", "Rat", position, 0.8f, 0.3f);
        GameObject Part(string name, params Type[] types) { return LevelScene.Part(root, name, types); }

        // The body mesh, which Squash scales. The punches look for the tag "Enemy" on a child and
        // hit its parent, the character.
        var body = Part("Body");
        body.tag = "Enemy";
        body.AddComponent<Squash>().characterIsParent = false;
        Part("Head").transform.localPosition = new Vector3(0f, 0.6f, 0f);
        Part("Controller Input", typeof(ControllerInput)).GetComponent<ControllerInput>().controllerType = ControllerType.Ai;
        Part("Side Movement", typeof(SideMovement));
        Part("Jump Swim", typeof(JumpSwim));
        Part("Ground Sensor", typeof(p)).GetComponent<p>().rayOriginOffset = 0.3f;
        var side = Part("Side Detection", typeof(SideDetection)).GetComponent<SideDetection>();
        side.rayOrigin = new Vector3(0f, 0.4f, 0f);
        // The cliff rays start above the feet, so level ground is not taken for a drop.
        side.cliffEdgeRayOrigin = new Vector3(0f, 0.4f, 0f);
        side.IgnoreOwn();
        var health = Part("Health", typeof(Health), typeof(Hurt)).GetComponent<Health>();
        health.health = 100f;
        health.destroyOnDeath = true;
        Part("Pick Up", typeof(PickUpRigidbody));
        Part("Under Water", typeof(UnderWater));
        // Its steps and landings, which JumpSwim also quiets while it hangs from a ledge.
        var feet = Part("Feet Particle", typeof(FeetParticle)).GetComponent<FeetParticle>();
        feet.smokePrefab = LevelCommon.FeetSmoke();
        feet.stepSound = new[] { Common.Sound("Step", feet.transform, 0.2f) };
        Part("Movement AI", typeof(MovementAI));

        // The bite: MeleeAttackSimple with its still animation on the same object, hitting the
        // player (tag "Player") through its Health.
        var bite = Part("Bite", typeof(MeleeAttackSimple), typeof(PlayStillAnimation));
        var attack = bite.GetComponent<MeleeAttackSimple>();
        attack.enemyTag = "Player";
        attack.attackRange = 1.5f;
        attack.attackPower = 20f;
        attack.applyForceTime = 0.1f;
        attack.smokePrefab = Blank("Bite Smoke");
        attack.punchHitEffectPrefab = Blank("Bite Hit");
        bite.GetComponent<PlayStillAnimation>().stillAnimation = new AnimationClip { name = "bite", length = 0.4f };

        var ai = Part("Rat AI", typeof(RatEnemy)).GetComponent<RatEnemy>();
        ai.delayAttack = 0.3f;
        var hold = new GameObject("Hold Position");
        hold.transform.SetParent(ai.transform, false);
        var wait = new GameObject("Rat Wait");
        wait.transform.position = position;
        ai.waitingPlayerPosition = wait.transform;
        var escape = new GameObject("Rat Escape");
        escape.transform.position = position + new Vector3(8f, 0f, 0f);
        ai.escapeLocation = new[] { escape.transform };

        // Blank clips for every clip the scripts play by name, added to the body's Animation.
        LevelScene.Clips(root);
        return root;
    }

    // A prefab with no art (an effect the scripts instantiate).
    static Transform Blank(string name) { return Engine.Asset(() => new GameObject(name)).transform; }
}
