// Stand-in for Unity's GameObject: components, active flags, tag, layer and the scene it belongs to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform transformComponent;
        [NonSerialized] internal SceneManagement.Scene scene;
        [NonSerialized] bool isActiveSelf = true;

        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub; Unity throws a UnityException when the tag
        /// is not defined in the project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            scene = SceneManagement.SceneManager.GetActiveScene();
            bool rect = components.Contains(typeof(RectTransform));
            transformComponent = rect ? new RectTransform() : new Transform();
            transformComponent.Attach(this);
            this.components.Add(transformComponent);
            EngineLoop.Register(this);
            foreach (Type t in components)
                if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
        }

        internal GameObject(string name, Transform transform)
        {
            this.name = name;
            scene = SceneManagement.SceneManager.GetActiveScene();
            transformComponent = transform;
            transform.Attach(this);
            components.Add(transform);
            EngineLoop.Register(this);
        }

        public GameObject gameObject => this;

        public Transform transform => transformComponent;

        public bool activeSelf => isActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transformComponent; t != null; t = t.parentTransform)
                    if (!t.gameObject.isActiveSelf) return false;
                return !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (isActiveSelf == value) return;
            bool before = activeInHierarchy;
            isActiveSelf = value;
            bool after = activeInHierarchy;
            if (before != after) EngineLoop.HierarchyActiveChanged(this, after);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            // Nothing here checks DisallowMultipleComponent, so a second such component is added;
            // Unity refuses to add it.
            if (componentType == typeof(RectTransform) || componentType == typeof(Transform))
                return ReplaceTransform(componentType);
            var component = (Component)Activator.CreateInstance(componentType, true);
            AttachComponent(component);
            EngineLoop.ComponentAdded(component);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.Attach(this);
            components.Add(component);
            foreach (RequireComponent require in component.GetType().GetCustomAttributes<RequireComponent>(true))
                if (GetComponentOfType(require.requiredType) == null) AddComponent(require.requiredType);
        }

        Component ReplaceTransform(Type type)
        {
            if (transformComponent.GetType() == type) return transformComponent;
            var replacement = (Transform)Activator.CreateInstance(type, true);
            transformComponent.CopyTo(replacement);
            replacement.Attach(this);
            components[components.IndexOf(transformComponent)] = replacement;
            transformComponent = replacement;
            return replacement;
        }

        internal Component GetComponentOfType(Type type)
        {
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && c) return c;
            return null;
        }

        public T GetComponent<T>()
        {
            return (T)(object)GetComponentOfType(typeof(T));
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => c is T && c).Cast<T>().ToArray();
        }

        public T GetComponentInParent<T>()
        {
            return transformComponent.GetComponentInParent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return transformComponent.GetComponentsInChildren<T>();
        }

        public void SendMessage(string methodName)
        {
            SendMessage(methodName, SendMessageOptions.RequireReceiver);
        }

        /// <summary>Calls the named method on every MonoBehaviour of this object that has one.</summary>
        public void SendMessage(string methodName, SendMessageOptions options)
        {
            bool received = false;
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                if (method == null) continue;
                received = true;
                EngineLoop.Call(behaviour, method);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            // Only an exact name match is found here; Unity's GameObject.Find also takes a name
            // containing '/' as a path through the hierarchy.
            return EngineLoop.GameObjects.FirstOrDefault(go => go && go.activeInHierarchy && go.name == name);
        }
    }
}
