// J28–J30 in small scenes: level streaming and spawning, sound drivers, and the level look that
// bounds and distance change.
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Builders called inside Engine.Build callbacks; each returns what it made, so a test can keep the
/// reference and move or check it after the build.
/// </summary>
static class StreamScene
{
    /// <summary>
    /// The "Player" tag is what the tests' tag filters name, such as the generator's tags and the
    /// sound's searchTags. The object starts at the given point with no other components.
    /// </summary>
    public static GameObject Player(Vector3 at)
    {
        var p = new GameObject("Player");
        p.tag = "Player";
        p.transform.position = at;
        return p;
    }

    /// <summary>
    /// Each call makes a fresh material. Its name is what the combine test later sees on the
    /// renderer's materials, with " (Instance)" appended.
    /// </summary>
    public static Material Mat(string name, Color c) { return new Material(Shader.Find("Standard")) { name = name, color = c }; }

    // A unit quad facing -z, as the text and level meshes are.
    public static GameObject Quad(string name, Vector3 at, Material mat)
    {
        var go = new GameObject(name, typeof(MeshFilter), typeof(MeshRenderer));
        go.transform.position = at;
        var m = new Mesh();
        // Corners run bottom-left, top-left, top-right, bottom-right, and the combine test relies
        // on this order: index 1 of each quad is its top-left corner, so B at local x 2 gives (2,
        // 1, 0) at index 5.
        m.vertices = new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0), new Vector3(1, 0, 0) };
        m.uv = new Vector2[4];
        m.normals = Enumerable.Repeat(Vector3.back, 4).ToArray();
        // White vertex colours give the shade test its base: a quad outside the red layer must
        // keep colors[0] white.
        m.colors = Enumerable.Repeat(Color.white, 4).ToArray();
        // Both triangles wind clockwise as seen from -z, which matches the back-facing normals.
        // The combine test expects a mirrored quad to come back with this index order reversed.
        m.triangles = new[] { 0, 1, 2, 0, 2, 3 };
        go.GetComponent<MeshFilter>().sharedMesh = m;
        go.GetComponent<Renderer>().sharedMaterial = mat;
        return go;
    }

    // An entry as the inspector leaves it: empty name and ignore list.
    public static PrefabBounds Entry(GameObject prefab, string name, Bounds load, Bounds keep)
    {
        // Each array holds exactly one element, so prefab 0 pairs with loadBounds 0 and
        // destroyIfOutside 0. The tests look up each spawned copy by setName with GameObject.Find,
        // which is how two entries sharing one prefab are told apart.
        return new PrefabBounds
        {
            prefab = new[] { prefab }, setName = name, changeMaterial_IgnoreString = new string[0],
            loadBounds = new[] { load }, destroyIfOutside = new[] { keep },
        };
    }

    /// <summary>
    /// Each source gets its own clip and has playOnAwake off, so isPlaying turns true only when the
    /// component under test starts it. SetParent with false keeps local position zero, which puts
    /// the source at its parent.
    /// </summary>
    public static AudioSource Sound(string name, Transform parent)
    {
        var s = new GameObject(name, typeof(AudioSource)).GetComponent<AudioSource>();
        s.transform.SetParent(parent, false);
        s.clip = AudioClip.Create(name, 0.5f);
        s.playOnAwake = false;
        return s;
    }
}

