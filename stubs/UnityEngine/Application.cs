// Stand-in for UnityEngine.Application, Input, KeyCode and Handheld: the host reads the quit flag and presses the keys.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>The folder named by GAME_DATA_PATH, else save/ in the working folder (made if missing).</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>Sets Engine.QuitRequested; the host ends its loop.</summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    /// <summary>A key that Engine.PressKey pressed is down and up during the next frame; axes hold what Engine.SetAxis set.</summary>
    public static class Input
    {
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>(), current = new HashSet<KeyCode>();

        public static float GetAxis(string axisName)
        {
            float value;
            return axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetKeyDown(KeyCode key) { return current.Contains(key); }

        public static bool GetKeyUp(KeyCode key) { return current.Contains(key); }

        internal static void BeginFrame()
        {
            current.Clear();
            current.UnionWith(pressed);
            pressed.Clear();
        }

        internal static void EndFrame() { current.Clear(); }

        internal static void Reset()
        {
            axes.Clear();
            pressed.Clear();
            current.Clear();
        }
    }

    public static class Handheld
    {
        public static void Vibrate() { }
    }
}
