// Stand-in for the Unity scene and prefabs, which are not written (Unity cannot be had here): what
// the inspector held is made on demand when a component is added.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SceneFiller
    {
        /// <summary>
        /// GetComponent and its kin add a missing component only of a concrete type, and not the
        /// bare Component, Behaviour or MonoBehaviour.
        /// </summary>
        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour);
        }

        /// <summary>
        /// Each null serialized field of a GameObject or component type gets a new child object,
        /// named after the field, carrying that type; a component an ancestor already carries is
        /// used instead. Null arrays, lists and strings become empty, as Unity's serializer leaves
        /// them.
        /// </summary>
        internal static void Fill(Component component)
        {
            foreach (var field in SerializedFields(component.GetType()))
            {
                var type = field.FieldType;
                if (type.IsArray)
                {
                    if (field.GetValue(component) == null)
                        field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                }
                else if (type == typeof(string) || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                {
                    if (field.GetValue(component) == null)
                        field.SetValue(component, type == typeof(string) ? string.Empty : Activator.CreateInstance(type));
                }
                else if (typeof(Object).IsAssignableFrom(type) && (Object)field.GetValue(component) == null)
                {
                    if (type == typeof(GameObject))
                        field.SetValue(component, NewChild(component, field.Name));
                    else if (typeof(Transform).IsAssignableFrom(type))
                        field.SetValue(component, NewChild(component, field.Name).transform);
                    else if (CanAdd(type))
                        field.SetValue(component, FromAncestor(component, type) ?? NewChild(component, field.Name).AddComponent(type));
                }
            }
        }

        /// <summary>
        /// Gives a copied component the original's references, those inside the copied tree
        /// pointing at their copies, then fills what is still missing.
        /// </summary>
        internal static void CopyReferences(Component original, Component copy, Dictionary<Object, Object> map)
        {
            foreach (var field in SerializedFields(original.GetType()))
            {
                var value = field.GetValue(original) as Object;
                Object mapped;
                if (value != null)
                    field.SetValue(copy, map.TryGetValue(value, out mapped) ? mapped : value);
            }
            Fill(copy);
        }

        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null; t = t.BaseType)
                foreach (var field in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                        yield return field;
        }

        private static GameObject NewChild(Component component, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(component.transform);
            return child;
        }

        private static Component FromAncestor(Component component, Type type)
        {
            for (var t = component.transform.parent; t != null; t = t.parent)
            {
                var found = GameObject.FirstOf(type, t.gameObject);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
