// Engine stand-in (not Unity): input devices, screen, cursor, application, scenes and saved settings.
// The mouse is the X pointer itself (System.Windows.Forms.Cursor), the rest is fed by the host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Backspace = 8, Escape = 27, Period = 46, JoystickButton5 = 335, JoystickButton9 = 339 }

    public struct Touch { public Vector2 position; }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), pressQueue = new HashSet<string>(), releaseQueue = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly bool[] mouseHeld = new bool[3], mouseDown = new bool[3], clickQueue = new bool[3], mouseRelease = new bool[3];
        static string[] joysticks = new string[0];
        static Touch[] touchList = new Touch[0];
        // Only the host's pointer moves are mouse input; the game's own Cursor.Position moves are not.
        static bool pointerMoved, hostMoved;

        internal static void Reset()
        {
            held.Clear(); down.Clear(); pressQueue.Clear(); releaseQueue.Clear(); axes.Clear();
            for (int i = 0; i < 3; i++) mouseHeld[i] = mouseDown[i] = clickQueue[i] = mouseRelease[i] = false;
            joysticks = new string[0];
            touchList = new Touch[0];
            hostMoved = false;
        }

        // Host side: what the devices do before the next frame.
        internal static void Press(string key, bool release) { pressQueue.Add(key.ToLowerInvariant()); if (release) releaseQueue.Add(key.ToLowerInvariant()); }
        internal static void Release(string key) { releaseQueue.Add(key.ToLowerInvariant()); }
        internal static void Click(int button, bool release) { clickQueue[button] = true; mouseRelease[button] = release; }
        internal static void ReleaseMouse(int button) { mouseRelease[button] = true; }
        internal static void SetAxis(string name, float value) { axes[name] = value; }
        internal static void SetJoysticks(string[] names) { joysticks = names; }
        internal static void SetTouches(Touch[] t) { touchList = t; }
        internal static void MovePointer() { hostMoved = true; }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(pressQueue);
            held.UnionWith(pressQueue);
            pressQueue.Clear();
            for (int i = 0; i < 3; i++) { mouseDown[i] = clickQueue[i]; if (clickQueue[i]) mouseHeld[i] = true; clickQueue[i] = false; }
            pointerMoved = hostMoved;
            hostMoved = false;
        }
        internal static void EndFrame()
        {
            held.ExceptWith(releaseQueue.Where(k => !pressQueue.Contains(k)));
            releaseQueue.RemoveWhere(k => !pressQueue.Contains(k));
            for (int i = 0; i < 3; i++) if (mouseRelease[i] && !clickQueue[i]) { mouseHeld[i] = false; mouseRelease[i] = false; }
            down.Clear();
            for (int i = 0; i < 3; i++) mouseDown[i] = false;
        }
        internal static Event MakeEvent()
        {
            var keys = down.Where(k => !k.StartsWith("joystick")).ToArray();
            return new Event
            {
                isKey = keys.Length > 0,
                keyCode = keys.Length > 0 ? KeyFromName(keys[0]) : KeyCode.None,
                isMouse = mouseDown.Any(b => b) || pointerMoved
            };
        }

        static string Name(KeyCode k)
        {
            switch (k)
            {
                case KeyCode.Backspace: return "backspace";
                case KeyCode.Escape: return "escape";
                case KeyCode.Period: return ".";
                case KeyCode.JoystickButton5: return "joystick button 5";
                case KeyCode.JoystickButton9: return "joystick button 9";
            }
            return "";
        }
        static KeyCode KeyFromName(string n) { return Enum.GetValues(typeof(KeyCode)).Cast<KeyCode>().FirstOrDefault(k => Name(k) == n); }

        /// <summary>"joystick button N" is button N of any joystick.</summary>
        static bool In(HashSet<string> set, string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            name = name.ToLowerInvariant();
            return set.Contains(name) || (name.StartsWith("joystick button ") && set.Any(k => Regex.Replace(k, @"^joystick \d+ button ", "joystick button ") == name));
        }
        /// <summary>
        /// An unknown key name gives false in this stub, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) { return In(down, name); }
        public static bool GetKeyDown(KeyCode key) { return In(down, Name(key)); }
        public static bool GetKey(string name) { return In(held, name); }
        public static bool anyKey { get { return held.Count > 0 || mouseHeld.Any(b => b); } }
        public static bool anyKeyDown { get { return down.Count > 0 || mouseDown.Any(b => b); } }
        public static bool GetMouseButtonDown(int button) { return mouseDown[button]; }
        /// <summary>
        /// An axis that was never set gives 0 in this stub, where Unity throws an ArgumentException
        /// for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }
        /// <summary>
        /// Returns the same value as GetAxis, where Unity gives the value without smoothing.
        /// </summary>
        public static float GetAxisRaw(string name) { return GetAxis(name); }
        public static string[] GetJoystickNames() { return joysticks; }
        public static Touch[] touches { get { return touchList; } }
        public static Vector3 mousePosition
        {
            get
            {
                // The position is the pointer on the whole desktop, flipped against the fixed
                // Screen.height, where Unity measures from the game window's bottom-left corner.
                var p = System.Windows.Forms.Cursor.Position;
                return new Vector3(p.X, Screen.height - p.Y, 0);
            }
        }
    }

    public class Event
    {
        public static Event current = new Event();
        public bool isKey;
        public bool isMouse;
        public KeyCode keyCode;
    }

    public static class GUI
    {
        public static Color color = Color.white;
        /// <summary>
        /// Only records the texture in Engine.drawn, where Unity draws it on screen.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image) { Engine.drawn.Add(image); }
    }

    public static class GUILayout
    {
        /// <summary>
        /// Draws nothing, unlike Unity, which shows the label.
        /// </summary>
        public static void Label(string text) { }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed sizes and windowed mode, where Unity reports the real window.
        /// </summary>
        public static int width { get { return 1024; } }
        public static int height { get { return 576; } }
        public static bool fullScreen { get { return false; } }
    }

    public enum CursorLockMode { None, Locked, Confined }

    public static class Cursor
    {
        /// <summary>
        /// Setting these only stores the value, where Unity hides or locks the cursor.
        /// </summary>
        public static bool visible = true;
        public static CursorLockMode lockState;
    }

    public enum RuntimePlatform { WindowsPlayer, LinuxPlayer, Android, IPhonePlayer }

    public static class Application
    {
        public static RuntimePlatform platform { get { return Engine.Platform; } }
        /// <summary>
        /// Only writes the URL to the output, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Engine.Output("OpenURL " + url); }
        public static void Quit() { Engine.QuitRequested = true; Engine.Output("Quit"); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Kept in memory only, where Unity saves the values between runs.
        /// </summary>
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static int GetInt(string key) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : 0; }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static string GetString(string key) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : ""; }
        public static void SetString(string key, string value) { values[key] = value; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static int sceneCountInBuildSettings { get { return Engine.Scenes.Length; } }
        public static Scene GetActiveScene() { return new Scene { buildIndex = Engine.sceneIndex, name = Engine.Scenes[Engine.sceneIndex] }; }
        public static void LoadScene(int sceneBuildIndex) { Engine.RequestScene(sceneBuildIndex); }
        public static void LoadScene(string sceneName) { Engine.RequestScene(Array.IndexOf(Engine.Scenes, sceneName)); }
    }
}
