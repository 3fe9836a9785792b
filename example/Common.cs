// The pieces that both the island and the levels hold: the camera rig with the camera's GUI
// children, the screen spiral, the on-screen pad, the pause, the menu sounds and the GUI prefabs
// that the code loads from Resources. Blank art: a renderer is a MeshFilter + MeshRenderer.
using UnityEngine;

public static class Common
{
    /// <summary>A named object, with a parent when given.</summary>
    public static GameObject Obj(string name, Transform parent = null, Vector3 localPos = default)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        go.transform.localPosition = localPos;
        return go;
    }

    /// <summary>A named object with blank art (a mesh and a renderer).</summary>
    public static GameObject Art(string name, Transform parent = null, Vector3 localPos = default)
    {
        GameObject go = Obj(name, parent, localPos);
        go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = name };
        go.AddComponent<MeshRenderer>();
        return go;
    }

    /// <summary>An object holding an AudioSource with a clip of the given length.</summary>
    public static AudioSource Sound(string name, Transform parent = null, float length = 0.5f)
    {
        AudioSource source = Obj(name, parent).AddComponent<AudioSource>();
        source.playOnAwake = false;
        source.clip = AudioClip.Create(name, length);
        return source;
    }

    /// <summary>Adds a clip of that name and length to an Animation.</summary>
    public static AnimationClip Clip(Animation anim, string name, float length)
    {
        var clip = new AnimationClip { name = name, length = length };
        anim.AddClip(clip, name);
        return clip;
    }

    /// <summary>
    /// "Camera Rig" (an Animation whose default clip is the 2.5 s intro move) with the main camera
    /// as its child, and the camera's children: "Inventory" (AlphaControl, with the Inventory on
    /// its child), "Overlay", "Paused", "Go Back - Pause/A Button Anim Pause". Returns the camera.
    /// </summary>
    public static Camera CameraRig()
    {
        GameObject rig = Obj("Camera Rig");
        Clip(rig.AddComponent<Animation>(), "Camera Intro", 2.5f);

        GameObject camObj = Obj("Main Camera", rig.transform, new Vector3(0, 0, -10));
        camObj.tag = "MainCamera";
        Camera cam = camObj.AddComponent<Camera>();

        GameObject invObj = Obj("Inventory", camObj.transform, new Vector3(0, 1.5f, 5));
        AlphaControl invAlpha = invObj.AddComponent<AlphaControl>();
        GameObject slotsObj = Obj("Inventory Slots", invObj.transform);
        Inventory inv = slotsObj.AddComponent<Inventory>();
        inv.slotItem = new Inv_ItemType[3];
        inv.slotItemInstance = new Inventory_ItemInstance[3];
        for (int i = 0; i < 3; i++) inv.slotItemInstance[i] = new Inventory_ItemInstance { pos = new Vector3SmoothDamp(), angleTilt = new FloatSpring() };
        inv.gpSlot_ItemInstance = new GameObject[3];
        inv.gpSlot_LocalPos = new[] { new Vector3(0.7f, 0, 0), Vector3.zero, new Vector3(-0.7f, 0, 0) };
        inv.gameplayInv = Obj("Gameplay Inventory", camObj.transform, new Vector3(3, 2, 5)).transform;
        inv.hand = Art("Hand", slotsObj.transform).transform;
        inv.slots = new[] { Obj("Slot 1", slotsObj.transform).transform, Obj("Slot 2", slotsObj.transform).transform, Obj("Slot 3", slotsObj.transform).transform };
        inv.swapAudio = Sound("Swap", slotsObj.transform);
        invAlpha.rends = invObj.GetComponentsInChildren<Renderer>();

        Art("Overlay", camObj.transform, new Vector3(0, 0, 1));
        Art("Paused", camObj.transform, new Vector3(0, 0.5f, 2)).GetComponent<Renderer>().enabled = false;
        GameObject goBack = Obj("Go Back - Pause", camObj.transform, new Vector3(0, -0.5f, 2));
        Art("A Button Anim Pause", goBack.transform);
        return cam;
    }

    /// <summary>"Screen Spiral": closed (offset 0) at the start, opening at once; open is offset 1.</summary>
    public static ScreenSpiral Spiral()
    {
        GameObject go = Art("Screen Spiral", Camera.main != null ? Camera.main.transform : null, new Vector3(0, 0, 0.5f));
        OffsetMaterial offset = go.AddComponent<OffsetMaterial>();
        offset.propertyName = "_MainTex";
        ScreenSpiral spiral = go.AddComponent<ScreenSpiral>();
        spiral.offsetMaterial = offset;
        spiral.closeOffset = 0f;
        spiral.openOffset = 1f;
        spiral.openSpeed = 2f;
        spiral.openOnStartUp = true;
        spiral.openDelay = 0.2f;
        return spiral;
    }

    /// <summary>
    /// "Input": the on-screen pad ("StartSelect Position", "Buttons Position", "DPad Position" and
    /// their buttons) and, when asked, the ControllerInput that reads it.
    /// </summary>
    public static ControllerInput InputPad(bool withController = true)
    {
        GameObject input = Obj("Input");
        GameObject startSelect = Obj("StartSelect Position", input.transform);
        startSelect.AddComponent<ViewportPosition>().viewportPosition = new Vector3(0.5f, 0.08f, 2f);
        Art("Start Button", startSelect.transform, new Vector3(0.1f, 0, 0)).AddComponent<ButtonPressAnimation>();
        Art("Select Button", startSelect.transform, new Vector3(-0.1f, 0, 0)).AddComponent<ButtonPressAnimation>();

        GameObject buttons = Obj("Buttons Position", input.transform);
        buttons.AddComponent<ViewportPosition>().viewportPosition = new Vector3(0.85f, 0.2f, 2f);
        Art("Button A", buttons.transform, new Vector3(0.1f, 0, 0)).AddComponent<ButtonPressAnimation>();
        Art("Button B", buttons.transform, new Vector3(-0.1f, 0, 0)).AddComponent<ButtonPressAnimation>();

        GameObject dPadPos = Obj("DPad Position", input.transform);
        dPadPos.AddComponent<ViewportPosition>().viewportPosition = new Vector3(0.15f, 0.2f, 2f);
        DPadAnimation dPad = Art("DPad", dPadPos.transform).AddComponent<DPadAnimation>();
        dPad.rotationTime = 0.05f;
        dPad.pushAngle = new Vector2(15, 15);

        return withController ? input.AddComponent<ControllerInput>() : null;
    }

    /// <summary>The Pause object (its sound on the same object).</summary>
    public static Pause Pause()
    {
        GameObject go = Obj("Pause");
        AudioSource own = go.AddComponent<AudioSource>();
        own.playOnAwake = false;
        own.clip = AudioClip.Create("Pause", 0.5f);
        Pause pause = go.AddComponent<Pause>();
        pause.overlayLerp.speed = 15;
        return pause;
    }

    /// <summary>"Menu Sound" with its child "Question" (the sound a popup question plays).</summary>
    public static GameObject MenuSounds()
    {
        GameObject menu = Obj("Menu Sound");
        Sound("Question", menu.transform);
        return menu;
    }

    /// <summary>
    /// Registers the GUI prefabs the code loads from Resources: "Prefabs/GUI/Popup Question" (an
    /// InputQuestion with its text), "Prefabs/GUI/Text" (a FontMeshArrange), "Prefabs/GUI/Chars"
    /// (one blank glyph per character, named after it) and "Prefabs/GUI/Cursor".
    /// </summary>
    public static void Prefabs()
    {
        GameObject chars = Engine.Asset(() =>
        {
            GameObject root = Obj("Chars");
            foreach (char c in "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789?!.,%-")
                Art(c.ToString(), root.transform);
            return root;
        });
        Engine.RegisterResource("Prefabs/GUI/Chars", chars);

        GameObject text = Engine.Asset(() =>
        {
            GameObject go = Obj("Text");
            FontMeshArrange arrange = go.AddComponent<FontMeshArrange>();
            arrange.charsPrefab = chars;
            arrange.text = new[] { "" };
            arrange.sendRendMsgs = new[] { new FontMeshArrange_SendMsg { msgs = new[] { "" }, sendObjs = new GameObject[1], searchNames = new string[0] } };
            return go;
        });
        Engine.RegisterResource("Prefabs/GUI/Text", text);

        GameObject popup = Engine.Asset(() =>
        {
            GameObject go = Obj("Popup Question");
            go.transform.localScale = Vector3.one;
            InputQuestion q = go.AddComponent<InputQuestion>();
            q.scaleControl.speed = 10;
            q.textFade.speed = 5;
            q.textFadeDelayDuration = 0.3f;
            q.textPrefab = text;
            q.buttonsRenderer = Art("Buttons", go.transform, new Vector3(0, -0.5f, 0)).GetComponent<Renderer>();
            q.dialogRenderers = new[] { Art("Dialog", go.transform).GetComponent<Renderer>() };
            GameObject line = Obj("Question Text", go.transform, new Vector3(0, 0.2f, 0));
            FontMeshArrange arrange = line.AddComponent<FontMeshArrange>();
            arrange.charsPrefab = chars;
            arrange.text = new[] { "?" };
            arrange.sendRendMsgs = new[] { new FontMeshArrange_SendMsg { msgs = new[] { "GetText" }, sendObjs = new[] { go }, searchNames = new string[0] } };
            return go;
        });
        Engine.RegisterResource("Prefabs/GUI/Popup Question", popup);

        GameObject cursor = Engine.Asset(() => Art("Cursor"));
        Engine.RegisterResource("Prefabs/GUI/Cursor", cursor);
    }
}
