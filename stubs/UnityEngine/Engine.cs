// Stand-in for the part of Unity that runs the player (paths, scenes, the frame loop, input, log), as a host-only API; written for the host and tests, not from Unity's code.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace UnityStandIn
{
    public static class Engine
    {
        static readonly object logLock = new object();

        // ---------- paths ----------

        internal static readonly string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void SetPaths(string persistentDataPath, string streamingAssetsPath, string dataPath)
        {
            Runtime.persistentDataPath = persistentDataPath;
            Runtime.streamingAssetsPath = streamingAssetsPath;
            Runtime.dataPath = dataPath;
            foreach (string p in new[] { persistentDataPath, streamingAssetsPath, dataPath })
                if (!string.IsNullOrEmpty(p)) Directory.CreateDirectory(p);
        }

        internal const float FrameTime = 1f / 30f;

        // ---------- scenes ----------

        public static void RegisterScene(string name, Action build) { Runtime.scenes[name] = build; }

        // Like Application.LoadLevel, applied at once.
        public static void LoadScene(string name) { Runtime.LoadSceneNow(name); }

        public static string LoadedScene { get { return Runtime.loadedScene; } }

        // ---------- objects ----------

        // Built as a .prefab text, created in the current scene and woken once all its components and placeholders are set.
        public static GameObject Build(string name, string prefabText)
        {
            return PrefabBuilder.Build(name, prefabText, false, name);
        }

        // ---------- frames ----------

        public static void Frame() { Runtime.Frame(); }

        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++) Runtime.Frame();
        }

        // Frames until done() is true or maxSeconds of virtual time have gone by; returns done().
        public static bool RunUntil(Func<bool> done, float maxSeconds)
        {
            double end = Runtime.now + maxSeconds;
            while (true)
            {
                if (done()) return true;
                if (Runtime.now + Runtime.Eps >= end) return false;
                Runtime.Frame();
            }
        }

        public static void RunSeconds(float seconds)
        {
            double end = Runtime.now + seconds;
            while (Runtime.now + Runtime.Eps < end) Runtime.Frame();
        }

        public static bool QuitRequested { get { return Runtime.quit; } }

        // ---------- input ----------

        // Input.GetKeyDown(key) is true during the next frame only.
        public static void PressKey(KeyCode key) { Input.PressKey(key); }

        // Mouse button 0 takes this state at the next frame; Input.mousePosition changes at once.
        public static void Mouse(bool down, Vector3 position) { Input.Mouse(down, position); }

        // ---------- looking around ----------

        // Live components (scene and DontDestroyOnLoad, active or not), not prefab assets.
        public static T[] FindAll<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject r in Runtime.roots.ToArray())
                if (!r.destroyed) Runtime.Collect(r, found);
            return found.ToArray();
        }

        // Whether the object is active in the hierarchy (itself and every parent).
        public static bool Active(GameObject go) { return go != null && go.activeInHierarchy; }

        public static event Action<string> Logged;

        internal static void Write(string line)
        {
            Action<string> handler;
            lock (logLock)
            {
                Console.WriteLine(line);
                handler = Logged;
            }
            if (handler != null) handler(line);
        }
    }
}
