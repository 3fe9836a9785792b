// Stand-in for the Unity engine's Input: keys held and pressed per frame from the keys the host
// holds (Engine.Keys; the number keys by their digit), the named axes and buttons mapped to keys
// by the game's input settings file (InputSettings.txt beside the program), mouse button 0 and
// touches from the host. It has no joystick, no axis smoothing (axes are -1, 0 or 1) and no
// gyroscope readings.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow, DownArrow, RightArrow, LeftArrow, Mouse0
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRate { get; set; }
    }

    public static class Input
    {
        static HashSet<string> held = new HashSet<string>(), previous = new HashSet<string>();
        static bool mouse, mouseBefore;
        static Dictionary<string, string[]> settings;
        static readonly Gyroscope gyroscope = new Gyroscope();

        internal static void Reset() { held.Clear(); previous.Clear(); mouse = mouseBefore = false; }

        internal static void BeginFrame()
        {
            previous = held;
            held = new HashSet<string>(Engine.Keys.Select(k => k.ToLowerInvariant()));
            mouseBefore = mouse;
            mouse = Engine.MouseDown || Engine.Touching;
        }

        // Lines "Name = key" (a button) or "Name = negative positive" (an axis); # starts a comment.
        static Dictionary<string, string[]> Settings
        {
            get
            {
                if (settings != null) return settings;
                settings = new Dictionary<string, string[]>();
                string path = Path.Combine(AppContext.BaseDirectory, "InputSettings.txt");
                if (File.Exists(path))
                    foreach (string raw in File.ReadAllLines(path))
                    {
                        string line = raw.Split('#')[0];
                        int eq = line.IndexOf('=');
                        if (eq < 0) continue;
                        settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    }
                return settings;
            }
        }

        static string Key(KeyCode key)
        {
            switch (key)
            {
                case KeyCode.UpArrow: return "up";
                case KeyCode.DownArrow: return "down";
                case KeyCode.LeftArrow: return "left";
                case KeyCode.RightArrow: return "right";
                case >= KeyCode.Alpha0 and <= KeyCode.Alpha9: return ((int)(key - KeyCode.Alpha0)).ToString();
                default: return key.ToString().ToLowerInvariant();
            }
        }

        public static bool GetKeyDown(KeyCode key) { return held.Contains(Key(key)) && !previous.Contains(Key(key)); }
        public static bool anyKey { get { return held.Count > 0 || mouse; } }
        public static bool anyKeyDown { get { return held.Any(k => !previous.Contains(k)) || (mouse && !mouseBefore); } }

        static string[] Binding(string name)
        {
            if (!Settings.TryGetValue(name, out string[] keys)) throw new ArgumentException("Input Axis " + name + " is not setup.");
            return keys;
        }
        public static float GetAxis(string axisName)
        {
            string[] keys = Binding(axisName);
            if (keys.Length < 2) return 0f;
            return (held.Contains(keys[1]) ? 1f : 0f) - (held.Contains(keys[0]) ? 1f : 0f);
        }
        public static bool GetButton(string buttonName) { return Binding(buttonName).Any(held.Contains); }
        public static bool GetButtonDown(string buttonName) { return Binding(buttonName).Any(k => held.Contains(k) && !previous.Contains(k)); }

        /// <summary>
        /// Only button 0 is read, from the host's mouse or touch, so buttons 1 and 2 always give
        /// false here, while Unity reports the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouse; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouse && !mouseBefore; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouse && mouseBefore; }
        public static Vector3 mousePosition { get { return Engine.MousePosition; } }
        /// <summary>
        /// There is at most one touch here, the host's single touch point, while Unity counts each
        /// finger on the screen.
        /// </summary>
        public static int touchCount { get { return Engine.Touching ? 1 : 0; } }
        public static Touch[] touches
        {
            get
            {
                if (!Engine.Touching) return new Touch[0];
                // The phase is only Began or Stationary, and the array is empty on the frame the
                // touch lifts, while Unity reports Moved, Ended and Canceled phases too.
                return new[] { new Touch { position = Engine.MousePosition, phase = mouseBefore ? TouchPhase.Stationary : TouchPhase.Began } };
            }
        }
        public static Gyroscope gyro { get { return gyroscope; } }
    }
}
