// Part of the engine stand-in (stubs/UnityEngine): objects, destroy and instantiate, attributes, log and desktop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum HideFlags { None = 0, DontSave = 52 }
    public enum Space { World = 0, Self = 1 }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public abstract class PropertyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : PropertyAttribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName) { }
    }

    public class Object
    {
        [NonSerialized] internal bool destroyed;
        string objectName = string.Empty;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags;

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public override bool Equals(object o) { return o is Object other ? ReferenceEquals(this, other) : o == null && destroyed; }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj))
                return;
            Host.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
        }

        // The component goes at once, not at the end of the frame.
        public static void DestroyImmediate(Object obj)
        {
            // A GameObject or any other Object that is not a live Component is left untouched in
            // this stub, while Unity destroys it at once.
            if (obj is Component c && !c.destroyed)
                Host.DestroyComponent(c);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, true, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return Clone(original, parent, true, position, rotation);
        }

        // The whole GameObject is copied; references into the copied hierarchy point at the copy.
        static T Clone<T>(T original, Transform parent, bool placed, Vector3 position, Quaternion rotation) where T : Object
        {
            // Only a GameObject or a Component can be copied: any other Object fails this cast,
            // while Unity's Instantiate also copies other Objects such as a ScriptableObject.
            GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<Component, Component>>();
            GameObject copy = CloneObject(source, null, map, pairs);
            copy.name = source.name + "(Clone)";
            foreach (var pair in pairs)
                CopyFields(pair.Key, pair.Value, pair.Key.GetType(), typeof(Component), map);
            if (parent != null)
                copy.transform.SetParent(parent);
            if (placed)
            {
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            }
            Host.SyncTree(copy);
            return (T)map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.activeFlag = source.activeSelf;
            if (source.transform is RectTransform)
                copy.AddComponent<RectTransform>();
            Transform t = copy.transform;
            t.localPosition = source.transform.localPosition;
            t.localRotation = source.transform.localRotation;
            t.localScale = source.transform.localScale;
            t.Attach(parent);
            map[source] = copy;
            map[source.transform] = t;
            foreach (Component c in source.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                    continue;
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
            }
            foreach (Transform child in source.transform.children.ToArray())
                CloneObject(child.gameObject, t, map, pairs);
            return copy;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized)
                return false;
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
        }

        static void CopyFields(object from, object to, Type type, Type stop, Dictionary<Object, Object> map)
        {
            for (; type != null && type != stop && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (Serialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        // As the engine's serializer leaves them: no null strings, arrays, lists or serializable classes.
        internal static void InitFields(object o, Type stop, int depth)
        {
            for (Type type = o.GetType(); depth < 5 && type != null && type != stop && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    Type ft = f.FieldType;
                    if (!Serialized(f) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(ft))
                        continue;
                    if (ft == typeof(string))
                        f.SetValue(o, string.Empty);
                    else if (ft.IsArray)
                        f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (!ft.IsAbstract && (typeof(IList).IsAssignableFrom(ft) || (ft.Attributes & TypeAttributes.Serializable) != 0) && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        object v = Activator.CreateInstance(ft);
                        f.SetValue(o, v);
                        if (!(v is IList))
                            InitFields(v, null, depth + 1);
                    }
                }
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType)
                return v;
            if (v is Object o)
                return map.TryGetValue(o, out Object c) ? c : o;
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                    copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list)
                    copy.Add(CopyValue(e, map));
                return copy;
            }
            if (v is IDictionary dict)
            {
                // Dictionaries are copied here with the same keys and values, while Unity's
                // serializer does not keep dictionary fields, so in Unity the clone keeps whatever
                // its own initializers put there.
                var copy = (IDictionary)Activator.CreateInstance(v.GetType());
                foreach (DictionaryEntry e in dict)
                    copy[e.Key] = e.Value;
                return copy;
            }
            if ((v.GetType().Attributes & TypeAttributes.Serializable) != 0)
            {
                object copy = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, copy, v.GetType(), null, map);
                return copy;
            }
            return v;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message == null ? "Null" : message.ToString());
        }
    }

    public static class Application
    {
        /// <summary>
        /// The address is only written to the console, while Unity opens it with the system's
        /// default handler.
        /// </summary>
        public static void OpenURL(string url) { Console.WriteLine(url); }
        public static void Quit() { Host.QuitRequested = true; }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public static class Gizmos
    {
        public static Color color;
        /// <summary>
        /// Draws nothing in this stub, while Unity draws a wire sphere in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }
}
