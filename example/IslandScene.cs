// Builds the first scene, "Island", in code: what the start chain finds by name, tag, type and
// Resources path, with the game's real components and blank art.
using UnityEngine;

/// <summary>
/// Lays out the Island scene through static builder methods; Build is the entry point, and the
/// others are called from it in an order that matters. Spots, Links and MinimumCats are the shared
/// tables for map positions, paths and cat requirements.
/// </summary>
public static class IslandScene
{
    // The cats a level asks for before it can be entered (index = level - 1).
    public static readonly int[] MinimumCats = { 0, 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 12 };

    public static void Build()
    {
        // Registers the GUI prefabs before anything else, so they already exist when the
        // components built after this look them up.
        Common.Prefabs();
        Common.CameraRig();
        // Camera.main finds the camera through the "MainCamera" tag that CameraRig has just set,
        // and its parent is "Camera Rig". Spiral() below also parents itself to Camera.main, so
        // CameraRig must run before it, or the spiral would be left at the scene root.
        Transform rig = Camera.main.transform.parent;
        ScreenSpiral spiral = Common.Spiral();
        ControllerInput input = Common.InputPad();
        Common.Pause();

        // the start screen and its title
        StartScreen start = Common.Obj("Start Screen").AddComponent<StartScreen>();
        start.input = input;
        start.spiral = spiral;
        start.cameraPivot = rig;
        start.enterLevelAudio = Common.Sound("Enter Level", start.transform, 1f);
        // The array has one entry per level name, including index 0, so Spot(0) is asked for too.
        // Spot indexes Spots, which has 14 entries, so more than 14 level names would throw here.
        start.levels = new IslandLevel[Scenes.LevelNames.Length];
        for (int i = 0; i < start.levels.Length; i++)
            start.levels[i] = new IslandLevel { levelNameString = Scenes.LevelNames[i], cameraPosition = Spot(i) };
        start.titleScript = Title(start.transform);

        GameObject menu = Common.MenuSounds();
        MenuSound music = menu.AddComponent<MenuSound>();
        // The music clips differ in length: 60 s of menu music, 30 s of wind and 3 s of waves.
        music.menuMusic = Common.Sound("Menu Music", menu.transform, 60f);
        music.islandWind = Common.Sound("Island Wind", menu.transform, 30f);
        music.wavesStart = Common.Sound("Waves Start", menu.transform, 3f);
        music.menuMusicVolume.speed = 0.5f;
        music.startScreen = start;

        GameSelect(start.transform);

        SaveLoad saveLoad = Common.Obj("Save Load").AddComponent<SaveLoad>();
        // The save disk hangs from the main camera (right and below centre at x 3, y -2), so it
        // stays on screen wherever the rig moves.
        saveLoad.saveDiskGUI = Common.Art("Save Disk", Camera.main.transform, new Vector3(3, -2, 5)).AddComponent<BlinkMaterial>();

        HoldGlobalValues global = Common.Obj("Hold Global Values").AddComponent<HoldGlobalValues>();
        global.quitKey = KeyCode.Escape;

        // Must come before Trails, because Trails looks up "Island Animation Path" by name with
        // GameObject.Find, and only Prospero creates that object. Swapping the two calls would
        // make GetComponent run on null.
        Prospero();
        LevelBaloons(start.transform);
        MapSigns();
        MapTouchPoints();
        Trails();
        CatFlags();
        // Takes the start screen so that ScrollIslandName can reach it.
        IslandName(start);
        LoadingText();

        GameObject settings = Common.Obj("Settings");
        settings.AddComponent<MobileSettings>();
        settings.AddComponent<WarmUpShaders>();
        settings.AddComponent<GC>();
        // The cursor hider's timer is set to 1 s.
        settings.AddComponent<HideCursor>().hideTimer.every = 1f;
    }

