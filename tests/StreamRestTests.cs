// J29–J30, the rest: bounds-switched scripts, spawn helpers, area meshes, material drivers.
using System.Linq;
using UnityEngine;
using Xunit;
using static StreamScene;
using static RestScene;

/// <summary>
/// Scene helpers imported with using static next to StreamScene, so the tests call Area, Q and Face
/// without a class prefix.
/// </summary>
static class RestScene
{
    // A flat area mesh behind the play plane, where AreaMesh.TestPoint's ray looks.
    public static AreaMesh Area(string name, Vector3 at, Vector3 size)
    {
        // Each area gets its own named white material. The quad's scale carries the requested
        // size, and the returned AreaMesh sits on the quad's object.
        GameObject a = Quad(name, at, Mat(name, Color.white));
        a.transform.localScale = size;
        return a.AddComponent<AreaMesh>();
    }

    /// <summary>
    /// A white quad with its own named material, returned as its Renderer for the fade and colour
    /// checks.
    /// </summary>
    public static Renderer Q(string name, Vector3 at) { return Quad(name, at, Mat(name, Color.white)).GetComponent<Renderer>(); }

    public static UVFrameGroups Face(Transform parent)
    {
        var face = new GameObject("Face", typeof(MeshFilter));
        face.transform.SetParent(parent, false);
        // Two red vertices give VertexColorGroups exactly one colour to auto-detect, so the face
        // has one group.
        face.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[2], uv = new Vector2[2], colors = new[] { Color.red, Color.red } };
        face.AddComponent<VertexColorGroups>().autoDetectColorGroups = true;
        var uv = face.AddComponent<UVFrameGroups>();
        // One group "eyes" with frame 0 "open" (no offset) and frame 1 "shut" (u offset 0.5). The
        // tests read currentFrame[0] as 0 or 1 by this order.
        uv.uvOffsetGroups = new[] { new UVFrameGroup { name = "eyes", uvOffset = new[] { new UVFrameOffset { name = "open" }, new UVFrameOffset { name = "shut", offset = new Vector2(0.5f, 0) } } } };
        return uv;
    }
}

