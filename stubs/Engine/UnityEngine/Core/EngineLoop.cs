// Stand-in for the Unity player's frame loop: runs the MonoBehaviour messages (Awake, OnEnable, Start, Update,
// LateUpdate, OnDisable, OnDestroy) and coroutines, advances Time, loads scenes, and at the end of a frame destroys
// objects and lets go of the keys pressed for it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        static readonly List<GameObject> gameObjects = new List<GameObject>();
        static readonly List<ScriptableObject> scriptableObjects = new List<ScriptableObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static int suspendLifecycle;

        internal static IEnumerable<GameObject> GameObjects => gameObjects.ToArray();
        internal static IEnumerable<ScriptableObject> ScriptableObjects => scriptableObjects.ToArray();

        internal static void Register(GameObject go) => gameObjects.Add(go);

        internal static void Register(ScriptableObject so)
        {
            scriptableObjects.Add(so);
            SendMessage(so, "Awake");
            SendMessage(so, "OnEnable");
        }

        /// <summary>Runs one frame of deltaTime seconds.</summary>
        public static void Step(float deltaTime = 1f / 60f)
        {
            Time.Advance(deltaTime);
            SceneManagement.SceneManager.ProcessPendingLoads();
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started || !IsRunning(mb)) continue;
                mb.started = true;
                SendMessage(mb, "Start");
            }
            // FixedUpdate runs exactly once per frame, whatever deltaTime is, while Unity runs it
            // as many times as fixed steps fit into the elapsed time, possibly none.
            ForEachRunning("FixedUpdate");
            ForEachRunning("Update");
            ResumeCoroutines(false);
            ForEachRunning("LateUpdate");
            ResumeCoroutines(true);
            ProcessDestroyQueue();
            Input.Release();
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxFrames.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames = 10000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Step(deltaTime);
            }
            // The condition is checked once more after the last frame. For example, with maxFrames
            // 2 it is tested before each of the two steps and again after them, so it gets a full
            // two frames to come true.
            return condition();
        }

        public static void RunFrames(int frames, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < frames; i++) Step(deltaTime);
        }

        /// <summary>Destroys every object and resets time and scenes, as a fresh start of the player.</summary>
        public static void Reset()
        {
            // Only roots are destroyed directly, because DestroyNow takes every child down with
            // its parent. ScriptableObjects are simply dropped from the list, with no message sent
            // to them.
            foreach (GameObject go in gameObjects.ToArray())
                if (go && go.transform.parent == null) DestroyNow(go);
            gameObjects.Clear();
            scriptableObjects.Clear();
            destroyQueue.Clear();
            Time.Reset();
            Input.Release();
            Application.Reset();
            SceneManagement.SceneManager.Reset();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return gameObjects.ToArray().Where(go => go).SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());
        }

        static bool IsRunning(MonoBehaviour mb) => mb && mb.awoken && mb.enabled && mb.gameObject.activeInHierarchy;

        static void ForEachRunning(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
                if (mb.started && IsRunning(mb)) SendMessage(mb, message);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                foreach (Coroutine c in mb.coroutines.ToArray())
                {
                    if (!mb || !mb.gameObject.activeInHierarchy) break;
                    if (!c.finished && c.WaitsForEndOfFrame == endOfFrame && c.IsReady) c.Step();
                }
            }
        }

        static MethodInfo FindMessage(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && t.Assembly != typeof(EngineLoop).Assembly; t = t.BaseType)
            {
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            messages[(type, name)] = found;
            return found;
        }

        static void SendMessage(Object target, string name)
        {
            MethodInfo method = FindMessage(target.GetType(), name);
            if (method != null) Call(target, method);
        }

        /// <summary>Calls a message method; an exception is logged as Unity logs it and stops only that call.</summary>
        internal static void Call(Object target, MethodInfo method)
        {
            try
            {
                object result = method.Invoke(target, null);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (suspendLifecycle == 0 && component is MonoBehaviour mb && mb.gameObject.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                SendMessage(mb, "Awake");
            }
            if (mb && mb.enabled && !mb.onEnableCalled && mb.gameObject.activeInHierarchy)
            {
                mb.onEnableCalled = true;
                SendMessage(mb, "OnEnable");
            }
        }

        static void Deactivate(MonoBehaviour mb)
        {
            if (!mb.onEnableCalled) return;
            mb.onEnableCalled = false;
            SendMessage(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (suspendLifecycle > 0 || !mb.gameObject || !mb.gameObject.activeInHierarchy) return;
            if (enabled) Activate(mb);
            else Deactivate(mb);
        }

        /// <summary>Activates (Awake, OnEnable) or deactivates (OnDisable, coroutines stopped) a hierarchy.</summary>
        internal static void HierarchyActiveChanged(GameObject root, bool active)
        {
            if (suspendLifecycle > 0) return;
            foreach (MonoBehaviour mb in root.transform.GetComponentsInChildren<MonoBehaviour>(true))
            {
                if (!mb) continue;
                if (active && mb.gameObject.activeInHierarchy) Activate(mb);
                else if (!active)
                {
                    Deactivate(mb);
                    mb.StopAllCoroutines();
                }
            }
        }

        /// <summary>Runs Awake and OnEnable on a new hierarchy once it is fully built (Instantiate).</summary>
        internal static void ActivateHierarchy(GameObject root)
        {
            if (root.activeInHierarchy) HierarchyActiveChanged(root, true);
        }

        internal static void QueueDestroy(Object obj)
        {
            if (!destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        static void ProcessDestroyQueue()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj) DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                    foreach (Component c in go.components.ToArray())
                        if (!(c is Transform)) DestroyComponent(c);
                    go.transform.parent?.children.Remove(go.transform);
                    go.transform.destroyed = true;
                    go.destroyed = true;
                    gameObjects.Remove(go);
                    break;
                case Transform t:
                    Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
                    break;
                case Component c:
                    DestroyComponent(c);
                    break;
                default:
                    // No OnDisable or OnDestroy message is sent to a destroyed ScriptableObject
                    // here, while Unity calls both.
                    obj.destroyed = true;
                    if (obj is ScriptableObject so) scriptableObjects.Remove(so);
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                Deactivate(mb);
                mb.StopAllCoroutines();
                if (mb.awoken) SendMessage(mb, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }
    }
}
