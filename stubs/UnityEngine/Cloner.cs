// Stand-in for the Unity 4 engine: Object.Instantiate. Copies an object with its children and
// the fields the engine serializes (public or [SerializeField], not [NonSerialized]); references
// into the original point into the copy. Awake runs once the whole copy is built.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    static class Cloner
    {
        internal static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // An original that is neither a GameObject nor a Component fails the cast here and
            // throws, unlike Unity, whose Instantiate also copies other objects such as materials
            // or scriptable objects.
            var source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = null;
            Host.Build(() => {
                copy = CopyTree(source, map);
                foreach (var pair in new List<KeyValuePair<object, object>>(map))
                {
                    if (pair.Key is Component)
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                }
                copy.name = source.name + "(Clone)";
                copy.transform.position = position;
                copy.transform.rotation = rotation;
                foreach (var c in copy.GetComponentsInChildren<Component>(true))
                    Host.Added(c);
            });
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            copy.layer = source.layer;
            copy.tag = source.tag;
            if (!source.activeSelf)
                copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (var c in source.components)
            {
                if (!(c is Transform) && !c.destroyed)
                    map[c] = copy.AddComponentRaw(c.GetType());
            }
            foreach (var child in source.transform.children)
                CopyTree(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            var t = from.transform;
            if (from is Transform)
            {
                var tt = (Transform)to;
                tt.localPosition = t.localPosition;
                tt.localScale = t.localScale;
                tt.localRotation = t.localRotation;
                return;
            }
            if (from is Behaviour)
                ((Behaviour)to)._enabled = ((Behaviour)from)._enabled;
            var engine = from.GetType().Assembly == typeof(Object).Assembly;
            for (var type = from.GetType(); type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
            {
                if (type == typeof(MonoBehaviour))
                    break;
                foreach (var f in type.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (engine ? !f.IsNotSerialized : IsSerialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static bool IsSerialized(FieldInfo f)
        {
            if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
                return false;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray)
                return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsValueType && !t.IsGenericType) || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericType);
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null reference stays null in this stub, whereas Unity's serializer never keeps
            // null in a field of a serializable plain class or a list, so its copy holds a new
            // empty instance there.
            if (value == null || value is string || value.GetType().IsValueType)
                return value;
            object mapped;
            if (value is Object)
                return map.TryGetValue(value, out mapped) ? mapped : value;
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                    copy.SetValue(CopyValue(array.GetValue(i), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (value.GetType().IsDefined(typeof(SerializableAttribute), false))
            {
                var copy = Activator.CreateInstance(value.GetType(), true);
                foreach (var f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (IsSerialized(f))
                        f.SetValue(copy, CopyValue(f.GetValue(value), map));
                }
                return copy;
            }
            return value;
        }
    }
}
