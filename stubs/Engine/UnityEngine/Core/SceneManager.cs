// Stand-in for Unity's SceneManagement. Scene files are engine assets and are not here: a loaded scene holds nothing.
// A Single load destroys every object that is not DontDestroyOnLoad; an Additive load keeps them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static readonly Scene DontDestroyOnLoadScene = new Scene { name = "DontDestroyOnLoad" };
        static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation operation)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static readonly List<(string name, AsyncOperation operation)> pendingUnloads = new List<(string, AsyncOperation)>();
        static Scene active;

        static SceneManager()
        {
            Reset();
        }

        /// <summary>Starts the player in the named scene (the first scene of the build), holding what is created next.</summary>
        public static void SetStartScene(string sceneName)
        {
            active = new Scene { name = sceneName };
            loaded.Clear();
            loaded.Add(active);
        }

        internal static void Reset()
        {
            pending.Clear();
            pendingUnloads.Clear();
            SetStartScene("");
        }

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName)
        {
            pending.Add((sceneName, LoadSceneMode.Single, new AsyncOperation()));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var operation = new AsyncOperation();
            pending.Add((sceneName, mode, operation));
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            var operation = new AsyncOperation();
            pendingUnloads.Add((sceneName, operation));
            return operation;
        }

        /// <summary>Scene loads and unloads take effect at the start of the next frame, as in Unity.</summary>
        internal static void ProcessPendingLoads()
        {
            var unloads = pendingUnloads.ToList();
            pendingUnloads.Clear();
            foreach (var unload in unloads)
            {
                loaded.RemoveAll(s => s.name == unload.name);
                foreach (GameObject go in EngineLoop.GameObjects)
                    if (go && go.transform.parent == null && go.scene.name == unload.name) Object.DestroyImmediate(go);
                unload.operation.isDone = true;
            }

            var loads = pending.ToList();
            pending.Clear();
            foreach (var load in loads)
            {
                var scene = new Scene { name = load.name };
                if (load.mode == LoadSceneMode.Single)
                {
                    foreach (GameObject go in EngineLoop.GameObjects)
                        if (go && go.transform.parent == null && go.scene.name != DontDestroyOnLoadScene.name) Object.DestroyImmediate(go);
                    loaded.Clear();
                    active = scene;
                }
                loaded.Add(scene);
                Debug.Log("Scene loaded: " + load.name + " (" + load.mode + ")");
                load.operation.isDone = true;
            }
        }
    }
}
