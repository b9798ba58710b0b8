// Stands in for the Unity engine: what its serializer does for scripts, the defaults that
// AddComponent leaves in serialized fields, and Instantiate's copy of a whole hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>
        /// The fields Unity keeps: in scripts the public or [SerializeField] ones; in the engine's
        /// own types every field but its bookkeeping.
        /// </summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(Fields))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (IsEngine(t) || f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        yield return f;
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        /// <summary>A null array, List, string or [Serializable] class field becomes empty or new.</summary>
        internal static void FillDefaults(object obj, int depth = 0)
        {
            if (depth > 7 || IsEngine(obj.GetType())) return;
            foreach (var f in SerializedFields(obj.GetType()))
            {
                if (f.GetValue(obj) != null || IsEngine(f.DeclaringType)) continue;
                var t = f.FieldType;
                object value = null;
                if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (t == typeof(string)) value = string.Empty;
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) || IsSerializableClass(t))
                {
                    value = Activator.CreateInstance(t, true);
                    FillDefaults(value, depth + 1);
                }
                if (value != null) f.SetValue(obj, value);
            }
        }

        /// <summary>
        /// Copies a serialized value into a clone. A reference to a part of the original hierarchy
        /// becomes the matching part of the clone; arrays, lists and [Serializable] classes are
        /// copied deeply; a listener on a part of the original is bound to the clone's part.
        /// </summary>
        internal static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
                case Delegate d:
                    return Delegate.Combine(d.GetInvocationList().Select(call =>
                        call.Target is Object t && map.ContainsKey(t) ? Delegate.CreateDelegate(call.GetType(), map[t], call.Method) : call).ToArray());
                case Array a:
                    var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Copy(item, map));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsValueType || !type.IsDefined(typeof(SerializableAttribute), false)) return value;
            var copy = Activator.CreateInstance(type, true);
            foreach (var f in SerializedFields(type)) f.SetValue(copy, Copy(f.GetValue(value), map));
            return copy;
        }
    }

    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            var source = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            var root = CloneTree(source, null, map);
            root.name = source.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component from)
                    foreach (var f in Serialization.SerializedFields(from.GetType()))
                        f.SetValue(pair.Value, Serialization.Copy(f.GetValue(from), map));
            root.transform.localPosition = position;
            root.transform.localRotation = rotation;
            Engine.AddRoot(root);
            root.Sync();
            return map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false);
            go.SetActiveQuietly(source.activeSelf);
            go.tag = source.tag;
            map[source] = go;
            if (source.transform is RectTransform) go.AddComponentQuietly(typeof(RectTransform));
            map[source.transform] = go.transform;
            foreach (var c in source.components.Skip(1))
                map[c] = go.AddComponentQuietly(c.GetType());
            if (parent != null) go.transform.Attach(parent);
            foreach (var child in source.transform.children)
                CloneTree(child.gameObject, go.transform, map);
            return go;
        }
    }
}