public class WorldStreamJ29Loading : World
{
    /// <summary>
    /// The load area spans x 15 to 25 and the keep area x 5 to 35. At x 0 nothing loads. At 20 both
    /// entries load, and A is placed at its spot rather than at the area's centre. At 40, past 35,
    /// both are destroyed. Back at 20, only A, which has loadBackIfDestroyed, is made again.
    /// </summary>
    [Fact]
    public void PrefabLoadsInItsBoundsAndUnloadsOutside()
    {
        GameObject player = null; LoadPrefabByBounds loader = null;
        Engine.Build(() =>
        {
            player = StreamScene.Player(Vector3.zero);
            GameObject crate = Engine.Asset(() => new GameObject("Crate"));
            var spot = new GameObject("Crate Spot"); spot.transform.position = new Vector3(22, 1, 0);
            var area = new Bounds(new Vector3(20, 0, 0), new Vector3(10, 10, 10));
            var keep = new Bounds(new Vector3(20, 0, 0), new Vector3(30, 30, 30));
            PrefabBounds a = StreamScene.Entry(crate, "Crate A", area, keep), b = StreamScene.Entry(crate, "Crate B", area, keep);
            // useTransformPosition gives the spawn point, so the later check expects exactly the
            // spot's (22, 1, 0), not the area centre (20, 0, 0).
            a.useTransformPosition = spot.transform;
            a.loadBackIfDestroyed = true;
            loader = Make("Streaming", typeof(LoadPrefabByBounds)).GetComponent<LoadPrefabByBounds>();
            loader.prefabBoundsList = new[] { a, b };
        });
        // Two frames at the origin, outside both areas, show that nothing is made before the
        // player comes near.
        Run(2);
        Assert.Null(GameObject.Find("Crate A"));
        player.transform.position = new Vector3(20, 0, 0);
        Run(2);
        Assert.Equal(new Vector3(22, 1, 0), GameObject.Find("Crate A").transform.position);
        Assert.NotNull(GameObject.Find("Crate B"));
        player.transform.position = new Vector3(40, 0, 0);
        Run(2);
        Assert.Null(GameObject.Find("Crate A"));
        Assert.Null(GameObject.Find("Crate B"));
        player.transform.position = new Vector3(20, 0, 0);
        Run(2);
        Assert.NotNull(GameObject.Find("Crate A"));   // comes back
        Assert.Null(GameObject.Find("Crate B"));      // loads only once
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The stored key is in the form the loader is expected to build from addGameLevelString 3 and
    /// each entry's requireGameVal_Name. Only "Door Open" has the required 1 stored, and "Gate
    /// Open" has nothing, so only Rat Open may appear.
    /// </summary>
    [Fact]
    public void SavedValueGatesTheLoad()
    {
        PlayerPrefs.SetInt("Game 0 - Level 3 - Door Open", 1);
        Engine.Build(() =>
        {
            StreamScene.Player(Vector3.zero);
            GameObject rat = Engine.Asset(() => new GameObject("Rat"));
            var here = new Bounds(Vector3.zero, new Vector3(10, 10, 10));
            // The same bounds serve as both load and keep area, and the player stands inside them
            // from the first frame, so the saved value is the only difference between the two
            // entries.
            PrefabBounds open = StreamScene.Entry(rat, "Rat Open", here, here), shut = StreamScene.Entry(rat, "Rat Shut", here, here);
            foreach (var (e, key) in new[] { (open, "Door Open"), (shut, "Gate Open") })
            {
                e.requireGameVal = true; e.addGameLevelString = 3; e.requireGameVal_Name = key; e.requireGameVal_Value = 1;
            }
            Make("Streaming", typeof(LoadPrefabByBounds)).GetComponent<LoadPrefabByBounds>().prefabBoundsList = new[] { open, shut };
        });
        Run(3);
        Assert.NotNull(GameObject.Find("Rat Open"));
        Assert.Null(GameObject.Find("Rat Shut"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// A register component on a child of the loader hands its entry over through pBounds. With
    /// useThisAsTransformPos, the spawn takes the child's world position (3, 2, 0), and
    /// setActiveManager puts it in the manager's list. The register component is gone afterwards.
    /// Moving to x 40, past the keep area's edge at 10, destroys the spawn.
    /// </summary>
    [Fact]
    public void ChildEntrySpawnsAtTheChildAndJoinsTheActiveManager()
    {
        GameObject player = null; SetActiveManager manager = null;
        Engine.Build(() =>
        {
            player = StreamScene.Player(Vector3.zero);
            manager = Make("Active Manager", typeof(SetActiveManager)).GetComponent<SetActiveManager>();
            GameObject bat = Engine.Asset(() => new GameObject("Bat"));
            var loader = Make("Streaming", typeof(LoadPrefabByBounds)).GetComponent<LoadPrefabByBounds>();
            loader.setActiveManager = true;
            var spot = Make("Bat Spot", typeof(LoadPrefabByBoundsRegister));
            spot.transform.SetParent(loader.transform, false);
            // The position is set after parenting, so it is a world position, whatever the
            // loader's own position is.
            spot.transform.position = new Vector3(3, 2, 0);
            var e = StreamScene.Entry(bat, "Bat", new Bounds(Vector3.zero, new Vector3(10, 10, 10)), new Bounds(Vector3.zero, new Vector3(20, 20, 20)));
            e.useThisAsTransformPos = true;
            spot.GetComponent<LoadPrefabByBoundsRegister>().pBounds = e;
        });
        Run(3);
        GameObject made = GameObject.Find("Bat");
        Assert.Equal(new Vector3(3, 2, 0), made.transform.position);
        Assert.Equal(1, manager.manageObjs.length);
        Assert.Null(GameObject.Find("Bat Spot").GetComponent<LoadPrefabByBoundsRegister>());
        player.transform.position = new Vector3(40, 0, 0);
        Run(2);
        Assert.Null(GameObject.Find("Bat"));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Each registered scene makes one tagged floor object, so counting tags counts how many times
    /// a scene was added. Cave comes in on start. Tower's trigger spans x 18 to 22, and five frames
    /// inside it must still leave a single Tower floor, with the trigger object itself kept.
    /// </summary>
    [Fact]
    public void ScenesAreAddedOnStartAndOnceWhenThePlayerEntersTheTrigger()
    {
        Engine.RegisterScene("Cave", () => { var f = new GameObject("Cave Floor"); f.tag = "Cave"; });
        Engine.RegisterScene("Tower", () => { var f = new GameObject("Tower Floor"); f.tag = "Tower"; });
        GameObject player = null;
        Engine.Build(() =>
        {
            player = StreamScene.Player(Vector3.zero);
            Make("Add Cave", typeof(AddLevelOnStart)).GetComponent<AddLevelOnStart>().level = "Cave";
            var t = Make("Add Tower", typeof(AddLevelTrigger)).GetComponent<AddLevelTrigger>();
            t.levelName = "Tower";
            t.loadBounds = new[] { new Bounds(new Vector3(20, 0, 0), new Vector3(4, 4, 4)) };
        });
        Run(2);
        Assert.Single(GameObject.FindGameObjectsWithTag("Cave"));
        Assert.NotNull(GameObject.Find("Player"));        // added, not replaced
        Assert.Empty(GameObject.FindGameObjectsWithTag("Tower"));
        player.transform.position = new Vector3(20, 0, 0);
        Run(5);
        Assert.Single(GameObject.FindGameObjectsWithTag("Tower"));
        Assert.NotNull(GameObject.Find("Add Tower"));
        Assert.Empty(Engine.Errors);
    }
}

public class WorldStreamJ29Active : World
{
    /// <summary>
    /// The bat is about 5.4 units from the origin and about 25 from x 30. The Rocks group is 30
    /// from the origin and 0 from x 30. These distances flip each of them between the two player
    /// spots. The bat, seen while active, is removed after the delay; the rocks are registered as
    /// scenery through allChildrenAsEnv and only ever switch off.
    /// </summary>
    [Fact]
    public void RegisteredObjectsSwitchByDistanceAndSeenMoversAreRemoved()
    {
        GameObject player = null, rocks = null, rock = null, bat = null;
        Engine.Build(() =>
        {
            player = StreamScene.Player(Vector3.zero);
            Make("Active Manager", typeof(SetActiveManager));
            rocks = Make("Rocks", typeof(SetActiveManagerRegister));
            rocks.transform.position = new Vector3(30, 0, 0);
            rock = StreamScene.Quad("Rock", new Vector3(31, 0, 0), StreamScene.Mat("Stone", Color.gray));
            // With true, Rock keeps its world position (31, 0, 0), so it sits one unit right of
            // its parent and switches with the group.
            rock.transform.SetParent(rocks.transform, true);
            bat = StreamScene.Quad("Bat", new Vector3(5, 2, 0), StreamScene.Mat("Bat", Color.black));
            var reg = rocks.GetComponent<SetActiveManagerRegister>();
            reg.allChildrenAsEnv = true;
            // The bat is not a child of Rocks; listing it in movingObjList is what puts it under
            // the manager.
            reg.movingObjList = new[] { bat };
        });
        Run(2);                                     // registered at the end of frame 1, set on frame 2
        Assert.True(bat.activeSelf);
        Assert.False(rocks.activeSelf);
        player.transform.position = new Vector3(30, 0, 0);
        Run(2);
        Assert.True(rocks.activeSelf && rock.activeSelf);
        Assert.False(bat.activeSelf);
        Run(60 * 6);                                // past removeInactiveDelay: the seen bat goes
        Assert.True(bat == null);
        player.transform.position = new Vector3(80, 0, 0);
        Run(60 * 6);
        Assert.False(rocks == null);                // scenery is never removed
        Assert.False(rocks.activeSelf);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Smoke is made ahead as a set of two, switched off. Splash has skipPreLoad, so its instances
    /// stay null until its first Create. With only two Smoke instances, the third request wraps
    /// round to a. Because the later calls pass no position, a keeps the (1, 2, 0) from its first
    /// Create. An unpooled type gives null without logging an error.
    /// </summary>
    [Fact]
    public void PoolHandsOutItsInstancesInTurn()
    {
        PoolManager pool = null;
        Engine.Build(() =>
        {
            GameObject smoke = Engine.Asset(() => new GameObject("Smoke"));
            GameObject splash = Engine.Asset(() => new GameObject("Splash"));
            pool = Make("Pool", typeof(PoolManager)).GetComponent<PoolManager>();
            pool.poolObjs = new[]
            {
                new PoolObj { type = ObjType.Smoke, amount = 2, prefab = smoke },
                new PoolObj { type = ObjType.WaterSplash, amount = 1, prefab = splash, skipPreLoad = true },
            };
        });
        Run(1);
        Assert.All(pool.poolObjs[0].instances, i => Assert.False(i.activeSelf));
        Assert.Null(pool.poolObjs[1].instances);
        GameObject a = pool.Create(ObjType.Smoke, new Vector3(1, 2, 0), Quaternion.identity);
        GameObject b = pool.Create(ObjType.Smoke);
        GameObject c = pool.Create(ObjType.Smoke);
        Assert.True(a.activeSelf && b.activeSelf);
        Assert.NotSame(a, b);
        Assert.Same(a, c);                          // the oldest is reused
        Assert.Equal(new Vector3(1, 2, 0), a.transform.position);
        // "(Clone)" is the suffix Instantiate gives to copies, so this name shows the Splash
        // prefab was copied at this call.
        Assert.Equal("Splash(Clone)", pool.Create(ObjType.WaterSplash).name);  // loaded when first asked
        Assert.Null(pool.Create(ObjType.Fireburst));
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The dripper only runs with a "Player"-tagged object inside its bounds. With the generator at
    /// (5, 3, 0), the area spans x 2 to 8 and y -3 to 3, so the player at x 50 gets no drops and
    /// the player at (5, 0, 0) does. The leaf maker has no tag rule and has onlyOnce set, so it
    /// makes one leaf and then removes itself, which is why once compares equal to null.
    /// </summary>
    [Fact]
    public void GeneratorMakesOnItsTimeOnlyWithATagInItsBounds()
    {
        GameObject player = null; PrefabGenerator gen = null, once = null;
        Engine.Build(() =>
        {
            player = StreamScene.Player(new Vector3(50, 0, 0));
            GameObject drop = Engine.Asset(() => { var d = new GameObject("Drop"); d.tag = "Drop"; return d; });
            gen = Make("Dripper", typeof(PrefabGenerator)).GetComponent<PrefabGenerator>();
            gen.transform.position = new Vector3(5, 3, 0);
            gen.prefab = drop; gen.everySeconds = 1; gen.onlyMatchPos = true;
            gen.requireTagsInBounds = true; gen.tags = new[] { "Player" };
            gen.bounds = new Bounds(new Vector3(0, -3, 0), new Vector3(6, 6, 6));   // around the generator's foot
            GameObject leaf = Engine.Asset(() => { var l = new GameObject("Leaf"); l.tag = "Leaf"; return l; });
            once = Make("Leaf Maker", typeof(PrefabGenerator)).GetComponent<PrefabGenerator>();
            once.prefab = leaf; once.everySeconds = 0.5f; once.onlyOnce = true;
        });
        Run(150);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Drop"));
        Assert.Single(GameObject.FindGameObjectsWithTag("Leaf"));
        Assert.True(once == null);
        player.transform.position = new Vector3(5, 0, 0);
        Run(150);                                   // at once, then every second
        GameObject[] drops = GameObject.FindGameObjectsWithTag("Drop");
        // 150 frames at 60 per second is 2.5 seconds, so drops come at 0, 1 and 2 seconds: three
        // in all.
        Assert.Equal(3, drops.Length);
        // onlyMatchPos puts each drop at the generator's own position, not at the bounds centre.
        Assert.Equal(new Vector3(5, 3, 0), drops[0].transform.position);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Text sits at x 10 and its children at 10, 12 and 14, so in Text's space A, B and C start at
    /// x 0, 2 and 4. They take vertices 0–3, 4–7 and 8–11 in child order. C's x scale of -1 turns
    /// its corner x values into 4, 4, 3, 3, so index 10 is (3, 1, 0). Its flipped winding is undone
    /// by reading its triangles backwards. The two red quads share one sub-mesh, and the children
    /// are removed once combined.
    /// </summary>
    [Fact]
    public void ChildMeshesBecomeOneMeshWithASubMeshPerMaterial()
    {
        GameObject text = null;
        Engine.Build(() =>
        {
            text = Make("Text", typeof(CombineMesh));
            text.transform.position = new Vector3(10, 0, 0);
            Material red = StreamScene.Mat("Red", Color.red), blue = StreamScene.Mat("Blue", Color.blue);
            StreamScene.Quad("A", new Vector3(10, 0, 0), red).transform.SetParent(text.transform, true);
            StreamScene.Quad("B", new Vector3(12, 0, 0), blue).transform.SetParent(text.transform, true);
            var c = StreamScene.Quad("C", new Vector3(14, 0, 0), red);
            c.transform.localScale = new Vector3(-1, 1, 1);
            c.transform.SetParent(text.transform, true);
        });
        Run(1);
        // CombineChildren is called directly, one frame after the build, and the result is read
        // back one frame later.
        text.GetComponent<CombineMesh>().CombineChildren();
        Run(1);
        Mesh m = text.GetComponent<MeshFilter>().sharedMesh;
        Assert.Equal(12, m.vertices.Length);
        Assert.Equal(new Vector3(2, 1, 0), m.vertices[5]);          // B's corner, in Text's space
        Assert.Equal(new Vector3(3, 1, 0), m.vertices[10]);         // C mirrored
        Assert.Equal(2, m.subMeshCount);
        Assert.Equal(new[] { "Red (Instance)", "Blue (Instance)" }, text.GetComponent<Renderer>().sharedMaterials.Select(x => x.name));
        // Red: A as it is, then C read backwards; Blue: B.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 11, 10, 8, 10, 9, 8, 4, 5, 6, 4, 6, 7 }, m.triangles);
        Assert.Equal(0, text.transform.childCount);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Bridge Falls keeps its bounds around the origin, x -5 to 5, and destroys the bridge once the
    /// player leaves, so at x 10 the bridge is gone. Wall Breaks has onBoundsEnter and its own
    /// transform as centre; it spans x 18 to 22 and destroys the wall when the player enters at x
    /// 20. The roof renderer is on only while the character is inside x 5 to 15, so it reads off,
    /// on, off at x 0, 10 and 20.
    /// </summary>
    [Fact]
    public void BoundsHideRenderersAndDestroyOnExitOrEntry()
    {
        GameObject player = null, bridge = null, wall = null; Renderer roof = null;
        Engine.Build(() =>
        {
            player = StreamScene.Player(Vector3.zero);
            bridge = Make("Bridge"); wall = Make("Wall");
            var exit = Make("Bridge Falls", typeof(DestroyOnBoundsExit)).GetComponent<DestroyOnBoundsExit>();
            exit.destroyObject = bridge; exit.bounds = new Bounds(Vector3.zero, new Vector3(10, 10, 10));
            var enter = Make("Wall Breaks", typeof(DestroyOnBoundsExit)).GetComponent<DestroyOnBoundsExit>();
            enter.transform.position = new Vector3(20, 0, 0);
            enter.destroyObject = wall; enter.onBoundsEnter = true; enter.useCenter = enter.transform;
            enter.bounds = new Bounds(Vector3.zero, new Vector3(4, 4, 4));     // around Wall Breaks
            roof = StreamScene.Quad("Cave Roof", Vector3.zero, StreamScene.Mat("Rock", Color.gray)).GetComponent<Renderer>();
            var hide = Make("Hide Roof", typeof(HideByBounds)).GetComponent<HideByBounds>();
            hide.character = player.transform;
            hide.hideGroup = new[] { new HideBounds { bounds = new[] { new Bounds(new Vector3(10, 0, 0), new Vector3(10, 10, 10)) }, hideRenderer = new[] { roof } } };
        });
        Run(2);
        Assert.False(bridge == null);
        Assert.False(wall == null);
        Assert.False(roof.enabled);
        player.transform.position = new Vector3(10, 0, 0);
        Run(2);
        Assert.True(bridge == null);
        Assert.False(wall == null);
        Assert.True(roof.enabled);
        player.transform.position = new Vector3(20, 0, 0);
        Run(2);
        Assert.True(wall == null);
        Assert.False(roof.enabled);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldStreamJ28Sound : World
{
    /// <summary>
    /// allInChildren fills soundList from the two child sources. 20 frames is about a third of a
    /// second, short of the 0.5 delay, so nothing plays. After 15 more frames, about 0.58 seconds
    /// in, exactly one source plays, with its pitch drawn from 0.8 to 1.2.
    /// </summary>
    [Fact]
    public void RandomSoundPlaysAfterItsDelay()
    {
        PlayRandomSound prs = null;
        Engine.Build(() =>
        {
            prs = Make("Meows", typeof(PlayRandomSound)).GetComponent<PlayRandomSound>();
            StreamScene.Sound("Meow A", prs.transform); StreamScene.Sound("Meow B", prs.transform);
            prs.allInChildren = true; prs.delay = 0.5f; prs.randomPitchRange = new Vector2(0.8f, 1.2f);
        });
        Run(20);
        Assert.DoesNotContain(prs.soundList, s => s.isPlaying);
        Run(15);
        AudioSource played = Assert.Single(prs.soundList, s => s.isPlaying);
        Assert.InRange(played.pitch, 0.8f, 1.2f);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The play bounds are taken around the component at x 10, spanning 9 to 11; enableBounds sits
    /// around x 2, spanning 1 to 3. A play inside the first area disarms it through
    /// disableBoundsAfterPlay, and only passing through x 2 arms it again. So the second visit to x
    /// 10 stays silent and the third plays.
    /// </summary>
    [Fact]
    public void BoundsSoundPlaysOnEntryOnlyUntilReArmed()
    {
        GameObject player = null; PlayRandomSound prs = null;
        Engine.Build(() =>
        {
            player = StreamScene.Player(Vector3.zero);
            prs = Make("Creak", typeof(PlayRandomSound)).GetComponent<PlayRandomSound>();
            prs.transform.position = new Vector3(10, 0, 0);
            prs.soundList = new[] { StreamScene.Sound("Creak A", prs.transform) };
            prs.playOnStart = false; prs.playOnBounds = true; prs.disableBoundsAfterPlay = true;
            prs.searchTags = new[] { "Player" };
            prs.bounds = new Bounds(Vector3.zero, new Vector3(2, 2, 2));
            prs.enableBounds = new Bounds(new Vector3(-8, 0, 0), new Vector3(2, 2, 2));   // back at the start
        });
        AudioSource creak = prs.soundList[0];
        // Five frames at the origin, with playOnStart off and the player outside both areas, must
        // leave the sound silent.
        Run(5);
        Assert.False(creak.isPlaying);
        player.transform.position = new Vector3(10, 0, 0);
        Run(2);
        Assert.True(creak.isPlaying);
        player.transform.position = new Vector3(5, 0, 0);
        // The half-second clip ends during these 60 frames at x 5. A false isPlaying on return
        // therefore means no new play, not the old one still running.
        Run(60);
        player.transform.position = new Vector3(10, 0, 0);
        Run(2);
        Assert.False(creak.isPlaying);              // disarmed after the first play
        player.transform.position = new Vector3(2, 0, 0);
        Run(2);
        player.transform.position = new Vector3(10, 0, 0);
        Run(2);
        Assert.True(creak.isPlaying);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Wind's curve rises from 0 at time 0 to 1 at time 2, so it reads 0.5 one second in and 1 four
    /// seconds in, past the last key. The cart's volume follows its speed times volumeMultiplier: 3
    /// × 0.2 = 0.6. Once the cart stops with enableSleep on, the source stops and the volume falls
    /// towards 0.
    /// </summary>
    [Fact]
    public void CurveAndSpeedDriveTheVolume()
    {
        AudioSource wind = null, cart = null; Rigidbody body = null;
        Engine.Build(() =>
        {
            var w = Make("Wind", typeof(AudioSource), typeof(AudioAnimationCurve));
            w.GetComponent<AudioAnimationCurve>().volume = new AnimationCurve(new Keyframe(0, 0), new Keyframe(2, 1));
            wind = w.GetComponent<AudioSource>();
            var c = Make("Cart", typeof(Rigidbody), typeof(AudioSource), typeof(VelocityVolume));
            // With gravity off and drag left at its zero default, the velocity set later stays as
            // set, so the volume has a steady speed to follow.
            body = c.GetComponent<Rigidbody>(); body.useGravity = false;
            cart = c.GetComponent<AudioSource>(); cart.clip = AudioClip.Create("roll", 1); cart.playOnAwake = false; cart.volume = 0;
            var vv = c.GetComponent<VelocityVolume>();
            vv.movingRB = body; vv.volumeMultiplier = 0.2f; vv.enableSleep = true;
        });
        Run(60);
        Assert.Equal(0.5f, wind.volume, 1);
        Assert.False(cart.isPlaying);
        body.velocity = new Vector3(3, 0, 0);
        Run(120);
        Assert.True(cart.isPlaying);
        Assert.Equal(0.6f, cart.volume, 1);
        body.velocity = Vector3.zero;
        Run(120);                                   // sleeps once a clip length has gone by
        Assert.False(cart.isPlaying);
        Assert.True(cart.volume < 0.01f);
        Assert.Equal(1f, wind.volume, 2);
        Assert.Empty(Engine.Errors);
    }
}

public class WorldStreamJ30Look : World
{
    /// <summary>
    /// Builds one fade element that drives the "_Color" property of a single renderer; invert makes
    /// it fade the opposite way to the shell, as the interior does.
    /// </summary>
    static InDoorFogElement Element(Renderer r, bool invert = false)
    {
        return new InDoorFogElement { fadeRenderer = r, multipleRenderers = new Renderer[0], propertyName = "_Color", invert = invert };
    }

    /// <summary>
    /// Both quads lie inside the house bounds, x 15 to 25 and z -5 to 5. Outside, the shell stays
    /// at full alpha and the interior is off. With fadeSpeed 1, half a second inside brings the
    /// shell near 0.5 alpha. By 1.25 seconds the shell has reached 0 and its renderer is off, while
    /// the interior has risen to 1 and is on.
    /// </summary>
    [Fact]
    public void ShellFadesOutAndInteriorInWhileThePlayerIsInside()
    {
        GameObject player = null; Renderer shell = null, inside = null;
        Engine.Build(() =>
        {
            player = StreamScene.Player(Vector3.zero);
            shell = StreamScene.Quad("House Ext", new Vector3(20, 0, -1), StreamScene.Mat("Wall", Color.white)).GetComponent<Renderer>();
            inside = StreamScene.Quad("House Int", new Vector3(20, 0, 1), StreamScene.Mat("Room", Color.white)).GetComponent<Renderer>();
            var fbb = Make("Fade By Bounds", typeof(FadeByBounds)).GetComponent<FadeByBounds>();
            fbb.fadeSpeed = 1;
            fbb.inDoorFogs = new[] { new InDoorFog { groupName = "House", bounds = new[] { new Bounds(new Vector3(20, 0, 0), new Vector3(10, 10, 10)) }, elements = new[] { Element(shell), Element(inside, true) } } };
        });
        Run(75);
        Assert.Equal(1f, shell.material.color.a, 2);
        Assert.True(shell.enabled);
        Assert.False(inside.enabled);
        player.transform.position = new Vector3(20, 0, 0);
        Run(30);
        Assert.InRange(shell.material.color.a, 0.4f, 0.6f);
        Run(45);
        Assert.False(shell.enabled);
        Assert.True(inside.enabled);
        Assert.Equal(1f, inside.material.color.a, 2);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The active area spans x 25 to 55 and the inner bounds x 38 to 42. While the player is
    /// outside the active area the group is left alone, so the shell keeps alpha exactly 1. On
    /// entering the area at x 30, the group starts from the material's current alpha rather than
    /// from zero. Only inside the bounds at x 40 does the shell fade out and switch off.
    /// </summary>
    [Fact]
    public void GroupOutsideItsActiveAreaIsLeftAndResumesFromTheMaterial()
    {
        GameObject player = null; Renderer shell = null;
        Engine.Build(() =>
        {
            player = StreamScene.Player(Vector3.zero);
            shell = StreamScene.Quad("Hut", new Vector3(40, 0, 0), StreamScene.Mat("Wall", Color.white)).GetComponent<Renderer>();
            var fbb = Make("Fade By Bounds", typeof(FadeByBounds)).GetComponent<FadeByBounds>();
            fbb.inDoorFogs = new[] { new InDoorFog
            {
                groupName = "Hut", useActiveArea = true, activeArea = new Bounds(new Vector3(40, 0, 0), new Vector3(30, 30, 30)),
                bounds = new[] { new Bounds(new Vector3(40, 0, 0), new Vector3(4, 4, 4)) }, elements = new[] { Element(shell) },
            } };
        });
        Run(30);
        Assert.True(shell.enabled);
        Assert.Equal(1f, shell.material.color.a);
        player.transform.position = new Vector3(30, 0, 0);
        Run(2);
        Assert.True(shell.enabled);                 // no fade up from nothing
        Assert.True(shell.material.color.a > 0.9f);
        player.transform.position = new Vector3(40, 0, 0);
        Run(60 * 3);
        Assert.False(shell.enabled);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// The cave bounds span x 15 to 25. Outside, the wall heads for noCharacterColor, white, so its
    /// blue stays above 0.6, well clear of the inside blue of 0.3. After 1.5 seconds inside at
    /// fadeSpeed 1, the colour has reached dark exactly.
    /// </summary>
    [Fact]
    public void ColourByBoundsBlendsToTheInsideColour()
    {
        GameObject player = null; Renderer cave = null;
        Color dark = new Color(0.2f, 0.2f, 0.3f, 1);
        Engine.Build(() =>
        {
            player = StreamScene.Player(Vector3.zero);
            cave = StreamScene.Quad("Cave Wall", new Vector3(20, 0, 0), StreamScene.Mat("Rock", Color.white)).GetComponent<Renderer>();
            var cbb = Make("Color By Bounds", typeof(ColorByBounds)).GetComponent<ColorByBounds>();
            cbb.fadeSpeed = 1;
            cbb.inDoorFogs = new[] { new InDoorColorFog
            {
                bounds = new[] { new Bounds(new Vector3(20, 0, 0), new Vector3(10, 10, 10)) },
                elements = new[] { new InDoorColorFogElement { colorRenderer = cave, multipleRenderers = new Renderer[0], propertyName = "_Color", hasCharacterColor = dark, noCharacterColor = Color.white } },
            } };
        });
        Run(30);
        Assert.True(cave.material.color.b > 0.6f);  // still outside: towards the outside colour
        player.transform.position = new Vector3(20, 0, 0);
        Run(90);
        Assert.Equal(dark, cave.material.color);
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// One red layer at z 0 with range 2 and full blend, so anything at z 0 falls inside it and
    /// anything at z 8 does not.
    /// </summary>
    static VertexColorShade Shade()
    {
        var vcs = new GameObject("Vertex Color Shade", typeof(VertexColorShade)).GetComponent<VertexColorShade>();
        vcs.zColorLayer = new[] { new VCShade_ZColorLayer { zPos = 0, range = 2, color = Color.red, blend = 1 } };
        return vcs;
    }

    /// <summary>
    /// Registered quads get the tint written into their mesh vertex colours, so Near Rock at z 0
    /// turns red and Far Rock at z 8 stays white. Cat Look never moves; only the player does. The
    /// test therefore expects the cat's material colour to follow the player's z, from red at 0 to
    /// white at 8.
    /// </summary>
    [Fact]
    public void ShadeTintsRegisteredMeshesAndCharactersByPlace()
    {
        GameObject near = null, far = null, player = null; Renderer cat = null;
        Engine.Build(() =>
        {
            Shade();
            near = StreamScene.Quad("Near Rock", new Vector3(0, 0, 0), StreamScene.Mat("Rock", Color.white));
            near.AddComponent<VertexColorShadeRegister>().addThis = true;
            far = StreamScene.Quad("Far Rock", new Vector3(0, 0, 8), StreamScene.Mat("Rock", Color.white));
            far.AddComponent<VertexColorShadeRegister>().addThis = true;
            player = StreamScene.Player(Vector3.zero);
            cat = StreamScene.Quad("Cat Look", Vector3.zero, StreamScene.Mat("Fur", Color.white)).GetComponent<Renderer>();
            cat.gameObject.AddComponent<ColorControl>().useVCShade = true;
        });
        Run(3);
        Assert.Equal(Color.red, near.GetComponent<MeshFilter>().sharedMesh.colors[0]);
        Assert.Equal(Color.white, far.GetComponent<MeshFilter>().sharedMesh.colors[0]);
        Assert.Equal(Color.red, cat.material.color);
        player.transform.position = new Vector3(0, 0, 8);
        Run(3);
        Assert.Equal(Color.white, cat.material.color);  // back to its own colour away from the layer
        Assert.Empty(Engine.Errors);
    }

    /// <summary>
    /// Emission is off, so the only particles are those Glow keeps, looked up by each item's index
    /// in glowItems. The lamp, outside the fade area, keeps its size 2 and a visible alpha. The
    /// torch, inside the area at x 8 to 12, fades to nearly 0. The candle, whose renderer is off,
    /// gets a zero red channel.
    /// </summary>
    [Fact]
    public void GlowParticlesFollowTheirItemsAndFadeInAreas()
    {
        Glow glow = null; GlowItem lamp = null, torch = null, candle = null;
        Engine.Build(() =>
        {
            var g = Make("Glow", typeof(ParticleEmitter), typeof(ParticleRenderer), typeof(Glow));
            g.tag = "Glow Controller";
            g.GetComponent<ParticleEmitter>().emit = false;
            glow = g.GetComponent<Glow>();
            glow.glowFadeOutAreas = new[] { new GlowFadeOutArea { bounds = new Bounds(new Vector3(10, 0, 0), new Vector3(4, 4, 4)) } };
            GlowItem Item(string name, Vector3 at) => StreamScene.Quad(name, at, StreamScene.Mat(name, Color.white)).AddComponent<GlowItem>();
            lamp = Item("Lamp", new Vector3(3, 1, 0)); lamp.size = 2;
            torch = Item("Torch", new Vector3(10, 0, 0));
            candle = Item("Candle", new Vector3(-3, 0, 0));
            candle.GetComponent<Renderer>().enabled = false;
        });
        Run(60);
        Particle[] ps = glow.GetComponent<ParticleEmitter>().particles;
        Assert.Equal(3, ps.Length);
        Particle Of(GlowItem item) => ps[Array.IndexOf(glow.glowItems, item)];
        Assert.Equal(new Vector3(3, 1, 0), Of(lamp).position);
        Assert.Equal(2f, Of(lamp).size);
        Assert.True(Of(lamp).color.a > 0.5f);
        Assert.True(Of(torch).color.a < 0.01f);
        Assert.Equal(0f, Of(candle).color.r);
        Assert.Empty(Engine.Errors);
    }
}
