// Stand-in for the engine's Input and SceneManager: keys, taps and the pointer come from the host;
// scenes are registered in build order and switched at the end of a frame.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum KeyCode { Escape }

    public static class Input
    {
        static readonly HashSet<string> queued = new HashSet<string>(), down = new HashSet<string>();
        public static Vector3 mousePosition { get; set; }

        /// <summary>The key (or "mouse0") goes down in the next frame.</summary>
        public static void Press(string key) => queued.Add(key.ToLowerInvariant());

        internal static void BeginFrame() { down.UnionWith(queued); queued.Clear(); }
        internal static void EndFrame() => down.Clear();
        internal static void Reset() { queued.Clear(); down.Clear(); mousePosition = Vector3.zero; }

        public static bool GetKeyDown(KeyCode key) => down.Contains(key.ToString().ToLowerInvariant());
        public static bool GetKeyDown(string name) => down.Contains(name.ToLowerInvariant());
        public static bool GetMouseButtonDown(int button) => down.Contains("mouse" + button);
    }

    public class AsyncOperation
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static int pending = -1, loadingIndex;
        static AsyncOperation loading;

        /// <summary>Adds a scene to the build order: its index is the order of registration.</summary>
        public static void Register(string name, Action build) => scenes.Add((name, build));

        internal static void Reset() { scenes.Clear(); pending = -1; loading = null; }

        static int IndexOf(string name) => scenes.FindIndex(s => string.Equals(s.name, name, StringComparison.OrdinalIgnoreCase));

        static bool Check(int index, string asked)
        {
            if (index >= 0 && index < scenes.Count) return true;
            Debug.LogError($"Scene '{asked}' couldn't be loaded because it has not been added to the build settings");
            return false;
        }

        public static void LoadScene(string sceneName) => LoadScene(IndexOf(sceneName), sceneName);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, sceneBuildIndex.ToString());

        static void LoadScene(int index, string asked)
        {
            if (Check(index, asked)) pending = index;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            var op = new AsyncOperation();
            int index = IndexOf(sceneName);
            if (Check(index, sceneName)) { loading = op; pending = -1; loadingIndex = index; }
            return op;
        }

        /// <summary>Loads a scene at once, as the host's start does.</summary>
        public static void Load(string sceneName)
        {
            int index = IndexOf(sceneName);
            if (Check(index, sceneName)) Switch(index);
        }

        internal static void EndOfFrame()
        {
            if (loading != null)
            {
                // Progress climbs by a fixed 0.3 per frame rather than following real loading:
                // 0.3, 0.6, 0.9 over three frames, then the scene switches at the fourth frame's
                // end and isDone turns true.
                if (loading.progress < 0.9f) loading.progress = Math.Min(0.9f, loading.progress + 0.3f);
                else { AsyncOperation op = loading; loading = null; Switch(loadingIndex); op.isDone = true; }
            }
            if (pending >= 0) { int i = pending; pending = -1; Switch(i); }
        }

        static void Switch(int index)
        {
            Engine.ClearScene();
            Debug.Log($"[scene] {scenes[index].name}");
            Engine.Build(scenes[index].build);
        }
    }
}
