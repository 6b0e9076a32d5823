// Stand-in for the Unity engine (UnityEngine): plain replacement so the game's scripts run; not a rebuild.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A scene load or unload: progress goes 0, then 0.9 at the end of the frame, then it is done at the end of the next.</summary>
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> _completed;
        internal Action finish;

        public float progress { get; internal set; }
        public bool isDone { get; private set; }

        /// <summary>Raised when done; a handler added after that is called at once.</summary>
        public event Action<AsyncOperation> completed
        {
            add { if (isDone) value?.Invoke(this); else _completed += value; }
            remove => _completed -= value;
        }

        internal void Complete()
        {
            progress = 1f;
            isDone = true;
            var handlers = _completed;
            _completed = null;
            try { handlers?.Invoke(this); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    /// <summary>A loaded scene, as GetSceneByName finds it.</summary>
    public struct Scene
    {
        internal SceneData data;
        public string name => data?.name;
    }

    internal sealed class SceneData
    {
        public string name;
        public int buildIndex;
        public bool loaded;
    }

    /// <summary>
    /// Loads the scenes the host registered. LoadScene takes effect at the end of the current frame
    /// (or at the start of the next Step when asked between frames), as Unity finishes the frame first.
    /// Single destroys every object not kept by DontDestroyOnLoad and unloads all scenes.
    /// </summary>
    public static class SceneManager
    {
        internal static readonly Dictionary<int, (string name, Action build)> registered = new Dictionary<int, (string, Action)>();
        internal static readonly List<SceneData> loaded = new List<SceneData>();
        internal static readonly SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        internal static SceneData active;
        static readonly List<Action> pendingLoads = new List<Action>();
        static readonly List<AsyncOperation> operations = new List<AsyncOperation>();

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Queue(Index(sceneBuildIndex), mode);
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Queue(Index(sceneName), mode);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadAsync(Index(sceneBuildIndex), mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            LoadAsync(Index(sceneName), mode);

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var scene = loaded.Find(s => s.name == sceneName) ?? throw new ArgumentException("Scene to unload is invalid");
            return Operation(() => Unload(scene));
        }

        public static Scene GetSceneByName(string name) => new Scene { data = loaded.Find(s => s.name == name) };

        /// <summary>New root objects go to the active scene; false for a scene not loaded.</summary>
        public static bool SetActiveScene(Scene scene)
        {
            if (scene.data == null || !scene.data.loaded) return false;
            active = scene.data;
            return true;
        }

        static int Index(int buildIndex) => registered.ContainsKey(buildIndex) ? buildIndex : Missing(buildIndex.ToString());
        static int Index(string name)
        {
            foreach (var r in registered) if (r.Value.name == name) return r.Key;
            return Missing(name);
        }
        static int Missing(string scene)
        {
            Debug.LogError("Scene '" + scene + "' couldn't be loaded because it has not been added to the build settings");
            return -1;
        }

        static void Queue(int index, LoadSceneMode mode)
        {
            if (index >= 0) pendingLoads.Add(() => Load(index, mode));
        }

        static AsyncOperation LoadAsync(int index, LoadSceneMode mode) => index < 0 ? null : Operation(() => Load(index, mode));

        static AsyncOperation Operation(Action finish)
        {
            var op = new AsyncOperation { finish = finish };
            operations.Add(op);
            return op;
        }

        static void Load(int index, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineHost.objects.ToArray())
                    if (go.transform.parent is null && go.scene != dontDestroy) EngineHost.DestroyNow(go);
                foreach (var s in loaded) s.loaded = false;
                loaded.Clear();
                active = null;
            }
            var (name, build) = registered[index];
            var scene = new SceneData { name = name, buildIndex = index, loaded = true };
            loaded.Add(scene);
            active ??= scene;
            EngineHost.Build(build, scene);
        }

        static void Unload(SceneData scene)
        {
            if (!scene.loaded) return;
            foreach (var go in EngineHost.objects.ToArray())
                if (go.transform.parent is null && go.scene == scene) EngineHost.DestroyNow(go);
            scene.loaded = false;
            loaded.Remove(scene);
            if (active == scene) active = loaded.Count > 0 ? loaded[0] : null;
        }

        internal static void RunPendingLoads()
        {
            var loads = pendingLoads.ToArray();
            pendingLoads.Clear();
            foreach (var load in loads) load();
        }

        internal static void EndOfFrame()
        {
            RunPendingLoads();
            foreach (var op in operations.ToArray())
            {
                if (op.progress < 0.9f) { op.progress = 0.9f; continue; }
                operations.Remove(op);
                op.finish();
                op.Complete();
            }
        }

        internal static void Clear()
        {
            registered.Clear();
            loaded.Clear();
            active = null;
            pendingLoads.Clear();
            operations.Clear();
        }
    }
}
