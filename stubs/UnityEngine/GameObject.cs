// Stand-in for the Unity engine's GameObject (Unity cannot be had here): one scene list, look-up by
// name and tag, activation, components. The scene is not written, so a missing object or
// component is made on demand (see SceneFiller).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// An object of the scene: a transform (always a RectTransform here) and components.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();

        internal bool activeSelfValue = true;

        /// <summary>
        /// Loaded assets are kept out of the scene: never active, never found.
        /// </summary>
        internal bool isAsset;

        public GameObject(string name)
        {
            this.name = name;
            tag = "Untagged";
            var rectTransform = new RectTransform();
            rectTransform.gameObject = this;
            components.Add(rectTransform);
            EngineLoop.objects.Add(this);
        }

        public string tag { get; set; }

        public Transform transform
        {
            get { return (Transform)components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get { return activeSelfValue && !isAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>
        /// Becoming active in the hierarchy runs Awake (first time) and OnEnable down the tree;
        /// becoming inactive runs OnDisable and stops the coroutines.
        /// </summary>
        public void SetActive(bool value)
        {
            if (activeSelfValue == value)
                return;

            var was = activeInHierarchy;
            activeSelfValue = value;
            if (was != activeInHierarchy)
                EngineLoop.ActivationChanged(this, !was);
        }

        /// <summary>
        /// The first active object of that name; with none, a new empty root object of that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (var go in EngineLoop.objects)
                if (go.name == name && go.activeInHierarchy)
                    return go;

            return new GameObject(name);
        }

        /// <summary>
        /// The first active object with that tag; with none, a new empty root object with it.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (var go in EngineLoop.objects)
                if (go.tag == tag && go.activeInHierarchy)
                    return go;

            return new GameObject(tag) { tag = tag };
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the component, fills its null serialized references (SceneFiller), then, on an
        /// active object, runs Awake and OnEnable.
        /// </summary>
        public Component AddComponent(Type type)
        {
            var component = Attach(type);
            SceneFiller.Fill(component);
            if (activeInHierarchy)
                EngineLoop.Wake(component as MonoBehaviour);
            return component;
        }

        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour)
                EngineLoop.behaviours.Add((MonoBehaviour)component);
            return component;
        }

        /// <summary>
        /// The first component of type T; a concrete T that is missing is added.
        /// </summary>
        public T GetComponent<T>()
        {
            return (T)(object)(FirstOf(typeof(T), this) ?? AddMissing(typeof(T)));
        }

        /// <summary>
        /// Searches this object and its descendants; a concrete T found nowhere is added here.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            return (T)(object)(FindInChildren(typeof(T), this) ?? AddMissing(typeof(T)));
        }

        /// <summary>
        /// Searches this object and its ancestors; a concrete T found nowhere is added here.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var found = FirstOf(typeof(T), t.gameObject);
                if (found != null)
                    return (T)(object)found;
            }
            return (T)(object)AddMissing(typeof(T));
        }

        /// <summary>
        /// Only what exists, on this object and its descendants (the active ones unless
        /// includeInactive).
        /// </summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            CollectInChildren(this, includeInactive, found);
            return found.ToArray();
        }

        private static void CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return;
            foreach (var component in go.components)
                if (component is T)
                    found.Add((T)(object)component);
            foreach (Transform child in go.transform)
                CollectInChildren(child.gameObject, includeInactive, found);
        }

        internal static Component FirstOf(Type type, GameObject go)
        {
            foreach (var component in go.components)
                if (type.IsInstanceOfType(component))
                    return component;
            return null;
        }

        private static Component FindInChildren(Type type, GameObject go)
        {
            var found = FirstOf(type, go);
            foreach (Transform child in go.transform)
                if (found == null)
                    found = FindInChildren(type, child.gameObject);
            return found;
        }

        private Component AddMissing(Type type)
        {
            return SceneFiller.CanAdd(type) ? AddComponent(type) : null;
        }

        /// <summary>
        /// Copies this object and its children (inactive at the root), with fresh components of
        /// the same types, recording each original and its copy in map.
        /// </summary>
        internal GameObject CopyTree(Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag };
            copy.activeSelfValue = parent != null && activeSelfValue;
            ((RectTransform)copy.transform).CopyFrom((RectTransform)transform);
            copy.transform.SetParent(parent);
            map[this] = copy;
            map[transform] = copy.transform;
            foreach (var component in components)
                if (!(component is Transform))
                    map[component] = copy.Attach(component.GetType());
            foreach (Transform child in transform)
                child.gameObject.CopyTree(copy.transform, map);
            return copy;
        }
    }
}
