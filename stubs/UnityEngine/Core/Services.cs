// Stand-ins for the Unity engine's application services: Application, Debug (printing through
// the stand-in's loop; lines and rays draw nothing), Gizmos (draw nothing), Screen (a fixed
// 1280x720 screen), Cursor, PlayerPrefs (kept in a text file; the PLAYERPREFS_FILE environment
// variable points it elsewhere), Resources (the assets the host registered), SceneManager (the
// scenes the host registered, loaded at the end of the frame), the inspector attributes, and
// GUI/GUILayout (labels are kept in Engine.GuiLabels, nothing is drawn).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Application
    {
        public static bool isPlaying { get { return true; } }
        public static int targetFrameRate { get; set; } = -1;
        public static void Quit() { Engine.Quit(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Engine.Print("Warning: " + message); }
        public static void LogError(object message) { Engine.Print("Error: " + message); }
        /// <summary>
        /// Break does nothing here, while Unity pauses the editor.
        /// </summary>
        public static void Break() { }
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

    public static class Screen
    {
        /// <summary>
        /// Width and height can be set here and start at 1280 and 720, while Unity's values are
        /// read-only and come from the actual display or window.
        /// </summary>
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; }
    }

    public static class Cursor { public static bool visible { get; set; } = true; }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        static string file;

        static string FilePath
        {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt"); }
        }

        // Each line: key <tab> value.
        internal static void Reload()
        {
            values.Clear();
            file = FilePath;
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file))
            {
                int tab = line.IndexOf('\t');
                if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
            }
        }

        static void Load() { if (file != FilePath) Reload(); }

        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue)
        {
            Load();
            return values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }
        /// <summary>
        /// Every SetInt and DeleteKey writes the whole file at once, while Unity keeps changes in
        /// memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { Load(); values[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static bool HasKey(string key) { Load(); return values.ContainsKey(key); }
        public static void DeleteKey(string key) { Load(); if (values.Remove(key)) Save(); }
        public static void Save()
        {
            Load();
            File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + kv.Value));
        }
    }

    public class AsyncOperation : YieldInstruction
    {
    }

    public static class Resources
    {
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object o = Engine.Resource(path);
            return o != null && systemTypeInstance.IsInstanceOfType(o) ? o : null;
        }
        /// <summary>
        /// The returned operation unloads nothing, while Unity frees the assets that nothing
        /// references.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation(); }
    }

    [AttributeUsage(AttributeTargets.All)] public abstract class PropertyAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class HeaderAttribute : PropertyAttribute { public readonly string header; public HeaderAttribute(string header) { this.header = header; } }
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class SpaceAttribute : PropertyAttribute { public readonly float height; public SpaceAttribute() { } public SpaceAttribute(float height) { this.height = height; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute { public Type m_Type0; public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }

    public class GUIStyleState { public Color textColor { get; set; } }
    public class GUIStyle { public GUIStyleState normal { get; set; } = new GUIStyleState(); }
    public sealed class GUILayoutOption { }
    public static class GUI
    {
        public static void Box(Rect position, Texture image) { }
    }
    public static class GUILayout
    {
        public static void Label(string text, params GUILayoutOption[] options) { Engine.GuiLabels.Add(text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { Engine.GuiLabels.Add(text); }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Engine.QueueScene(sceneName, mode == LoadSceneMode.Additive); }
        public static Scene GetActiveScene() { return new Scene { name = Engine.ActiveScene }; }
    }
}
