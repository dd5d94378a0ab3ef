// Stand-in for Unity's platform API (Application, Time, Input, PlayerPrefs, Debug, Screen, SystemInfo, Android bridge); written from the game's calls, not from Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityStandIn;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11
    }

    public enum NetworkReachability
    {
        ReachableViaLocalAreaNetwork = 2
    }

    public enum UserAuthorization
    {
        WebCam = 1
    }

    public enum DeviceOrientation
    {
        Unknown = 0,
        LandscapeLeft = 3,
        LandscapeRight = 4
    }

    public enum TouchPhase
    {
        Moved = 1,
        Ended = 3
    }

    public enum KeyCode
    {
        Escape = 27,
        Q = 113
    }

    public static class Application
    {
        public static string persistentDataPath { get { return Runtime.persistentDataPath; } }

        public static string streamingAssetsPath { get { return Runtime.streamingAssetsPath; } }

        public static string dataPath { get { return Runtime.dataPath; } }

        /// <summary>
        /// Always WindowsEditor in this stub, whatever the host; Unity reports the platform it
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsEditor; } }

        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static string version { get { return "1.0"; } }

        public static void LoadLevel(string name) { Runtime.RequestScene(name); }

        public static AsyncOperation LoadLevelAsync(string levelName) { return Runtime.RequestScene(levelName); }

        public static void Quit() { Runtime.Quit(); }

        /// <summary>
        /// Only logs the URL in this stub; Unity opens it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            AsyncOperation op = new AsyncOperation();
            op.done = true;
            return op;
        }

        public static bool HasUserAuthorization(UserAuthorization mode) { return true; }
    }

    public static class Time
    {
        public static float time { get { return (float)Runtime.now; } }

        public static float deltaTime { get { return Runtime.frame == 0 ? Engine.FrameTime : Runtime.delta; } }

        /// <summary>
        /// Reads the same clock as time in this stub; in Unity, time is the scaled time at the
        /// start of the frame, while this one is real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)Runtime.now; } }
    }

    public struct Touch
    {
        // There are never touches, so no Touch carries data.
        public TouchPhase phase { get { return default(TouchPhase); } }

        public Vector2 position { get { return new Vector2(0f, 0f); } }
    }

    public static class Input
    {
        static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>();
        static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        static bool pendingMouse, mouseNow, mousePrev;
        static Vector3 mousePos;
        static bool multiTouch = true;

        /// <summary>
        /// Always 0 in this stub; Unity reads the configured axis and throws for a name that is not
        /// set up.
        /// </summary>
        public static float GetAxis(string axisName) { return 0f; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentException("Index out of bounds."); }

        public static Vector3 mousePosition { get { return mousePos; } }

        public static DeviceOrientation deviceOrientation { get { return DeviceOrientation.Unknown; } }

        public static bool multiTouchEnabled { get { return multiTouch; } set { multiTouch = value; } }

        public static bool GetMouseButtonUp(int button) { return button == 0 && mousePrev && !mouseNow; }

        public static bool GetMouseButton(int button) { return button == 0 && mouseNow; }

        internal static void PressKey(KeyCode key) { pendingKeys.Add(key); }

        internal static void Mouse(bool down, Vector3 position)
        {
            pendingMouse = down;
            mousePos = position;
        }

        internal static void BeginFrame()
        {
            HashSet<KeyCode> k = keysDown;
            keysDown = pendingKeys;
            pendingKeys = k;
            pendingKeys.Clear();
            mousePrev = mouseNow;
            mouseNow = pendingMouse;
        }

        internal static void EndFrame() { keysDown.Clear(); }
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280 by 720 in this stub; Unity reports the real window size.
        /// </summary>
        public static int width { get { return 1280; } }

        public static int height { get { return 720; } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return "3f2a9c41d7e84b6a8c05e1f9b2d47a63c8e0f512"; } }
    }

    // Kept in PlayerPrefs.txt under persistentDataPath, one "key<TAB>value" a line (\\, \t, \n, \r escaped).
    public static class PlayerPrefs
    {
        static Dictionary<string, string> data = new Dictionary<string, string>();
        static string loadedFrom;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static void Ensure()
        {
            string file = FilePath;
            if (file == loadedFrom) return;
            loadedFrom = file;
            data = new Dictionary<string, string>();
            if (!File.Exists(file)) return;
            foreach (string line in File.ReadAllLines(file, Encoding.UTF8))
            {
                int tab = line.IndexOf('\t');
                if (tab < 0) continue;
                data[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
            }
        }

        static void Save()
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> p in data) sb.Append(Escape(p.Key)).Append('\t').Append(Escape(p.Value)).Append('\n');
            Directory.CreateDirectory(Path.GetDirectoryName(loadedFrom));
            File.WriteAllText(loadedFrom, sb.ToString(), new UTF8Encoding(false));
        }

        static string Escape(string s)
        {
            return (s ?? "").Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    char n = s[++i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the file on every set in this stub; Unity writes on PlayerPrefs.Save or at quit.
        /// </summary>
        public static void SetString(string key, string value)
        {
            Ensure();
            data[key] = value ?? "";
            Save();
        }

        public static bool HasKey(string key)
        {
            Ensure();
            return data.ContainsKey(key);
        }

        public static string GetString(string key)
        {
            Ensure();
            string v;
            return data.TryGetValue(key, out v) ? v : "";
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Write(Text(message)); }

        public static void LogError(object message) { Engine.Write("Error: " + Text(message)); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }

    // The Android activity is not there: GetStatic gives a plain object, Call is logged and does nothing.
    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;

        internal AndroidJavaObject(string className) { this.className = className; }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            if (typeof(FieldType).IsAssignableFrom(typeof(AndroidJavaObject)))
                return (FieldType)(object)new AndroidJavaObject(className + "." + fieldName);
            return default(FieldType);
        }

        public void Call(string methodName, params object[] args)
        {
            string[] parts = new string[args == null ? 0 : args.Length];
            for (int i = 0; i < parts.Length; i++) parts[i] = args[i] == null ? "null" : args[i].ToString();
            Debug.Log("AndroidJavaObject " + className + " Call " + methodName + "(" + string.Join(", ", parts) + ")");
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
