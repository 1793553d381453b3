// Stand-in for Unity's scene management (UnityEngine.SceneManagement). Scene assets are not here: a scene is blank
// but for its root object, tagged "GameController", that carries the scripts the host registers for it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Load requests are only recorded; ProcessPendingLoad later unloads through Engine, raises the
    /// scene events and builds a root object carrying the scripts registered for that name.
    /// </summary>
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        public bool isLoaded => handle != 0;
        public bool IsValid() => handle != 0;
        public GameObject[] GetRootGameObjects()
        {
            int h = handle;
            return Engine.objects.Where(g => !g.isDestroyed && g.transform.parentRef == null && g.rootScene.handle == h).ToArray();
        }
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
    }

    public static class SceneManager
    {
        static readonly List<(string name, Type[] scripts)> table = new List<(string, Type[])>();
        static Scene active = new Scene { handle = 1, name = "", buildIndex = -1 };
        static int nextHandle = 2;
        static string pending;
        static AsyncOperation pendingOp;
        internal static readonly Scene dontDestroyOnLoadScene = new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 };

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static event Action<Scene, Scene> activeSceneChanged;

        /// <summary>Registers a scene of the build and the scripts on its root object (the host's scene table).</summary>
        public static void RegisterScene(string name, params Type[] rootScripts)
        {
            table.RemoveAll(t => t.name == name);
            table.Add((name, rootScripts));
            foreach (var t in rootScripts) Engine.sceneRootTypes.Add(t);
        }

        public static int sceneCountInBuildSettings => table.Count;
        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        /// <summary>
        /// The mode is ignored, so an Additive load replaces the scene like Single, unlike Unity.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) { pending = sceneName; pendingOp = null; }
        public static void LoadScene(int sceneBuildIndex) => LoadScene(table[sceneBuildIndex].name);
        public static AsyncOperation LoadSceneAsync(string sceneName) { pending = sceneName; return pendingOp = new AsyncOperation(); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(table[sceneBuildIndex].name);

        /// <summary>Loads the scene asked for since the last frame: the old scene's objects go, the new root object comes.</summary>
        internal static void ProcessPendingLoad()
        {
            if (pending == null) return;
            string name = pending; pending = null;
            var op = pendingOp; pendingOp = null;
            var old = active;
            int index = table.FindIndex(t => t.name == name);
            var scene = new Scene { handle = nextHandle++, name = name, buildIndex = index };
            Engine.UnloadScene(dontDestroyOnLoadScene);
            sceneUnloaded?.Invoke(old);
            active = scene;
            activeSceneChanged?.Invoke(old, scene);
            var scripts = index >= 0 ? table[index].scripts : Type.EmptyTypes;
            // An unregistered name still becomes the active blank scene here, while Unity refuses
            // to load a scene missing from the build.
            if (index < 0) Debug.Log($"Scene '{name}' has no scripts here: it loads blank.");
            if (scripts.Length > 0)
            {
                var root = new GameObject(name) { isPlaceholder = true, activeFlag = false, tag = "GameController" };
                foreach (var t in scripts) root.AddComponent(t);
                Resources.ApplyView(root, "Scenes/" + name);
                root.SetActive(true);
            }
            op?.Complete();
            sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
        }

        internal static void ResetScenes()
        {
            active = new Scene { handle = nextHandle++, name = "", buildIndex = -1 };
            pending = null; pendingOp = null;
        }
    }
}
