// Stand-in for UnityEngine's static services: Debug, Time, Application, Screen, Input,
// PlayerPrefs (kept in a file under persistentDataPath), Resources, SystemInfo, Caching, IMGUI, and
// the attributes and enums the scripts name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Engine.Log?.WriteLine(message); }
        public static void LogError(object message) { Engine.Log?.WriteLine("Error: " + message); }
    }

    public static class Time
    {
        public static float deltaTime { get { return Engine.DeltaTime; } }
        public static float time { get { return Engine.Time; } }
    }

    public enum RuntimePlatform { WindowsEditor, Android, IPhonePlayer }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>The device stand-in is the Android phone the app is made for.</summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static string persistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "app-data");
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>URLs handed to the phone's browser or store.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        public static void OpenURL(string url) { OpenedUrls.Add(url); }
        public static void Quit() { Engine.QuitRequested = true; }
        public static void LoadLevel(string name) { Engine.RequestScene(name); }
    }

    public static class Screen
    {
        public static int width { get; set; } = 720;
        public static int height { get; set; } = 1280;
    }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
    }

    /// <summary>The user's hands: the host sets pointer, touches, keys and axes for the next frame.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static bool mouseDown;
        static bool mouseHeld;

        public static Vector3 mousePosition { get; set; }
        public static Touch[] touches { get; set; } = new Touch[0];
        public static int touchCount { get { return touches.Length; } }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// Only button 0 is tracked, so other buttons always read false here; Unity also reports
        /// the right and middle buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseHeld; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0; }

        public static void PressKey(KeyCode key) { keysDown.Add(key); }
        public static void SetAxis(string axisName, float value) { axes[axisName] = value; }

        public static void SetMouseButton(bool held)
        {
            mouseDown = held && !mouseHeld;
            mouseHeld = held;
        }

        internal static void EndFrame()
        {
            keysDown.Clear();
            axes.Clear();
            mouseDown = false;
        }

        internal static void Clear()
        {
            EndFrame();
            mouseHeld = false;
            touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        internal static void Load()
        {
            values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static string GetString(string key) { return values.TryGetValue(key, out string v) ? v : ""; }
        public static int GetInt(string key) { return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0; }

        public static void SetString(string key, string value)
        {
            values[key] = value;
            // Every set writes the file at once; Unity keeps changes in memory until Save is
            // called or the application quits.
            Save();
        }

        public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
    }

    public static class Resources
    {
        /// <summary>The prefabs the host registered.</summary>
        public static T Load<T>(string path) where T : Object { return Engine.LoadPrefab(path) as T; }
    }

    public static class SystemInfo
    {
        static string id;

        /// <summary>One id per machine, as a phone's is per device.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (id == null)
                {
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes("device:" + Environment.MachineName));
                    id = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return id;
            }
        }
    }

    /// <summary>The engine's download cache: a folder of this machine under persistentDataPath.</summary>
    public static class Caching
    {
        static string Folder { get { return Path.Combine(Application.persistentDataPath, "UnityCache"); } }

        public static long spaceOccupied
        {
            get
            {
                if (!Directory.Exists(Folder)) return 0;
                return new DirectoryInfo(Folder).GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
            }
        }

        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }

    public class GUISkin : Object { }

    /// <summary>IMGUI: a Button answers true in the frame the host clicked it; fields hold typed text.</summary>
    public class GUI
    {
        static readonly HashSet<string> clicks = new HashSet<string>();
        static readonly Dictionary<string, string> typed = new Dictionary<string, string>();
        static readonly List<string> drawn = new List<string>();
        static readonly List<string> lastDrawn = new List<string>();
        static int fieldIndex;

        /// <summary>What OnGUI drew in the last frame.</summary>
        public static IReadOnlyList<string> Drawn { get { return lastDrawn; } }

        public static void Click(string text) { clicks.Add(text); }
        public static void Type(string field, string text) { typed[field] = text; }

        public static bool Button(Rect position, string text)
        {
            drawn.Add("[" + text + "]");
            return clicks.Remove(text);
        }

        public static string TextField(Rect position, string text) { return Field("TextField", text); }
        public static string TextArea(Rect position, string text) { return Field("TextArea", text); }

        static string Field(string kind, string text)
        {
            string key = kind + fieldIndex++;
            if (typed.TryGetValue(key, out string value))
            {
                typed.Remove(key);
                text = value;
            }
            drawn.Add(key + ": " + text);
            return text;
        }

        internal static void EndFrame()
        {
            lastDrawn.Clear();
            lastDrawn.AddRange(drawn);
            drawn.Clear();
            clicks.Clear();
            fieldIndex = 0;
        }
    }

    public enum HideFlags { HideAndDontSave }

    public enum DepthTextureMode { None, Depth }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        internal readonly Type needed;
        public RequireComponent(Type needed) { this.needed = needed; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TextAreaAttribute : Attribute { public TextAreaAttribute(int minLines, int maxLines) { } }
}
