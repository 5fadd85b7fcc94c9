// Host side of the Unity stand-in (not Unity API): creates objects as a scene or prefab would hold them.
// Null inspector fields of a UnityEngine.Object type get a blank placeholder named after the field (a
// game component already in the scene is referenced instead); serialized strings, arrays and lists are
// never null; Awake/OnEnable/Start run only after the host's values are applied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace StandIn
{
    public static partial class Engine
    {
        /// <summary>Creates one active GameObject per component type, named after the type, fills their
        /// inspector fields, applies <paramref name="configure"/> and only then sends Awake/OnEnable.</summary>
        public static Component[] Load(Action<Component[]> configure, params Type[] types)
        {
            var made = types.Select(t =>
            {
                var go = new GameObject(t.Name, typeof(RectTransform).IsAssignableFrom(t) ? typeof(RectTransform) : typeof(Transform), false);
                go.m_ActiveSelf = false;
                return typeof(Transform).IsAssignableFrom(t) ? go.transform : Attach(go, t);
            }).ToArray();
            foreach (var c in made) Fill(c, made);
            configure?.Invoke(made);
            foreach (var c in made) if (!c.gameObject.m_ActiveSelf) c.gameObject.SetActive(true);
            return made;
        }
        public static T Load<T>(Action<T> configure = null) where T : Component => (T)Load(c => configure?.Invoke((T)c[0]), typeof(T))[0];

        static Component Attach(GameObject go, Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            go.AttachComponent(c);
            return c;
        }

        /// <summary>True for a field Unity serializes: public or [SerializeField], not static, const, readonly or [NonSerialized].</summary>
        public static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsLiteral && !f.IsInitOnly && !f.IsNotSerialized &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !typeof(Delegate).IsAssignableFrom(f.FieldType);

        static bool IsInspector(FieldInfo f) => IsSerialized(f) && !f.IsDefined(typeof(HideInInspector), true);

        internal static IEnumerable<FieldInfo> GameFields(Type type)
        {
            for (var t = type; t != null && t.Assembly != typeof(Component).Assembly; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        /// <summary>Fills the null serialized fields of a game component as its prefab would hold them (Unity
        /// serializes [HideInInspector] fields too: their strings, lists and classes are never null).</summary>
        public static void Fill(Component c, IEnumerable<Component> scene = null)
        {
            foreach (var f in GameFields(c.GetType()))
            {
                if (!IsSerialized(f) || f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                if (ft == typeof(string)) f.SetValue(c, "");
                else if (ft.IsArray) f.SetValue(c, Array.CreateInstance(ft.GetElementType(), 0));
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(ft));
                else if (typeof(UnityEngine.Object).IsAssignableFrom(ft))
                {   // a [HideInInspector] reference is serialized too, but nothing in the inspector sets it
                    if (IsInspector(f)) f.SetValue(c, Placeholder(c.transform, f.Name, ft, scene));
                }
                else if (ft.IsClass && ft.IsSerializable && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null
                         && ft.Assembly != typeof(object).Assembly) f.SetValue(c, Activator.CreateInstance(ft));
            }
        }

        /// <summary>A blank object of the given type named after the field: a GameObject or component on a
        /// placeholder child of <paramref name="owner"/>, or an asset (Sprite, AudioClip, Material ...).</summary>
        public static UnityEngine.Object Placeholder(Transform owner, string name, Type type, IEnumerable<Component> scene = null)
        {
            if (typeof(Component).IsAssignableFrom(type) && type.Assembly != typeof(Component).Assembly)
            {
                var existing = (scene ?? Enumerable.Empty<Component>()).FirstOrDefault(type.IsInstanceOfType)
                               ?? (Component)Find(type, true).FirstOrDefault();
                if (existing != null) return existing;
            }
            if (type == typeof(GameObject)) return AddPlaceholderChild(owner, name).gameObject;
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (type.IsAbstract || type.IsInterface) return null;
                var child = AddPlaceholderChild(owner, name, typeof(RectTransform).IsAssignableFrom(type) || owner is RectTransform);
                return typeof(Transform).IsAssignableFrom(type) ? (UnityEngine.Object)child : AddBlank(child.gameObject, type);
            }
            if (type.IsAbstract) return null;
            var asset = (UnityEngine.Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        internal static Transform AddPlaceholderChild(Transform parent, string name, bool rect = false)
        {
            var go = new GameObject(name, rect || parent is RectTransform ? typeof(RectTransform) : typeof(Transform), true);
            go.transform.AttachTo(parent);
            go.transform.localPosition = Vector3.zero;
            if (go.activeInHierarchy) go.Activate();
            return go.transform;
        }

        /// <summary>Adds a blank component (its own inspector fields filled) to a placeholder object.</summary>
        internal static Component AddBlank(GameObject go, Type type)
        {
            var c = Attach(go, type);
            if (type.Assembly != typeof(Component).Assembly) Fill(c);
            if (go.activeInHierarchy) c.OnHierarchyActivated();
            return c;
        }
    }
}