public class StreamRestJ29Switch : World
{
    [Fact]
    public void CharacterScriptsRunOnlyNearThePlayerAndTheBodyWaitsHeld()
    {
        GameObject player = null, rat = null; Spin spin = null; CharacterActiveByBounds cab = null;
        Engine.Build(() =>
        {
            player = Player(new Vector3(50, 0, 0));
            rat = Make("Rat", typeof(Rigidbody), typeof(Spin));
            rat.transform.position = new Vector3(10, 5, 0);
            spin = rat.GetComponent<Spin>();
            cab = Make("Active", typeof(CharacterActiveByBounds)).GetComponent<CharacterActiveByBounds>();
            cab.transform.SetParent(rat.transform, false);
            // A 20 wide box on the rat, which sits at (10, 5). The test expects the player at x 50
            // to be outside it and at x 12 inside.
            cab.bounds = new Bounds(Vector3.zero, new Vector3(20, 20, 20));
        });
        Run(30);
        Assert.False(spin.enabled);
        Assert.Equal(new Vector3(10, 5, 0), rat.transform.position);   // held against gravity
        player.transform.position = new Vector3(12, 0, 0);
        Run(30);
        Assert.True(spin.enabled);
        // Once its scripts run, the rat is no longer held and falls below y 4.
        Assert.True(rat.transform.position.y < 4);
        player.transform.position = new Vector3(50, 0, 0);
        Run(2);
        // Position is sampled 2 frames after leaving. The held body must not move after that.
        Vector3 left = rat.transform.position;
        Run(30);
        Assert.False(spin.enabled);
        Assert.Equal(left, rat.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BoundScriptsUseTheOffsetCentreFromTheStartAndDisableWins()
    {
        GameObject player = null; Spin gate = null, fan = null;
        Engine.Build(() =>
        {
            player = Player(new Vector3(20, 0, 0));
            var centre = Make("Gate Centre"); centre.transform.position = new Vector3(20, 0, 0);
            var sb = Make("Gate", typeof(ScriptBound), typeof(Spin)).GetComponent<ScriptBound>();
            // addTransformCenter moves the 4 wide box to the centre object at (20, 0), so the
            // player starting at x 20 is inside from the first frames.
            sb.useTheseScripts = true; sb.addTransformCenter = centre.transform;
            sb.bounds = new Bounds(Vector3.zero, new Vector3(4, 4, 4));
            gate = sb.GetComponent<Spin>();
            var esb = Make("Fan Switch", typeof(EnableScriptBounds)).GetComponent<EnableScriptBounds>();
            esb.transform.position = new Vector3(-20, 0, 0);
            fan = Make("Fan", typeof(Spin)).GetComponent<Spin>();
            esb.scripts = new MonoBehaviour[] { fan };
            // Around the switch at x -20, the enable box spans -25 to -15. The disable box,
            // centred 4 to the right, spans -18 to -14.
            esb.enableBounds = new BoundsArray { bounds = new[] { new Bounds(Vector3.zero, new Vector3(10, 10, 10)) } };
            esb.disableBounds = new BoundsArray { bounds = new[] { new Bounds(new Vector3(4, 0, 0), new Vector3(4, 4, 4)) } };
        });
        Run(3);
        Assert.True(gate.enabled);                  // the player starts inside the offset box
        player.transform.position = Vector3.zero;
        Run(2);
        Assert.False(gate.enabled);
        // The fan is switched off by hand so the enable box must turn it back on.
        fan.enabled = false;
        player.transform.position = new Vector3(-20, 0, 0);
        Run(2);
        Assert.True(fan.enabled);
        // x -16 lies in both boxes, and the disable box decides.
        player.transform.position = new Vector3(-16, 0, 0);   // in both: disable wins
        Run(2);
        Assert.False(fan.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SlaveIsPlacedAtTheTargetWhileTheMasterIsInTheBounds()
    {
        GameObject player = null, boat = null;
        Engine.Build(() =>
        {
            player = Player(Vector3.zero);
            boat = Make("Boat");
            var dock = Make("Dock Spot"); dock.tag = "Dock"; dock.transform.position = new Vector3(40, 0, 0);
            var sp = Make("Boat Call", typeof(SetPos_Bounds)).GetComponent<SetPos_Bounds>();
            sp.transform.position = new Vector3(30, 0, 0);
            sp.slaveSearchTag = "Boat"; sp.useTgtPos = true; sp.tgtPosSearchTag = "Dock";
            // The target is the Dock spot at (40, 0, 0) plus offset (0, 1, 0), giving (40, 1, 0).
            // The bounds are a 10 wide box around the caller at x 30.
            sp.tgtPosOffset = new Vector3(0, 1, 0); sp.bounds = new Bounds(Vector3.zero, new Vector3(10, 10, 10));
        });
        Run(3);
        // While the player is outside the box, the boat is left where it was made.
        Assert.Equal(Vector3.zero, boat.transform.position);
        player.transform.position = new Vector3(30, 0, 0);
        Run(2);
        Assert.Equal(new Vector3(40, 1, 0), boat.transform.position);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void FrameZoneSetsAFrameOnEntryAndTheCopyFollowsThePlayersFace()
    {
        GameObject player = null; UVFrameGroups face = null, shadow = null;
        Engine.Build(() =>
        {
            player = Player(Vector3.zero);
            face = Face(player.transform);
            shadow = Face(Make("Shadow").transform);
            shadow.gameObject.AddComponent<CopyUVFrame>().fGroupTarget = shadow;
            var zone = Make("Bright Zone", typeof(SetFrameBounds)).GetComponent<SetFrameBounds>();
            zone.transform.position = new Vector3(20, 0, 0);
            // The zone at x 20 reacts only to the Player tag within a 4 wide box and sets "eyes"
            // to "shut".
            zone.frameZones = new[] { Engine.Serialized(new FrameZone
            {
                tags = new[] { "Player" }, bounds = new[] { new Bounds(Vector3.zero, new Vector3(4, 4, 4)) },
                frames = new[] { new UVFrame { group = "eyes", frame = "shut" } },
            }) };
        });
        Run(3);
        Assert.Equal(0, face.currentFrame[0]);
        player.transform.position = new Vector3(20, 0, 0);
        Run(2);
        Assert.Equal(1, face.currentFrame[0]);
        // The shadow face also reads frame 1, the value its CopyUVFrame follows from the player's
        // face.
        Assert.Equal(1, shadow.currentFrame[0]);
        Assert.Empty(Engine.Errors);
    }
}

public class StreamRestJ29Spawn : World
{
    [Fact]
    public void GeneratedPrefabIsRetexturedModifiedAndTrimmedOnStart()
    {
        var rust = new Texture { name = "Rust" };
        Shader flat = Shader.Find("Flat");
        Engine.Build(() =>
        {
            GameObject barrel = Engine.Asset(() =>
            {
                var root = new GameObject("Barrel", typeof(BoxCollider), typeof(ModifyPrefab), typeof(DestroyOnStartList));
                root.tag = "Barrel";
                var lid = Q("Lid", Vector3.zero);
                var band = Q("Band", Vector3.zero);
                var label = new GameObject("Label");
                // SetParent with false keeps local placement, so the children sit at the barrel's
                // origin.
                foreach (var c in new Component[] { lid, band, label.transform }) c.transform.SetParent(root.transform, false);
                var mp = root.GetComponent<ModifyPrefab>();
                mp.changeColEnabled = true; mp.col = root.GetComponent<Collider>();
                mp.changeRendEnabled = true; mp.rend = band;
                // The collider and the Band renderer are to be disabled, and the Lid gets the Flat
                // shader.
                mp.changeRendShader = true; mp.rend_SetShader = lid; mp.otherShader = flat;
                root.GetComponent<DestroyOnStartList>().list = new[] { label };
                return root;
            });
            var gen = Make("Barrels", typeof(PrefabGenerator)).GetComponent<PrefabGenerator>();
            gen.prefab = barrel; gen.onlyOnce = true;
            // The texture swap picks its child by name, so only the Lid material gets the rust
            // texture.
            gen.changeTexture = new[] { new PrefabGen_ChangeTexture { objName = "Lid", newTexture = rust } };
        });
        Run(3);
        // The instance is found by the Barrel tag, which the prefab root carries into its clone.
        GameObject made = GameObject.FindGameObjectWithTag("Barrel");
        Material lid = made.transform.Find("Lid").GetComponent<Renderer>().material;
        Assert.Same(rust, lid.mainTexture);
        Assert.Same(flat, lid.shader);
        Assert.False(made.GetComponent<Collider>().enabled);
        Assert.False(made.transform.Find("Band").GetComponent<Renderer>().enabled);
        // Label is listed in DestroyOnStartList, so the made barrel has no Label child.
        Assert.Null(made.transform.Find("Label"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SequenceSpawnsOnItsTimesAndRearmsWhenStopped()
    {
        CreateInSequence seq = null;
        Engine.Build(() =>
        {
            GameObject rock = Engine.Asset(() => { var r = new GameObject("Rock"); r.tag = "Rock"; r.transform.localScale = new Vector3(2, 2, 2); return r; });
            seq = Make("Rockfall", typeof(CreateInSequence)).GetComponent<CreateInSequence>();
            seq.transform.position = new Vector3(10, 0, 0);
            // The first spawn is at once at local (0, 5, 0) with scale one. The second comes at
            // timeTrigger 1 at local (2, 5, 0) with scale (0.5, 1, 1).
            seq.prefabList = new[] { new PrefabTimedCreation { prefab = rock.transform, createTimePosition = new[]
            {
                new PrefabCreationTimePosition { createInLocalPosition = new Vector3(0, 5, 0), scale = Vector3.one },
                new PrefabCreationTimePosition { timeTrigger = 1, createInLocalPosition = new Vector3(2, 5, 0), scale = new Vector3(0.5f, 1, 1) },
            } } };
        });
        GameObject[] Rocks() => GameObject.FindGameObjectsWithTag("Rock");
        Run(30);
        seq.createNow.current = true;
        Run(30);
        // The sequencer at (10, 0, 0) plus local (0, 5, 0) puts the first rock at (10, 5, 0).
        Assert.Equal(new Vector3(10, 5, 0), Assert.Single(Rocks()).transform.position);
        Run(40);
        GameObject late = Assert.Single(Rocks(), r => r.transform.position == new Vector3(12, 5, 0));
        // The prefab scale (2, 2, 2) times the entry scale (0.5, 1, 1) gives (1, 2, 2).
        Assert.Equal(new Vector3(1, 2, 2), late.transform.localScale);
        // Dropping createNow and raising it again rearms the sequence, so the first entry spawns
        // once more and the count reaches 3.
        seq.createNow.current = false; Run(2);
        seq.createNow.current = true; Run(2);
        Assert.Equal(3, Rocks().Length);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void PrefabObjListSpawnsAtEachSpotAndDynamicShadeTintsThem()
    {
        Engine.Build(() =>
        {
            Player(Vector3.zero);
            // One shade layer at z 0 with range 2, full blend and red. Bushes on the z 0 plane are
            // therefore expected to get red vertex colours.
            Make("Shade", typeof(VertexColorShade)).GetComponent<VertexColorShade>().zColorLayer =
                new[] { new VCShade_ZColorLayer { zPos = 0, range = 2, color = Color.red, blend = 1 } };
            GameObject bush = Engine.Asset(() => Quad("Bush", Vector3.zero, Mat("Leaf", Color.white)));
            var spots = Make("Bush Spots");
            for (int i = 0; i < 2; i++)
            {
                var s = Make("Spot", typeof(PrefabObjs));
                // The two spots are at x 0 and x 3. usePrefabObjList with useTransformPosition on
                // this parent is expected to place one bush at each.
                s.transform.SetParent(spots.transform, false); s.transform.position = new Vector3(3 * i, 1, 0);
                s.GetComponent<PrefabObjs>().prefabObjs = new[] { bush };
            }
            var here = new Bounds(Vector3.zero, new Vector3(20, 20, 20));
            var e = Entry(bush, "Bush A", here, here);
            e.usePrefabObjList = true; e.useTransformPosition = spots.transform; e.dynamicShade = true;
            Make("Streaming", typeof(LoadPrefabByBounds)).GetComponent<LoadPrefabByBounds>().prefabBoundsList = new[] { e };
            Make("Stray", typeof(LoadPrefabByBoundsRegister)).transform.SetParent(Make("Props").transform, false);   // no loader above
        });
        Run(90);
        // Copies are matched by the entry name "Bush A" and sorted by x, so the order of creation
        // does not matter.
        MeshFilter[] made = Object.FindObjectsOfType<MeshFilter>().Where(m => m.name == "Bush A").OrderBy(m => m.transform.position.x).ToArray();
        Assert.Equal(new[] { 0f, 3f }, made.Select(m => m.transform.position.x));
        Assert.All(made, m => Assert.Equal(Color.red, m.mesh.colors[0]));
        Assert.Null(GameObject.Find("Stray").GetComponent<LoadPrefabByBoundsRegister>());
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void BonesKeepTheirOffsetFromTheOriginalRig()
    {
        PreserveLocalPosition keep = null;
        Engine.Build(() =>
        {
            GameObject Rig(string name, float hip, float tail)
            {
                var root = new GameObject(name);
                var skin = new GameObject("Mesh", typeof(SkinnedMeshRenderer));
                Transform h = new GameObject("Hip").transform, t = new GameObject("Tail").transform;
                foreach (var c in new[] { skin.transform, h, t }) c.SetParent(root.transform, false);
                h.localPosition = new Vector3(0, hip, 0); t.localPosition = new Vector3(0, tail, 0);
                skin.GetComponent<SkinnedMeshRenderer>().bones = new[] { h, t };
                return root;
            }
            // The original rig has hip 1 and tail 0.5, and the big rig has hip 1.5 and tail 0.8.
            // The hip's offset is 1.5 - 1 = 0.5, giving deltaPos (0, 0.5, 0).
            GameObject rig = Engine.Asset(() => Rig("Cat Rig", 1, 0.5f));
            GameObject big = Rig("Big Cat", 1.5f, 0.8f);
            keep = Make("Keep", typeof(PreserveLocalPosition)).GetComponent<PreserveLocalPosition>();
            keep.transform.SetParent(big.transform, false);
            keep.originalCharacterPrefab = rig;
            // Tail is on the ignore list, so its bone entry is flagged ignore instead of getting
            // an offset.
            keep.ignoreList = new[] { big.transform.Find("Tail") };
        });
        Run(2);
        Assert.Equal(new Vector3(0, 0.5f, 0), keep.bones[0].deltaPos);
        Assert.True(keep.bones[1].ignore);
        // No "Cat Rig(Clone)" is left in the scene after the offsets are read.
        Assert.Null(GameObject.Find("Cat Rig(Clone)"));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void SortMipBiasQueueAndColourGoToOwnCopies()
    {
        Camera cam = null; Renderer sign = null, post = null; var tex = new Texture { name = "Sign" };
        Engine.Build(() =>
        {
            var c = Make("Camera", typeof(Camera), typeof(TransparencySortMode));
            c.GetComponent<TransparencySortMode>().sortMode = UnityEngine.TransparencySortMode.Orthographic;
            cam = c.GetComponent<Camera>();
            // Sign and Post share one material and texture, so any change must land on a
            // per-renderer copy to leave Post and tex untouched.
            Material paint = Mat("Paint", Color.white); paint.mainTexture = tex;
            sign = Quad("Sign", Vector3.zero, paint).GetComponent<Renderer>();
            post = Quad("Post", Vector3.zero, paint).GetComponent<Renderer>();
            sign.gameObject.AddComponent<SetMipMap>().mipMapBias = -0.5f;
            sign.gameObject.AddComponent<RenderQueue>().queue = 3100;
            var mc = sign.gameObject.AddComponent<MaterialColor>(); mc.color = Color.red;
        });
        Run(2);
        Assert.Equal(UnityEngine.TransparencySortMode.Orthographic, cam.transparencySortMode);
        Assert.Equal(-0.5f, sign.material.mainTexture.mipMapBias);
        // The bias goes to the sign's own texture copy; the shared texture keeps 0.
        Assert.Equal(0f, tex.mipMapBias);
        Assert.Equal(3100, sign.material.renderQueue);
        Assert.Equal(Color.red, sign.material.color);
        // Post's shared material stays white, so the red colour was applied to a copy.
        Assert.Equal(Color.white, post.sharedMaterial.color);
        Assert.Empty(Engine.Errors);
    }
}

public class StreamRestJ30Areas : World
{
    [Fact]
    public void SecretShowsInsideItsAreaMeshAndAnExcludeAreaHidesIt()
    {
        GameObject player = null; Renderer room = null; AreaMesh cave = null;
        Engine.Build(() =>
        {
            player = Player(new Vector3(-10, 5, 0));
            // Both areas sit at z -2, behind the play plane where the player moves.
            cave = Area("Cave Area", new Vector3(0, 0, -2), new Vector3(10, 10, 1));
            Area("Nook", new Vector3(8, 0, -2), new Vector3(2, 10, 1));
            var secret = Make("Secret", typeof(FadeByAreaMesh));
            secret.GetComponent<FadeByAreaMesh>().excludeAreasNames = new[] { "Nook" };
            secret.GetComponent<FadeByAreaMesh>().action = Visibility.Show;
            room = Q("Room", new Vector3(5, 5, 0));
            room.transform.SetParent(secret.transform, true);
            var set = Make("Secret Setup", typeof(FadeByAreaMesh_Set)).GetComponent<FadeByAreaMesh_Set>();
            // The setup finds the fader by the object name "Secret" and gives it the cave area.
            set.targetByName = "Secret"; set.fadeAreasNames = new[] { "Cave Area" };
        });
        Run(90);
        Assert.False(room.enabled);
        Assert.Equal(21, cave.gameObject.layer);
        // Inside the cave area the room is shown and fully opaque after 90 frames.
        player.transform.position = new Vector3(5, 5, 0);
        Run(90);
        Assert.True(room.enabled);
        Assert.Equal(1f, room.material.color.a, 2);
        // x 9 lies in the Nook, centred at x 8 and scaled 2 wide. The exclude area hides the room
        // even though the point is also in the cave.
        player.transform.position = new Vector3(9, 5, 0);
        Run(90);
        Assert.False(room.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void TagRenderersFadeWhileThePlayerIsInTheGroupsAreaMesh()
    {
        GameObject player = null; Renderer wall = null, roof = null;
        Engine.Build(() =>
        {
            player = Player(new Vector3(-10, 5, 0));
            AreaMesh hall = Area("Hall Area", new Vector3(20, 0, -2), new Vector3(10, 10, 1));
            var fbb = Make("Fade By Bounds", typeof(FadeByBounds)).GetComponent<FadeByBounds>();
            fbb.tag = "Fade By Bounds"; fbb.fadeSpeed = 2;
            // The group "Hall" is bound to the hall area mesh. Registers and tags below join it by
            // that group name.
            fbb.inDoorFogs = new[] { Engine.Serialized(new InDoorFog { groupName = "Hall", areaMesh = hall }) };
            wall = Q("Hall Wall", new Vector3(22, 2, 0));
            roof = Q("Hall Roof", new Vector3(22, 9, 0));
            var tag = wall.gameObject.AddComponent<FadeByBoundsRegister_Tag>();
            tag.groupName = "Hall"; tag.suffix = " A";
            // FBB_CopyTag carries the wall's fade tag over to the roof, so both renderers fade
            // together.
            wall.gameObject.AddComponent<FBB_CopyTag>().rends = new[] { roof };
            var reg = Make("Hall Register", typeof(FadeByBoundsRegister)).GetComponent<FadeByBoundsRegister>();
            reg.groupName = "Hall";
            reg.element = Engine.Serialized(new InDoorFogElement { useFadeTag = true, elementName = "Ext A", propertyName = "" });
        });
        Run(60);
        Assert.True(wall.enabled && roof.enabled);
        // x 25 is inside the hall area, so both renderers fade out and are disabled within 90
        // frames.
        player.transform.position = new Vector3(25, 5, 0);
        Run(90);
        Assert.False(wall.enabled);
        Assert.False(roof.enabled);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void LayerIsSwitchedInTheBoundsAndRestoredOnLeaving()
    {
        GameObject player = null;
        Engine.Build(() =>
        {
            player = Player(Vector3.zero);
            // The collider is added to the player as well, on the start layer 8.
            player.AddComponent<BoxCollider>();
            player.layer = 8;
            var bl = Make("Bridge Layer", typeof(BoundsLayer)).GetComponent<BoundsLayer>();
            bl.transform.position = new Vector3(20, 0, 0);
            bl.layerChangeBounds = new Bounds(Vector3.zero, new Vector3(6, 6, 6));
            bl.setLayer = 9; bl.tags = new[] { "Player" };
        });
        Run(2);
        Assert.Equal(8, player.layer);
        player.transform.position = new Vector3(20, 0, 0);
        Run(60 * 7);                                // the list is rebuilt meanwhile
        Assert.Equal(9, player.layer);
        // Leaving the bounds puts back the layer the player had before, within 2 frames.
        player.transform.position = Vector3.zero;
        Run(2);
        Assert.Equal(8, player.layer);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void GlowAreasAddedLaterFadeTheGlowAroundTheirCentre()
    {
        Glow glow = null; GlowItem candle = null, lamp = null;
        Engine.Build(() =>
        {
            var g = Make("Glow", typeof(ParticleEmitter), typeof(ParticleRenderer), typeof(Glow));
            g.tag = "Glow Controller";
            g.GetComponent<ParticleEmitter>().emit = false;
            glow = g.GetComponent<Glow>();
            // The first fade area is far away at x -50 and covers neither glow item.
            glow.glowFadeOutAreas = new[] { new GlowFadeOutArea { bounds = new Bounds(new Vector3(-50, 0, 0), Vector3.one) } };
            candle = Q("Candle", new Vector3(30, 1, 0)).gameObject.AddComponent<GlowItem>();
            lamp = Q("Lamp", new Vector3(3, 1, 0)).gameObject.AddComponent<GlowItem>();
            var cellar = Make("Cellar"); cellar.transform.position = new Vector3(30, 0, 0);
            // The area is added later by SetGlowFadeOutArea, which raises the controller's count
            // to 2. Its centre (0, 1, 0) counts from the cellar at (30, 0, 0), so it covers the
            // candle at (30, 1, 0).
            Make("Cellar Glow", typeof(SetGlowFadeOutArea)).GetComponent<SetGlowFadeOutArea>().glowFadeOutAreas =
                new[] { new GlowFadeOutArea { transformCenter = cellar.transform, bounds = new Bounds(new Vector3(0, 1, 0), new Vector3(2, 2, 2)) } };
            var mult = Q("Halo", Vector3.zero).gameObject.AddComponent<GlowMultiplier>();
            mult.globalMultiplier = 0.5f;
            mult.glowObjects = new[] { new GlowObject { renderer = mult.GetComponent<Renderer>(), color = new Color(1, 0.8f, 0.4f, 1) } };
        });
        Run(60);
        Assert.Equal(2, glow.glowFadeOutAreas.Length);
        Particle[] ps = glow.GetComponent<ParticleEmitter>().particles;
        Assert.True(ps[System.Array.IndexOf(glow.glowItems, candle)].color.a < 0.01f);
        // The lamp at (3, 1) is outside both areas and keeps its glow.
        Assert.True(ps[System.Array.IndexOf(glow.glowItems, lamp)].color.a > 0.4f);
        // The added area keeps its local centre (0, 1, 0); the cellar's position is not folded
        // into it.
        Assert.Equal(new Vector3(0, 1, 0), glow.glowFadeOutAreas[1].bounds.center);
        // The glow colour (1, 0.8, 0.4, 1) times globalMultiplier 0.5 gives the tint (0.5, 0.4,
        // 0.2, 0.5).
        Assert.Equal(new Color(0.5f, 0.4f, 0.2f, 0.5f), GameObject.Find("Halo").GetComponent<Renderer>().material.GetColor("_TintColor"));
        Assert.Empty(Engine.Errors);
    }
}

public class StreamRestJ30Drivers : World
{
    [Fact]
    public void ColourFollowsThePlayersXAndShineFollowsPositionAndFacing()
    {
        GameObject player = null, shine = null; Renderer[] rungs = null;
        Engine.Build(() =>
        {
            player = Player(new Vector3(5, 0, 0));
            var ladder = Make("Ladder", typeof(XPosColor));
            rungs = new[] { 0, 1 }.Select(i => Quad("Rung", new Vector3(0, i, 0), Mat("Rung", new Color(1, 1, 1, 0.5f))).GetComponent<Renderer>()).ToArray();
            foreach (var r in rungs) r.transform.SetParent(ladder.transform, true);
            var x = ladder.GetComponent<XPosColor>();
            // With the player at x 5, the curve gives 0.5. Halfway between black (0, 0, 0, 1) and
            // (1, 1, 1, 0) is (0.5, 0.5, 0.5, 0.5), the asserted rung colour.
            x.alphaCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(10, 1));
            x.lerpColorA = Color.black; x.lerpColorB = new Color(1, 1, 1, 0);
            shine = Q("Coin", new Vector3(1, 0, 0)).gameObject;
            shine.AddComponent<FakeAlphaShine>();
        });
        Run(2);
        Assert.All(rungs, r => Assert.Equal(new Color(0.5f, 0.5f, 0.5f, 0.5f), r.material.color));
        Renderer coin = shine.GetComponent<Renderer>();
        // At x 1 and unflipped scale, the shine alpha equals sin 1.
        Assert.Equal(Mathf.Sin(1), coin.material.color.a, 4);
        shine.transform.localScale = new Vector3(-1, 1, 1);
        shine.transform.position = new Vector3(1.5f, 0, 0);
        Run(1);
        // The flipped scale together with x 1.5 is expected to switch the shine to a cos based
        // value, about 0.07, which is then held at 0.2.
        Assert.Equal(0.2f, coin.material.color.a, 4);       // |cos 1.5| is below the minimum
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void StillObjectFadesOutAfterItsDelayAndBackInWhenMoved()
    {
        GameObject arrow = null;
        Engine.Build(() =>
        {
            arrow = Q("Hint Arrow", new Vector3(5, 0, 0)).gameObject;
            arrow.AddComponent<HideIfStill>();
        });
        Material m() => arrow.GetComponent<Renderer>().material;
        // The arrow stays opaque for the first 50 frames and has faded below 0.7 by frame 120.
        Run(50);
        Assert.Equal(1f, m().color.a, 3);
        Run(70);
        Assert.True(m().color.a < 0.7f);
        // Moving the arrow one unit brings it back above 0.9 alpha within 20 frames.
        arrow.transform.position = new Vector3(6, 0, 0);
        Run(20);
        Assert.True(m().color.a > 0.9f);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ScrollOffsetsItsSlotAndAngleBlendsQuarters()
    {
        Renderer river = null; AngleTextureBlend blend = null;
        Engine.Build(() =>
        {
            river = Q("River", Vector3.zero);
            river.sharedMaterials = new[] { Mat("Bank", Color.white), Mat("Water", Color.blue) };
            // Only material slot 1 scrolls, along u at 0.5. Slot 0, the bank, is left as it is.
            river.gameObject.AddComponent<ScrollTexture>().scrollGroups = new[] { new ScrollTextureGroup { propertyName = "_MainTex", materialID = 1, speed = new Vector2(0.5f, 0) } };
            var log = Q("Log", Vector3.zero).gameObject;
            // At 135 degrees the blend is expected to give lerp2 1 and lerp3 0.5. At 315 degrees,
            // lerp1 is 1 and lerp4 0.5.
            log.transform.rotation = Quaternion.Euler(0, 0, 135);
            blend = log.AddComponent<AngleTextureBlend>();
        });
        Run(150);
        Assert.Equal(0.25f, river.materials[1].mainTextureOffset.x, 2);
        Assert.Equal((1f, 0.5f), (blend.lerp2val, blend.lerp3val));
        blend.transform.rotation = Quaternion.Euler(0, 0, 315);
        Run(1);
        Assert.Equal((1f, 0f, 0f, 0.5f), (blend.lerp1val, blend.lerp2val, blend.lerp3val, blend.lerp4val));
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ShadeAndTextureArePickedOnStartAndClickSwapsTheTexture()
    {
        ParticleFade dust = null; Renderer rock = null, button = null;
        var moss = new Texture(); var bare = new Texture(); var up = new Texture(); var down = new Texture();
        Engine.Build(() =>
        {
            dust = Q("Dust", Vector3.zero).gameObject.AddComponent<ParticleFade>();
            dust.fadeStart = 100; dust.fadeEnd = 200; dust.color = new Color(0.5f, 0.5f, 0.5f, 1);
            // The random shade keeps the colour grey, with equal channels. It must move it off the
            // 0.5 start and stay within the checked range of 0.3 to 0.9.
            dust.gameObject.AddComponent<RandomShade>().shadeVariation = 0.4f;
            rock = Q("Rock", Vector3.zero);
            // The rock picks one of the two textures on start; which one is not fixed.
            rock.gameObject.AddComponent<RandomTextureOnStart>().textureAray = new[] { moss, bare };
            button = Q("Button", Vector3.zero);
            var ct = button.gameObject.AddComponent<ChangeTexture>();
            ct.defaultTexture = up; ct.otherTexture = down; ct.changeOnClick = true;
        });
        Run(2);
        Color c = dust.color;
        Assert.True(c.r == c.g && c.g == c.b && c.r >= 0.3f && c.r <= 0.9f && c.r != 0.5f);
        Assert.Contains(rock.material.mainTexture, new[] { moss, bare });
        // Holding the mouse down shows otherTexture, and releasing it returns to defaultTexture.
        Engine.MouseDown = true; Run(2);
        Assert.Same(down, button.material.mainTexture);
        Engine.MouseDown = false; Run(2);
        Assert.Same(up, button.material.mainTexture);
        Assert.Empty(Engine.Errors);
    }
}
