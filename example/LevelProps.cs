// Adds to the example's level what the progress jobs need: a cat to free, a pickable, a potion,
// a door and its key, the end machine.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class LevelProps
{
    public static void Build()
    {
        Engine.RegisterResource("Audio/Jingles/Cage Success Tune", AudioClip.Create("Cage Success Tune", 3f));
        // Left of the start (+x), after the rat at x 6: the key, its door, a potion, and the end
        // machine with the caged cat just past its button, inside the rays' area.
        KeyProp(new Vector3(12f, 0.5f, 0f));
        Door(new Vector3(16f, 0f, 0f), "Door Prologue");
        EndMachine(new Vector3(30f, 0f, 0f));
        Cage(new Vector3(32.5f, 0f, 0f));
        Cat(new Vector3(32.5f, 0f, 0f), 0);
        InventoryParts();
        CatsHud();
        PotionProp(new Vector3(20f, 0.5f, 0f), PotionType.Fireball);
    }

    // ---- the end machine: button to head-bump, zerky rays over the cats, confetti, rockets ----

    public static EndLevelMachine EndMachine(Vector3 position)
    {
        // What the machine reaches through the camera: the screen spiral under it and the
        // DefaultTransformFixedUpdate that it turns off with the camera follow.
        Camera cam = Camera.main;
        if (cam != null && cam.GetComponentInChildren<ScreenSpiral>() == null) Common.Spiral();
        if (cam != null && cam.GetComponent<DefaultTransformFixedUpdate>() == null)
        {
            DefaultTransformFixedUpdate keep = cam.gameObject.AddComponent<DefaultTransformFixedUpdate>();
            keep.positionSpace = Space.Self;
            keep.rotationSpace = Space.Self;
        }
        GameObject music = Obj("Game Music", Vector3.zero, null);
        music.tag = "Game Music";
        music.AddComponent<AudioSource>().volume = 1f;

        GameObject cont = Obj("Press Button To Continue", Vector3.zero, null);
        cont.AddComponent<MeshRenderer>();
        cont.AddComponent<ColorAnimation>();

        GameObject root = Obj("End Level Machine", position, null);
        EndLevelMachine machine = root.AddComponent<EndLevelMachine>();
        Animation anim = root.AddComponent<Animation>();
        machine.pressButtonAnimation = Clip(anim, "Press Button", 1f);
        machine.pressDistance = 1.5f;
        machine.flagHoldDuration = 1f;
        machine.lockSpeed = 2f;
        machine.clampXPos = new Vector2(-4f, 4f);
        machine.cameraLockPosition = position + new Vector3(0f, 2f, -12f);
        GameObject buttonBase = Obj("Button Base", position + new Vector3(0f, 2.6f, 0f), root.transform);
        machine.button = Obj("Button", buttonBase.transform.position, buttonBase.transform).transform;
        machine.buttonSound = Common.Sound("Button Sound", root.transform);
        machine.victoryJingle = Obj("Victory Jingle", position, root.transform).AddComponent<AudioSource>();
        machine.victoryJingle.clip = AudioClip.Create("Victory Jingle", 3f);

        GameObject confetti = Obj("Confetti", position + new Vector3(0f, 5f, 0f), root.transform);
        confetti.AddComponent<Confetti>();
        confetti.AddComponent<ParticleEmitter>();

        machine.zerkyRays = ZerkyRays(position, root.transform);
        machine.rockets = new Rocket[4];
        for (int i = 0; i < machine.rockets.Length; i++)
            machine.rockets[i] = Rocket(position + new Vector3(-3f + 2f * i, 0.5f, 1f), root.transform, machine.button);
        return machine;
    }

    static ZerkyRays ZerkyRays(Vector3 position, Transform parent)
    {
        GameObject go = Obj("Zerky Rays", position, parent);
        ZerkyRays rays = go.AddComponent<ZerkyRays>();
        rays.zerkyEnterArea = new Bounds(position, new Vector3(8f, 6f, 4f));
        rays.rays = new ZerkyRayControl[3];
        rays.numbers = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            GameObject ray = Obj("Electric Ray " + (i + 1), position + new Vector3(0f, 3f, 0f), go.transform);
            ray.AddComponent<MeshFilter>();
            ray.AddComponent<MeshRenderer>();
            ElectricRayMesh mesh = ray.AddComponent<ElectricRayMesh>();
            mesh.meshFilter = ray.GetComponent<MeshFilter>();
            mesh.meshRenderer = ray.GetComponent<MeshRenderer>();
            mesh.start = ray.transform;
            mesh.pointsAmountBase = 4;
            mesh.pointsPerUnitDistance = 2f;
            // The ray ends in a small circle round the cat; its points follow the line's.
            mesh.circlePoints = 8;
            mesh.circleRadius = 0.3f;
            mesh.rayWidth = 0.2f;
            rays.rays[i] = Engine.Serialized(new ZerkyRayControl());
            rays.rays[i].rayMesh = mesh;
            GameObject number = Obj("Number " + (i + 1), position, go.transform);
            number.AddComponent<MeshRenderer>();
            rays.numbers[i] = number;
        }
        rays.numberOffset = new Vector3(0f, 1.5f, 0f);
        return rays;
    }

    static Rocket Rocket(Vector3 position, Transform parent, Transform avoid)
    {
        GameObject go = Obj("Rocket", position, parent);
        Rocket rocket = go.AddComponent<Rocket>();
        rocket.rocketProjectile = go.AddComponent<Projectile>();
        rocket.rocketProjectile.shootSpeed = new Vector3(0f, 12f, 0f);
        rocket.rocketProjectile.gravity = new Vector3(0f, -3f, 0f);
        rocket.rocketProjectile.aimForwardVector = Vector3.up;
        rocket.rocketProjectile.upVector = Vector3.forward;
        rocket.rocketProjectile.disableGravityUntilShooting = true;
        GameObject fire = Obj("Rocket Fire", position - new Vector3(0f, 0.5f, 0f), go.transform);
        rocket.fireShakiness = fire.AddComponent<Shakiness>();
        rocket.scaleFireOverTime = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.2f, 1f));
        rocket.shootTriggerTimeRange = new Vector2(0.2f, 1f);
        rocket.explodeAfterShootTriggerTimeRange = new Vector2(1f, 1.5f);
        rocket.randomizeXStartSpeed = 1f;
        rocket.rocketRenderer = go.AddComponent<MeshRenderer>();
        rocket.launchSound = go.AddComponent<AudioSource>();
        rocket.avoidPoint = avoid;
        rocket.avoidRange = 4f;
        rocket.avoidRangeCurve = 2f;
        rocket.avoidPower = 10f;
        rocket.sparksColorList = new[] { Color.red, Color.yellow, Color.green };
        rocket.pieces = Engine.Asset(() =>
        {
            GameObject p = Obj("Rocket Pieces", Vector3.zero, null);
            PiecesExplosion pieces = p.AddComponent<PiecesExplosion>();
            pieces.useAllChildren = true;
            pieces.explode = true;
            pieces.explosionForce = new Vector2(2f, 4f);
            pieces.gravity = new Vector3(0f, -9.8f, 0f);
            pieces.scaleOverTime = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 0f));
            pieces.destroyAfterUse = true;
            pieces.destroyTimeTrigger = 1f;
            Obj("Piece", Vector3.zero, p.transform).AddComponent<MeshRenderer>();
            return p;
        });
        rocket.explosionSmoke = Engine.Asset(() => Timed("Explosion Smoke", 1f));
        rocket.flash = Engine.Asset(() => Timed("Flash", 0.2f));
        rocket.sparksExplosion = Engine.Asset(() =>
        {
            GameObject s = Timed("Sparks Explosion", 2f);
            FWSparks sparks = s.AddComponent<FWSparks>();
            sparks.explode = true;
            sparks.sparkAmount = 3;
            sparks.sparkRate = 0.05f;
            sparks.sparksPrefab = Timed("Spark", 0.5f);
            sparks.sparksPrefab.AddComponent<ColorAnimation>();
            return s;
        });
        return rocket;
    }

    // ---- cats: a character of the player's make, tagged "Cat", driven by its AI ----

    /// <summary>A cat (tag "Cat") with its cage/party/follow parts; iconId is its HUD slot (0-2).</summary>
    public static GameObject Cat(Vector3 position, int iconId)
    {
        GameObject cat = LevelScene.Player(position);
        cat.name = "Cat " + "ABC"[iconId];
        cat.tag = "Cat";
        Death death = cat.GetComponent<Death>();
        if (death != null) Object.DestroyImmediate(death);
        cat.GetComponentInChildren<ControllerInput>().controllerType = ControllerType.Ai;
        Health health = cat.GetComponentInChildren<Health>();
        health.health = 60f;
        health.destroyOnDeath = true;

        GameObject pick = Obj("Pickable", position, cat.transform);
        PickableRigidbody pickable = pick.AddComponent<PickableRigidbody>();
        pickable.pickable = true;
        pickable.character = cat.transform;
        pickable.pickedClip = Clip(cat.GetComponent<Animation>(), "Cat Picked", 1f);
        cat.AddComponent<Caged>();
        Common.Art("Cat Mesh", cat.transform);
        (Obj("Register Cat GUI", position, cat.transform)).AddComponent<RegisterCatGUI>().SetRegVal(iconId);
        return cat;
    }

    /// <summary>Makes a cat a companion: its MovementAI walks it to the target that its
    /// CatFollowOrder picks (the player, or a cat near the player).</summary>
    public static CatFollowOrder Companion(GameObject cat)
    {
        MovementAI ai = (Obj("Movement AI", cat.transform.position, cat.transform)).AddComponent<MovementAI>();
        ai.enableMovement = true;
        ai.targetPosition = cat.transform.position;
        CatFollowOrder follow = (Obj("Follow Order", cat.transform.position, cat.transform)).AddComponent<CatFollowOrder>();
        follow.enemyTags = new[] { "Enemy" };
        return follow;
    }

    /// <summary>A cage that catches the nearest cat at the start and lets it go when broken.</summary>
    public static CageCharacter Cage(Vector3 position)
    {
        GameObject cage = Obj("Cage", position, null);
        Rigidbody rb = cage.AddComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotation;
        BoxCollider box = cage.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 1f, 0f);
        box.size = new Vector3(1.6f, 2f, 1.6f);
        cage.AddComponent<Animation>();
        PickableRigidbody pickable = cage.AddComponent<PickableRigidbody>();
        pickable.character = cage.transform;
        pickable.pickable = false;
        CageCharacter cc = cage.AddComponent<CageCharacter>();
        cc.forceCage = true;
        cc.cageRelativeDetectPosition = new Vector3(0f, 1f, 0f);
        cc.cageDetectRange = 1.5f;
        cc.cageDestroyDelay = 1e6f;
        cc.debug = false;
        (Obj("Ground Sensor", position, cage.transform)).AddComponent<p>();
        (Obj("Hold Cat", position + new Vector3(0f, 1f, 0f), cage.transform)).AddComponent<PickUpRigidbody>();
        // The bars: the punches look for the tag "Enemy" on a child and hit its parent, the cage.
        Common.Art("Cage Mesh", cage.transform).tag = "Enemy";
        Health health = (Obj("Health", position, cage.transform)).AddComponent<Health>();
        health.health = 30f;
        health.destroyOnDeath = true;
        return cc;
    }

    // ---- a door that needs key 0, and the key ----

    public static OpenDoor Door(Vector3 position, string saveString)
    {
        // The player's "Open Door" still animation, which the door plays on the player.
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null && player.GetComponentsInChildren<PlayStillAnimation>().All(a => !a.name.ToLower().Contains("open door")))
        {
            GameObject still = Obj("Open Door Anim", player.transform.position, player.transform);
            still.AddComponent<PlayStillAnimation>().stillAnimation = Clip(player.GetComponent<Animation>(), "open door", 1f);
        }
        GameObject go = Obj("Door", position, null);
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 1.5f, 0f);
        box.size = new Vector3(0.5f, 3f, 2f);
        Animation anim = go.AddComponent<Animation>();
        TriggerAnimation trigger = go.AddComponent<TriggerAnimation>();
        trigger.animComp = anim;
        trigger.animationClip = Clip(anim, "Door Open", 1f);
        OpenDoor door = go.AddComponent<OpenDoor>();
        door.requiresKey = true;
        door.keyNumber = 0;
        door.rememberDoorState = true;
        door.saveString = saveString;
        door.setPositionSpeed = 5f;
        door.openArea = new Bounds(position + new Vector3(0f, 1f, 0f), new Vector3(5f, 4f, 3f));
        door.moveBackCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 0f));
        return door;
    }

    public static Key KeyProp(Vector3 position)
    {
        // The body (Rigidbody, collider) is the key itself; its PickableRigidbody sits on a child,
        // as on a character, so the held key and its body move as one.
        GameObject go = Obj("Key", position, null);
        go.AddComponent<InventoryItem>().itemType = Inv_ItemType.Key;
        Key key = go.AddComponent<Key>();
        Rigidbody rb = go.AddComponent<Rigidbody>();
        rb.constraints = RigidbodyConstraints.FreezePositionZ;
        go.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.3f, 0.3f);
        PickableRigidbody pickable = (Obj("Pickable", position, go.transform)).AddComponent<PickableRigidbody>();
        pickable.pickable = true;
        pickable.character = go.transform;
        GameObject art = Obj("Key Mesh", position, go.transform);
        art.AddComponent<MeshFilter>();
        FadeAndDestroy fade = go.AddComponent<FadeAndDestroy>();
        fade.useRenderer = art.AddComponent<MeshRenderer>();
        fade.totalTime = 1f;
        fade.propertyName = "_Color";
        return key;
    }

    // ---- the inventory's parts, potions and the power-ups they give ----

    /// <summary>What the camera's Inventory shows and spawns: its open and close animations,
    /// frame, hand sounds and squash, the items drawn in it and the ones it puts in the hands.</summary>
    public static Inventory InventoryParts()
    {
        Inventory inv = Object.FindObjectOfType<Inventory>();
        if (inv == null || inv.showAnim != null) return inv;
        GameObject root = inv.transform.parent.gameObject;
        Animation anim = root.AddComponent<Animation>();
        inv.showAnim = (Obj("Show", root.transform.position, root.transform)).AddComponent<TriggerAnimation>();
        inv.showAnim.animComp = anim;
        inv.showAnim.animationClip = Clip(anim, "Inventory Show", 0.5f);
        inv.hideAnim = (Obj("Hide", root.transform.position, root.transform)).AddComponent<TriggerAnimation>();
        inv.hideAnim.animComp = anim;
        inv.hideAnim.animationClip = Clip(anim, "Inventory Hide", 0.5f);
        inv.inventoryFrame = Framed("Inventory Frame", inv.transform, ("Blur", new[] { "Sharp", "Blurred" }));
        inv.blurSpeed = 5f;
        inv.handSounds = (Obj("Hand Sounds", root.transform.position, inv.transform)).AddComponent<PlayRandomSound>();
        inv.handSounds.playOnStart = false;
        inv.handSounds.soundList = new[] { Common.Sound("Hand", inv.handSounds.transform) };
        inv.handSquash = inv.hand.gameObject.AddComponent<Squash>();
        inv.handSquash.characterIsParent = false;
        inv.invPrefab_HealthPotion = Engine.Asset(() => Common.Art("Health Potion Item"));
        inv.invPrefab_Fireball_Potion = Engine.Asset(() => Common.Art("Fireball Potion Item"));
        inv.invPrefab_MothWings_Potion = Engine.Asset(() => Common.Art("Wings Potion Item"));
        inv.invPrefab_Key = Engine.Asset(() => Common.Art("Key Item"));
        inv.gamePlay_Potion = PotionPrefab();
        inv.gamePlay_Key = Engine.Asset(() => KeyProp(Vector3.zero).gameObject);
        return inv;
    }

    /// <summary>The potion DropCollectibles loads from "Prefabs/Misc/Potion" and the inventory
    /// puts in the hands.</summary>
    public static GameObject PotionPrefab()
    {
        GameObject prefab = Engine.Asset(() => PotionProp(Vector3.zero, PotionType.HealthPotion).gameObject);
        Engine.RegisterResource("Prefabs/Misc/Potion", prefab);
        return prefab;
    }

    /// <summary>A potion to pick up and drink (pull down while holding it): the bottle with its
    /// liquid and type frames, the face and sounds it leaves, the hat and wings it gives.</summary>
    public static Potion PotionProp(Vector3 position, PotionType type)
    {
        // The player's glow, which the wizard hat recolours.
        GameObject player = GameObject.FindWithTag("Player");
        if (player != null && player.GetComponentInChildren<GlowItem>() == null)
            (Obj("Glow", player.transform.position + Vector3.up, player.transform)).AddComponent<GlowItem>();
        // The bottle's body is the potion itself (Potion reads its own Rigidbody); the
        // PickableRigidbody sits on a child, as on a character.
        GameObject go = Obj("Potion", position, null);
        go.AddComponent<InventoryItem>();
        go.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionZ;
        BoxCollider box = go.AddComponent<BoxCollider>();
        box.center = new Vector3(0f, 0.3f, 0f);
        box.size = new Vector3(0.4f, 0.6f, 0.4f);
        GameObject body = Obj("Pickable", position, go.transform);
        PickableRigidbody pickable = body.AddComponent<PickableRigidbody>();
        pickable.pickable = true;
        pickable.character = go.transform;
        GameObject face = Obj("Potion Face", position, go.transform);
        face.AddComponent<TimedDestroy>().destroyTriggerTime = 1f;
        face.SetActive(false);
        Potion potion = Bottle(go, go.transform, type);
        potion.face = face;
        potion.puffSound = Common.Sound("Puff", go.transform);
        potion.magicSound = Common.Sound("Magic", go.transform);
        potion.destroyPrefab = Engine.Asset(() => Timed("Potion Smoke", 1f));
        potion.absorbEffectPrefab = Engine.Asset(() => Timed("Health Sparkles", 1f));
        potion.effectApplyBoneName = "Head";
        potion.hatTopSpeed = new Vector3(0f, 5f, 0f);
        potion.wizardHatPrefab = Engine.Asset(WizardHat);
        potion.mothWingsPrefab = Engine.Asset(MothWings);
        potion.potionInfoPrefab = Engine.Asset(() =>
        {
            GameObject info = Obj("Potion Info", Vector3.zero, null);
            FontMeshArrange text = (Obj("Potion Name", Vector3.zero, info.transform)).AddComponent<FontMeshArrange>();
            text.charsPrefab = (GameObject)Resources.Load("Prefabs/GUI/Chars", typeof(GameObject));
            text.text = new[] { "" };
            GameObject bottle = Obj("Bottle", Vector3.zero, info.transform);
            Bottle(bottle, bottle.transform, type);
            info.AddComponent<TimedDestroy>().destroyTriggerTime = 2f;
            return info;
        });
        return potion;
    }

    // The Potion on go, its mesh under meshParent: group 0 the liquid's four frames, then the type.
    static Potion Bottle(GameObject go, Transform meshParent, PotionType type)
    {
        Framed("Potion Mesh", meshParent, ("Liquid", new[] { "0", "1", "2", "3" }), ("Potion Type", new[] { "Fireball", "Wings", "Simple" }));
        Potion potion = go.AddComponent<Potion>();
        potion.potionType = type;
        potion.fireballPotionLiquid = new Color(1f, 0.4f, 0f);
        potion.wingsPotionLiquid = new Color(0.5f, 0.3f, 1f);
        potion.healthPotionLiquid = new Color(1f, 0.1f, 0.3f);
        potion.autoAbsorb = false;
        return potion;
    }

    /// <summary>Blank art whose mesh has one vertex colour per frame group, with the
    /// VertexColorGroups and UVFrameGroups that switch their frames.</summary>
    static UVFrameGroups Framed(string name, Transform parent, params (string group, string[] frames)[] groups)
    {
        GameObject art = Common.Art(name, parent);
        Mesh mesh = art.GetComponent<MeshFilter>().sharedMesh;
        mesh.vertices = groups.Select((g, i) => new Vector3(i, 0f, 0f)).ToArray();
        mesh.uv = new Vector2[groups.Length];
        mesh.colors = groups.Select((g, i) => new Color(0.1f * (i + 1), 0.5f, 0.2f)).ToArray();
        VertexColorGroups colours = art.AddComponent<VertexColorGroups>();
        colours.meshFilter = art.GetComponent<MeshFilter>();
        colours.scrollGroups = mesh.colors.Select((c, i) => new ScrollGroup { color = c, vertices = new[] { i } }).ToArray();
        UVFrameGroups frames = art.AddComponent<UVFrameGroups>();
        frames.uvOffsetGroups = groups.Select(g => new UVFrameGroup
        {
            name = g.group,
            uvOffset = g.frames.Select((f, i) => new UVFrameOffset { name = f, offset = new Vector2(0.25f * i, 0f) }).ToArray(),
        }).ToArray();
        frames.offsetUV = colours;
        return frames;
    }

    // A power-up that puts itself on the player ("Parent" finds the tag and parents to it).
    static GameObject PowerUp(string name, Vector3 localPos)
    {
        GameObject go = Obj(name, Vector3.zero, null);
        Parent attach = go.AddComponent<Parent>();
        attach.searchParent = true;
        attach.searchTagString = "Player";
        attach.justParent = true;
        attach.setLocalVals = true;
        attach.localPos = localPos;
        attach.localScale = Vector3.one;
        return go;
    }

    /// <summary>The wizard hat: A throws fireballs while it is worn; a hurt knocks it off.</summary>
    public static GameObject WizardHat()
    {
        GameObject go = PowerUp("Wizard Hat", new Vector3(0f, 1.9f, 0f));
        Common.Art("Hat Mesh", go.transform).GetComponent<Renderer>().enabled = false;
        (Obj("Hat Base", Vector3.zero, go.transform)).AddComponent<SecondaryAnimation>();
        (Obj("Hat Top", new Vector3(0f, 0.5f, 0f), go.transform)).AddComponent<SecondaryAnimation>();
        WizardHat hat = go.AddComponent<WizardHat>();
        hat.glowColor = new Color(1f, 0.5f, 0f, 0.7f);
        hat.putOnPuffPrefab = Timed("Hat Puff", 1f);
        hat.puffSound = Common.Sound("Hat Puff Sound", go.transform);
        return go;
    }

    /// <summary>The moth wings: B flaps them and lifts the player; a hurt knocks them off.</summary>
    public static GameObject MothWings()
    {
        GameObject go = PowerUp("Moth Wings", new Vector3(0f, 1.2f, 0f));
        Framed("Wings Mesh", go.transform, ("Antennas", new[] { "Plain", "Under Hat" }));
        MothWings wings = go.AddComponent<MothWings>();
        wings.frontWing = Obj("Front Wing", Vector3.zero, go.transform).transform;
        wings.backWing = Obj("Back Wing", Vector3.zero, go.transform).transform;
        wings.antennas = Obj("Antennas", Vector3.zero, go.transform).transform;
        foreach (Transform part in new[] { wings.frontWing, wings.backWing, wings.antennas })
            part.gameObject.AddComponent<SecondaryAnimation>();
        (Obj("Wing Tip", Vector3.zero, wings.frontWing)).AddComponent<SecondaryAnimation>();
        // The flap: up in 0.1 s, back down by 0.35 s; the way down lifts.
        wings.wingFlapAnim = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.1f, 1f), new Keyframe(0.35f, 0f));
        wings.flapForce = 400f;
        wings.flapPitch = new AnimationCurve(new Keyframe(0f, 0.8f), new Keyframe(400f, 1.2f));
        wings.flapSounds = new[] { Common.Sound("Flap 1", go.transform), Common.Sound("Flap 2", go.transform) };
        wings.putOnPuffPrefab = Timed("Wings Puff", 1f);
        wings.puffSound = Common.Sound("Wings Puff Sound", go.transform);
        return go;
    }

    // ---- the cats HUD: "Gameplay GUI/GUI Cats" under the camera ----

    /// <summary>The three cat icons (with their skulls) and the "cat saved" / "cat lost" messages
    /// that Cats shows, under the main camera where RegisterCatGUI finds them.</summary>
    public static Cats CatsHud()
    {
        Transform cam = Camera.main.transform;
        Transform gui = cam.Find("Gameplay GUI") ?? Obj("Gameplay GUI", cam.position, cam).transform;
        GameObject go = Obj("GUI Cats", gui.position, gui);
        Cats cats = go.AddComponent<Cats>();
        cats.catIcons = new CatIcon[3];
        for (int i = 0; i < 3; i++)
        {
            cats.catIcons[i] = Engine.Serialized(new CatIcon());
            cats.catIcons[i].bone = Common.Art("Cat Icon " + (i + 1), go.transform, new Vector3(0.4f * i, 0f, 0f)).transform;
            Common.Art("Cat Skull " + (i + 1), go.transform, new Vector3(0.4f * i, 0f, 0f)).transform.localScale = Vector3.zero;
        }
        cats.catSaved = Message("Cat Saved", go.transform, out cats.catSavedHeadRend);
        cats.catDead = Message("Cat Dead", go.transform, out cats.catDeadHeadRend);
        return cats;
    }

    // A message shown by playing its animation, with the cat's head drawn in it; off until shown.
    static TriggerAnimation Message(string name, Transform parent, out Renderer head)
    {
        GameObject go = Obj(name, parent.position, parent);
        Animation anim = go.AddComponent<Animation>();
        TriggerAnimation trigger = go.AddComponent<TriggerAnimation>();
        trigger.animComp = anim;
        trigger.animationClip = Clip(anim, name + " Show", 2f);
        head = Common.Art(name + " Head", go.transform).GetComponent<Renderer>();
        go.SetActive(false);
        return trigger;
    }

    // ---- helpers: objects as a scene holds them ----

    public static GameObject Obj(string name, Vector3 position, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.parent = parent;
        go.transform.position = position;
        return go;
    }

    static GameObject Timed(string name, float seconds)
    {
        GameObject go = Obj(name, Vector3.zero, null);
        go.AddComponent<TimedDestroy>().destroyTriggerTime = seconds;
        return go;
    }

    public static AnimationClip Clip(Animation anim, string name, float length)
    {
        var clip = new AnimationClip { name = name, length = length };
        anim.AddClip(clip, name);
        return clip;
    }
}