    // On the map: the compass of the links out of the current level, the first-time hint and the
    // sleeping Zs over Prospero's house until the Prologue is done.
    static void MapSigns()
    {
        // The compass has blank art, one empty scroll group and one alpha group.
        GameObject compassObj = Common.Art("Compass", null, new Vector3(0, 1, 0));
        compassObj.AddComponent<VertexColorGroups>().scrollGroups = new[] { new ScrollGroup { vertices = new int[0] } };
        compassObj.AddComponent<VColorGroupAlpha>().setAlphaGroups = new[] { new ControlCGroupAlpha() };
        Compass compass = compassObj.AddComponent<Compass>();
        // Only levels 1 to 5 get a set, and the directions follow Links: level 5 points east to 4,
        // west to 6 and north to 7, which are its three links. A direction left unset keeps the
        // field's default, and levels 6 to 13 get no entry at all.
        compass.compassSet = new[]
        {
            new CompassSet { onLevel = 1, eastLevel = 2 },
            new CompassSet { onLevel = 2, westLevel = 1, eastLevel = 3 },
            new CompassSet { onLevel = 3, westLevel = 2, northLevel = 4 },
            new CompassSet { onLevel = 4, southLevel = 3, westLevel = 5 },
            new CompassSet { onLevel = 5, eastLevel = 4, westLevel = 6, northLevel = 7 },
        };

        GameObject hintSign = Common.Art("Enter Level Hint", null, new Vector3(0, 2, 0));
        Hints hints = Common.Obj("Hints").AddComponent<Hints>();
        // The hint's SizeShowHide lives on the sign object, but it is reached through Hints.
        hints.enterLevelFirstTimeHint = hintSign.AddComponent<SizeShowHide>();

        Common.Art("Sleeping Zs", null, new Vector3(0, 1.5f, 0)).AddComponent<SleepingZsIsland>();
    }

