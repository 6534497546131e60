// Stand-in for the Unity engine's Object (Unity cannot be had here): names, "fake null" (a
// destroyed object equals null), Destroy at the end of the frame, Instantiate and
// FindObjectsOfType over the scene.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything that lives in the scene.
    /// </summary>
    public class Object
    {
        private string _name;

        internal bool destroyed;

        /// <summary>
        /// A component shares its game object's name.
        /// </summary>
        public string name
        {
            get { var component = this as Component; return component != null ? component.gameObject.name : _name; }
            set { var component = this as Component; if (component != null) component.gameObject.name = value; else _name = value; }
        }

        public static bool operator ==(Object x, Object y)
        {
            return IsNull(x) ? IsNull(y) : !IsNull(y) && ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object obj)
        {
            return !IsNull(obj);
        }

        public override bool Equals(object other)
        {
            return other == null ? IsNull(this) : ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private static bool IsNull(Object obj)
        {
            return ReferenceEquals(obj, null) || obj.destroyed;
        }

        /// <summary>
        /// As in Unity, the object goes at the end of the current frame (a game object with its
        /// children, a component from its object).
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
                EngineLoop.pendingDestroys.Add(obj);
        }

        /// <summary>
        /// A copy of a game object and its children as a new root object, with fresh components of
        /// the same types; references inside the copied tree point at the copies.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = (GameObject)(Object)original;
            var copy = source.CopyTree(null, map);
            foreach (var pair in map)
            {
                var component = pair.Value as Component;
                if (component != null)
                    SceneFiller.CopyReferences((Component)pair.Key, component, map);
            }
            copy.SetActive(source.activeSelf);
            return (T)(Object)copy;
        }

        /// <summary>
        /// The live game objects (or components of that type) on active objects in the scene.
        /// </summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in EngineLoop.objects.ToArray())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    found.Add(go);
                foreach (var component in go.components)
                    if (type.IsInstanceOfType(component))
                        found.Add(component);
            }
            return found.ToArray();
        }
    }
}