    // "Title": falls in after a moment, lifts when a key is pressed.
    static Title Title(Transform parent)
    {
        GameObject go = Common.Obj("Title", parent, new Vector3(0, 3, 5));
        Animation anim = go.AddComponent<Animation>();
        // Three clips are made. Fall goes to PlayStillAnimation, idle to PlayLoopAnimation, and
        // fall and up both go to Title.
        AnimationClip fall = Common.Clip(anim, "Title Fall", 1.5f);
        AnimationClip up = Common.Clip(anim, "Title Up", 1f);
        AnimationClip idle = Common.Clip(anim, "Title Idle", 2f);
        Common.Art("Title Art", go.transform);
        GameObject eye = Common.Art("Title Eye", go.transform, new Vector3(0.3f, 0.2f, 0));
        eye.AddComponent<VertexColorGroups>().scrollGroups = new[] { new ScrollGroup { vertices = new int[0] } };
        UVFrameGroups eyeFrames = eye.AddComponent<UVFrameGroups>();
        eyeFrames.uvOffsetGroups = new[] { new UVFrameGroup { name = "Eye", uvOffset = new UVFrameOffset[4] } };
        // Four eye frames, named "0" to "3", step across the texture in quarters: their x offsets
        // are 0, 0.25, 0.5 and 0.75.
        for (int i = 0; i < 4; i++) eyeFrames.uvOffsetGroups[0].uvOffset[i] = new UVFrameOffset { name = i.ToString(), offset = new Vector2(i * 0.25f, 0) };
        TitleEyeBlink blink = eye.AddComponent<TitleEyeBlink>();
        blink.eyeBone = eye.transform;
        blink.blinkDuration = 0.2f;
        // The curve's keys run from 0 to 0.2 s, which matches blinkDuration. The eye squashes to
        // 0.6 halfway through, at 0.1 s, and is back to 1 at the end.
        blink.squashCuve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.1f, 0.6f), new Keyframe(0.2f, 1f));
        blink.blinkAudio = Common.Sound("Blink", eye.transform);

        PlayStillAnimation still = go.AddComponent<PlayStillAnimation>();
        still.stillAnimation = fall;
        still.playSound = new[] { Common.Sound("Title Fall Sound", go.transform) };
        PlayLoopAnimation loop = go.AddComponent<PlayLoopAnimation>();
        loop.loopAnimation = idle;

        Title title = go.AddComponent<Title>();
        title.fallAnimationClip = fall;
        title.goUpAnimationClip = up;
        // Title is given the same fall clip as PlayStillAnimation, together with a 0.5 s start
        // trigger time.
        title.startTriggerTime = 0.5f;
        title.menuGoBackAudio = Common.Sound("Menu Go Back", go.transform);
        return title;
    }

    // "Game Select": three slots on bones, their texts under "Game A/B/C", and the cursor.
    static void GameSelect(Transform parent)
    {
        // The menu lies on its local x/z plane, turned to face the camera (local z is up on the
        // screen: the game row above the trash bin row), in the upper part of the screen.
        GameObject go = Common.Art("Game Select", Camera.main.transform, new Vector3(0, 0.9f, 4));
        // Rotating -90 degrees about x carries local +z onto the camera's +y, which is why the
        // rows at larger z show higher on screen. Local x is untouched, so slot A at x 1.1 sits
        // right of centre and slot C at -1.03 sits left.
        go.transform.localRotation = Quaternion.Euler(-90, 0, 0);
        GameSelect select = go.AddComponent<GameSelect>();
        select.menuRenderer = go.GetComponent<Renderer>();
        Transform[] bones = new Transform[3];
        UVFrameText[] texts = new UVFrameText[3];
        float[] x = { 1.1f, 0f, -1.03f };
        for (int i = 0; i < 3; i++)
        {
            // A string plus a char gives "Game A", "Game B" and "Game C". Each bone sits on the
            // game row, at z 0.557.
            bones[i] = Common.Obj("Game " + "ABC"[i], go.transform, new Vector3(x[i], 0, 0.557f)).transform;
            GameObject text = Common.Art("Text", bones[i]);
            text.AddComponent<UVFrameGroups>();
            texts[i] = text.AddComponent<UVFrameText>();
            // Every slot starts out showing "EMPTY".
            texts[i].displayText = "EMPTY";
        }
        select.boneA = bones[0]; select.boneB = bones[1]; select.boneC = bones[2];
        select.textA = texts[0]; select.textB = texts[1]; select.textC = texts[2];
        select.textARenderer = texts[0].GetComponent<Renderer>();
        select.textBRenderer = texts[1].GetComponent<Renderer>();
        select.textCRenderer = texts[2].GetComponent<Renderer>();

        // The cursor starts on slot A's bone position: x 1.1, on the game row.
        GameObject cursorObj = Common.Art("Cursor", go.transform, new Vector3(1.1f, 0, 0.557f));
        OffsetFrames frames = cursorObj.AddComponent<OffsetFrames>();
        // There are two frames. "Cursor" uses the texture at zero offset, and "TrashBin" shifts it
        // by half its width.
        frames.frames = new[] { new Frame { name = "Cursor" }, new Frame { name = "TrashBin", offset = new Vector2(0.5f, 0) } };
        GameSelect_Cursor cursor = cursorObj.AddComponent<GameSelect_Cursor>();
        cursor.gameABone = bones[0]; cursor.gameBBone = bones[1]; cursor.gameCBone = bones[2];
        cursor.positionControl.speed = 10;
        cursor.scaleControl.speed = 10;
        cursor.gameRowColor = Color.white;
        cursor.trashBinRowColor = Color.red;
        cursor.cursorSound = Common.Sound("Cursor Sound", cursorObj.transform);
        cursor.cursorSoundPitch.speed = 2;
        cursor.cursorSoundPan.speed = 2;

        // A touch point on each slot's game row and trash bin row.
        for (int i = 0; i < 3; i++)
            for (int row = 0; row < 2; row++)
            {
                // This makes six touch points, one per slot and row. Row 0 sits on the game row (z
                // 0.557) and row 1 on the trash bin row (z 0.108), giving names such as "Touch
                // Game B Trash".
                TouchPoint tp = TouchPoint("Touch Game " + "ABC"[i] + (row == 0 ? "" : " Trash"), go.transform, new Vector3(x[i], 0, row == 0 ? 0.557f : 0.108f), "GameSelect");
                tp.useArea = true;
                tp.areaSize = new Vector2(0.05f, 0.04f);
                TouchPointSelectGame pick = Common.Obj("Select Game", tp.transform).AddComponent<TouchPointSelectGame>();
                pick.game = i;
                pick.row = row;
                // Each touch point is linked to the renderer of its slot's text. Both rows of a
                // slot share that renderer.
                pick.linkToRenderer = texts[i].GetComponent<Renderer>();
            }
    }

    // A touch point (its blank art shrinks away while it is off) that broadcasts a message.
    static TouchPoint TouchPoint(string name, Transform parent, Vector3 localPos, string message)
    {
        GameObject go = Common.Art(name, parent, localPos);
        TouchPoint tp = go.AddComponent<TouchPoint>();
        // The touch point drives its own blank renderer.
        tp.pointRenderer = go.GetComponent<Renderer>();
        tp.broadcastMessage = message;
        return tp;
    }

    // Where each level sits on the map (index = level), one step apart along the links: the
    // Tower right of the Prologue, the Lost Temple up from the Dark Forest, and so on.
    static readonly Vector2[] Spots =
    {
        new Vector2(0, 0), new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(0, 1),
        new Vector2(1, 2), new Vector2(-1, 1), new Vector2(-1, 2), new Vector2(0, 2.6f), new Vector2(-1, 0), new Vector2(-2, 1), new Vector2(0.2f, 3f)
    };
    /// <summary>
    /// Scales a map cell by 5 and keeps z at 0. For example, level 2's cell (1, 0) becomes (5, 0,
    /// 0), and level 10's cell (0, 2.6) becomes (0, 13, 0).
    /// </summary>
    public static Vector3 Spot(int level) { return new Vector3(Spots[level].x * 5f, Spots[level].y * 5f, 0); }

    // The map's links (both ways), as StartScreen walks them.
    public static readonly int[][] Links =
    {
        new[] { 1, 2 }, new[] { 2, 3 }, new[] { 3, 4 }, new[] { 4, 5 }, new[] { 5, 6 }, new[] { 5, 7 }, new[] { 6, 8 },
        new[] { 8, 9 }, new[] { 9, 10 }, new[] { 8, 11 }, new[] { 8, 12 }, new[] { 7, 13 }
    };

    /// <summary>
    /// Collects every level that shares a link with the given one, in the order the pairs appear in
    /// Links. Level 5 gives {4, 6, 7} and level 8 gives {6, 9, 11, 12}. A level with no link gives
    /// an empty array, and a pair listed twice would give its neighbour twice.
    /// </summary>
    static int[] Neighbours(int level)
    {
        var list = new System.Collections.Generic.List<int>();
        // Both ends of each pair are checked because a link works in both directions.
        foreach (int[] l in Links) { if (l[0] == level) list.Add(l[1]); if (l[1] == level) list.Add(l[0]); }
        return list.ToArray();
    }

    // A touch point on each level of the map: touching a neighbour of the current level walks
    // there, touching the current level asks to enter it.
    static void MapTouchPoints()
    {
        // Starts at 1, so index 0 in LevelNames gets no touch point.
        for (int i = 1; i < Scenes.LevelNames.Length; i++)
        {
            // Each point sits 0.5 toward -z from its level's spot, in front of the map.
            TouchPoint tp = TouchPoint("Touch " + Scenes.LevelNames[i], null, Spot(i) + new Vector3(0, 0, -0.5f), "EnterLevel");
            TouchPointLevels levels = Common.Obj("Touch Level", tp.transform).AddComponent<TouchPointLevels>();
            levels.goToLevel = i;
            levels.onLevels = Neighbours(i);
        }
    }

    // A particle trail along each link, lit from the current level toward the open levels next
    // to it (Trails), its particles carried along the link's curve (ParticleFollowTrail,
    // TrailPosition).
    static void Trails()
    {
        GameObject trailsObj = Common.Obj("Trails");
        Trails trails = trailsObj.AddComponent<Trails>();
        trails.animationPathComp = GameObject.Find("Island Animation Path").GetComponent<Animation>();
        var trailOf = new ParticleFollowTrail[Links.Length];
        for (int k = 0; k < Links.Length; k++)
        {
            // Each link gets four points, lerped at j/3. The two middle points are raised by 0.6
            // and all four are pushed 0.2 in z. For link 1-2, from (0,0,0) to (5,0,0), the points
            // are (0,0,0.2), (1.67,0.6,0.2), (3.33,0.6,0.2) and (5,0,0.2).
            Vector3 a = Spot(Links[k][0]), b = Spot(Links[k][1]);
            GameObject go = Common.Obj("Trail " + Scenes.LevelNames[Links[k][0]] + "-" + Scenes.LevelNames[Links[k][1]], trailsObj.transform);
            for (int j = 0; j < 4; j++)
                Common.Obj("Point " + j, go.transform, Vector3.Lerp(a, b, j / 3f) + new Vector3(0, j == 1 || j == 2 ? 0.6f : 0f, 0.2f));
            go.AddComponent<TrailPosition>();
            ParticleEmitter emitter = go.AddComponent<ParticleEmitter>();
            emitter.minSize = emitter.maxSize = 0.2f;
            go.AddComponent<ParticleRenderer>();
            // trailOf[k] belongs to Links[k], and the branch table below depends on that shared
            // index.
            trailOf[k] = go.AddComponent<ParticleFollowTrail>();
            trailOf[k].speed = 2f;
            trailOf[k].rate = 4f;
        }
        // The table has one entry per level from 1 up, so level i is stored at index i - 1.
        trails.levelBranches = new LevelBranches[Scenes.LevelNames.Length - 1];
        for (int i = 1; i < Scenes.LevelNames.Length; i++)
        {
            var branches = new System.Collections.Generic.List<levelBranchTrail>();
            for (int k = 0; k < Links.Length; k++)
            {
                if (Links[k][0] == i) branches.Add(new levelBranchTrail { trail = trailOf[k], reverse = false, targetLevel = Links[k][1] });
                // A level found at the pair's second end walks the trail backwards. For level 2,
                // link [1,2] gives reverse true with target 1, and link [2,3] gives reverse false
                // with target 3.
                if (Links[k][1] == i) branches.Add(new levelBranchTrail { trail = trailOf[k], reverse = true, targetLevel = Links[k][0] });
            }
            trails.levelBranches[i - 1] = new LevelBranches { level = i, branches = branches.ToArray() };
        }
    }

    // A flag pole by each level; CatFlags raises a flag on each open level, its cloth solid once
    // the level is completed, with one face per cat saved there.
    static void CatFlags()
    {
        // A local function that builds one flag asset for a given cat count. It is called four
        // times below, for counts 0 to 3.
        GameObject Flag(int cats) => Engine.Asset(() =>
        {
            GameObject root = Common.Obj("Flag " + cats + " Cats");
            Animation anim = root.AddComponent<Animation>();
            Common.Clip(anim, "Flag Drop", 1f);
            Common.Clip(anim, "Flag Idle", 2f);
            GameObject cloth = Common.Art("Flag Cloth", root.transform);
            Renderer rend = cloth.GetComponent<Renderer>();
            // pole, cloth, then the slots for the saved cats' faces
            string[] slots = { "Flag Pole", "Flag Cloth", "Cat Face 1", "Cat Face 2", "Cat Face 3" };
            // Each of the five slot names gets its own new Standard material, named after that
            // slot.
            rend.sharedMaterials = System.Array.ConvertAll(slots, n => new Material(Shader.Find("Standard")) { name = n });
            return root;
        });

        GameObject flagsObj = Common.Obj("Cat Flags");
        CatFlags flags = flagsObj.AddComponent<CatFlags>();
        flags.flagSound = Common.Sound("Flag Sound", flagsObj.transform);
        GameObject none = Flag(0), one = Flag(1), two = Flag(2), full = Flag(3);
        // The three face textures are shared by every level's flag.
        Texture[] faces = { new Texture { name = "Cat 1" }, new Texture { name = "Cat 2" }, new Texture { name = "Cat 3" } };
        flags.catFlags = new CatFlag[Scenes.LevelNames.Length - 1];
        for (int i = 1; i < Scenes.LevelNames.Length; i++)
        {
            // The pole stands 0.8 to the right of its level's spot on the map.
            GameObject pole = Common.Obj("Flag Pole " + Scenes.LevelNames[i], flagsObj.transform, Spot(i) + new Vector3(0.8f, 0, 0));
            Animation anim = pole.AddComponent<Animation>();
            // Every level gets its own toggle and controls, but they all share the same four flag
            // prefabs and textures. Level i is stored at index i - 1.
            flags.catFlags[i - 1] = new CatFlag
            {
                levelID = i,
                show = new ToggleBoolean(),
                animComp = anim,
                animClip = Common.Clip(anim, "Flag Raise", 1f),
                animTimeControl = new FloatMoveTowards(),
                flagIdleWeightControl = new FloatLerp(),
                flagPrefabNoCats = none, flagPrefabOneCat = one, flagPrefabTwoCats = two, flagPrefabFull = full,
                cat1_Texture = faces[0], cat2_Texture = faces[1], cat3_Texture = faces[2],
            };
        }
    }

    // The island's name on a scroll that unrolls once a game is loaded.
    static void IslandName(StartScreen start)
    {
        // Hangs from the camera, low on screen at y -2.2, so it moves along with the rig.
        GameObject go = Common.Obj("Island Name", Camera.main.transform, new Vector3(0, -2.2f, 6));
        Animation anim = go.AddComponent<Animation>();
        PlayAnimation play = go.AddComponent<PlayAnimation>();
        play.animationClip = Common.Clip(anim, "Scroll Open", 1f);
        play.speed = 1;
        Common.Art("Scroll", go.transform);
        // The text sits 0.05 toward -z, in front of the scroll.
        Common.Art("Island Name Text", go.transform, new Vector3(0, 0, -0.05f));
        go.AddComponent<ScrollIslandName>().startScreen = start;
    }

    // "Loading Text": kept across scene loads (PreserveAfterSceneChange), it follows the main
    // camera (Parent) and shows while the spiral is not fully open (LoadingText).
    static void LoadingText()
    {
        Transform cam = Camera.main.transform;
        // The object is created at the scene root with a world position offset from the camera,
        // not as a child of it. Staying unparented lets PreserveAfterSceneChange keep it on its
        // own, and Parent does the following.
        GameObject go = Common.Obj("Loading Text", null, cam.position + new Vector3(2.5f, -1.5f, 4));
        go.AddComponent<Parent>().target = cam;
        go.AddComponent<PreserveAfterSceneChange>();
        go.AddComponent<LoadingText>();
        Common.Art("Loading", go.transform);
    }

    // "Prospero (Island)" walks on "Island Animation Path", whose clips are the paths between
    // levels; the boat and the griffin show where the path crosses their bounds.
    static void Prospero()
    {
        // Every path clip below is added to this object's Animation, and Trails finds the object
        // by this exact name.
        GameObject path = Common.Art("Island Animation Path");
        Animation pathAnim = path.AddComponent<Animation>();

        GameObject go = Common.Obj("Prospero (Island)");
        // Tagged "Player" so that lookups by tag can find it.
        go.tag = "Player";
        ProsperoIsland p = go.AddComponent<ProsperoIsland>();
        Animation anim = go.AddComponent<Animation>();
        p.idleAnimationClip = Common.Clip(anim, "Island Idle", 1f);
        p.runAnimationClip = Common.Clip(anim, "Island Run", 0.6f);
        p.griffinRideAnim = Common.Clip(anim, "Island Griffin Ride", 1f);
        Common.Art("Prospero Art", go.transform);

        // Dust puffs behind him while he runs along a path.
        GameObject smoke = Common.Obj("Run Smoke", go.transform, new Vector3(0, 0.1f, 0));
        PrefabGenerator puffs = smoke.AddComponent<PrefabGenerator>();
        puffs.prefab = Engine.Asset(() =>
        {
            GameObject puff = Common.Art("Run Smoke Puff");
            puff.AddComponent<TimedDestroy>().destroyTriggerTime = 0.5f;
            return puff;
        });
        puffs.everySeconds = 0.1f;
        puffs.changeScale = true;
        // The generator starts disabled. Puffs are spawned every 0.1 s and each one destroys
        // itself after 0.5 s.
        puffs.enabled = false;
        smoke.AddComponent<ProsperoIslandSmoke>().scaleMultiplier = 0.5f;

        // Twelve path clips, as many as Links has pairs, each 2 s long.
        p.path_House_Tower = Common.Clip(pathAnim, "Path House-Tower", 2f);
        p.path_Tower_DarkForest = Common.Clip(pathAnim, "Path Tower-DarkForest", 2f);
        p.path_DarkForest_LostTemple = Common.Clip(pathAnim, "Path DarkForest-LostTemple", 2f);
        p.path_LostTemple_Crossroads = Common.Clip(pathAnim, "Path LostTemple-Crossroads", 2f);
        p.path_Crossroads_DeepLake = Common.Clip(pathAnim, "Path Crossroads-DeepLake", 2f);
        p.path_Crossroads_GriffinTower = Common.Clip(pathAnim, "Path Crossroads-GriffinTower", 2f);
        p.path_DeepLake_Mushrooms = Common.Clip(pathAnim, "Path DeepLake-Mushrooms", 2f);
        p.path_Mushrooms_Mines = Common.Clip(pathAnim, "Path Mushrooms-Mines", 2f);
        p.path_Mines_Ruins = Common.Clip(pathAnim, "Path Mines-Ruins", 2f);
        p.path_Mushrooms_TreeVillage = Common.Clip(pathAnim, "Path Mushrooms-TreeVillage", 2f);
        p.path_Mushrooms_PirateShip = Common.Clip(pathAnim, "Path Mushrooms-PirateShip", 2f);
        p.path_GriffinTower_Dragon = Common.Clip(pathAnim, "Path GriffinTower-Dragon", 2f);

        GameObject boat = Common.Obj("Boat", null, new Vector3(20, 0, 0));
        p.boatRend = Common.Art("Boat Art", boat.transform).GetComponent<Renderer>();
        p.boatAudioLoop = Common.Sound("Boat Loop", boat.transform, 5f);
        // The bounds are centred on the boat's own position (20, 0, 0) and span 19 to 21 on each
        // axis around it. The griffin's bounds below follow the same pattern around (30, 5, 0).
        p.boatBounds = new Bounds(new Vector3(20, 0, 0), new Vector3(2, 2, 2));

        p.griffin = Common.Obj("Griffin (Island)", null, new Vector3(30, 5, 0));
        p.griffinRend = Common.Art("Griffin Art", p.griffin.transform).GetComponent<Renderer>();
        p.griffinAnim = p.griffin.AddComponent<Animation>();
        p.griffinFlyAnim = Common.Clip(p.griffinAnim, "Griffin Fly", 1f);
        p.griffinAudio = Common.Sound("Griffin Wings", p.griffin.transform, 1f);
        p.griffinBounds = new Bounds(new Vector3(30, 5, 0), new Vector3(2, 2, 2));

        p.wizardHatPrefab = Engine.Asset(() => Common.Art("Wizard Hat (Island)"));
        // The hat and the wings each get their own new Standard material.
        p.wizardHatMaterial = new Material(Shader.Find("Standard")) { name = "Wizard Hat" };
        p.mothWingsPrefab = Engine.Asset(() => Common.Art("Moth Wings (Island)"));
        p.mothWingsMaterial = new Material(Shader.Find("Standard")) { name = "Moth Wings" };
    }

    // One balloon per level under BaloonLVLs (child i = level i + 1), and the "more cats" hint.
    static void LevelBaloons(Transform parent)
    {
        GameObject baloons = Common.Obj("Level Baloons");
        BaloonLVLs lvls = baloons.AddComponent<BaloonLVLs>();
        lvls.colorProp = "_Color";
        lvls.baloonLevel = new int[Scenes.LevelNames.Length];
        for (int i = 1; i < Scenes.LevelNames.Length; i++)
        {
            // Balloons are added in level order, so level i becomes child i - 1, 2 units apart in
            // x: level 1 is at x 0 and level 3 at x 4.
            Common.Art("Baloon " + Scenes.LevelNames[i], baloons.transform, new Vector3((i - 1) * 2f, 2, 0));
            // Entry 0 is left at 0, because the loop starts at level 1.
            lvls.baloonLevel[i] = i - 1;
        }

        GameObject hint = Common.Obj("Rescue More Cats");
        RescueMoreCats more = hint.AddComponent<RescueMoreCats>();
        more.minimumCatsPerLevel = MinimumCats;
        // Sized to match MinimumCats, with 13 entries.
        more.offsetPos = new int[MinimumCats.Length];
        more.topLeftOffset = new Vector3(-1, 1, 0);
        more.bottomRightOffset = new Vector3(1, -1, 0);
        GameObject baloon = Common.Art("Baloon", hint.transform);
        baloon.AddComponent<VertexColorGroups>();
        VColorGroupAlpha alpha = baloon.AddComponent<VColorGroupAlpha>();
        alpha.setAlphaGroups = new[] { new ControlCGroupAlpha() };
        more.baloon = baloon.transform;
        GameObject head = Common.Art("Cat Head", hint.transform);
        Common.Clip(head.AddComponent<Animation>(), "Cat Meow", 0.5f);
        more.catHead = head.transform;
        // The needed-cats number is a child of the balloon, so it moves with it.
        GameObject number = Common.Art("Cats Needed", baloon.transform);
        number.AddComponent<UVFrameGroups>();
        number.AddComponent<UVFrameText>();
        Common.Sound("Meow 1", hint.transform);
        Common.Sound("Meow 2", hint.transform);
    }
}
