// Stand-in for UnityEngine.Object: names, the "destroyed equals null" rule, Destroy (end of frame or
// delayed), Instantiate (clones a whole object tree, references inside it remapped to the clone),
// DontDestroyOnLoad and FindObject(s)OfType. Also the HideInInspector attribute.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string m_name = "";

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        internal static bool Alive(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xa = Alive(x), ya = Alive(y);
            if (!xa || !ya) return !xa && !ya;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        public override bool Equals(object other)
        {
            return other is Object ? this == (Object)other : other == null && !Alive(this);
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static void Destroy(Object obj)
        {
            EngineHost.QueueDestroy(obj, 0);
        }

        public static void Destroy(Object obj, float t)
        {
            EngineHost.QueueDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> result = new List<T>();
            foreach (GameObject go in EngineHost.objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (go is T) result.Add((T)(Object)go);
                foreach (Component c in go.components)
                    if (c is T) result.Add((T)(Object)c);
            }
            return result.ToArray();
        }

        // A GameObject or component clones its whole tree (the component's GameObject) and returns the
        // clone's counterpart; other objects (textures, materials) are copied shallowly.
        public static T Instantiate<T>(T original) where T : Object
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.destroyed = false;
                return (T)copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            EngineHost.building++;
            GameObject clone;
            try
            {
                clone = CloneTree(source, null, map);
                foreach (KeyValuePair<object, object> pair in map)
                    if (pair.Key is Component)
                        CopyFields((Component)pair.Key, (Component)pair.Value, map);
                clone.transform.localPosition = source.transform.position;
                clone.transform.localEulerAngles = source.transform.eulerAngles;
                clone.name = source.name + "(Clone)";
            }
            finally
            {
                EngineHost.building--;
            }
            EngineHost.AwakePending();
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeSelfValue = source.activeSelf;
            map[source] = go;
            foreach (Component c in source.components)
                map[c] = go.AddComponent(c.GetType());
            if (parent != null) go.transform.AttachTo(parent);
            for (int i = 0; i < source.transform.childCount; i++)
                CloneTree(source.transform.GetChild(i).gameObject, go.transform, map);
            return go;
        }

        // Unity's serialization rule: engine components copy all their state; game components copy
        // their public fields of serializable types.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
            {
                bool engine = t.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!engine && (!f.IsPublic || !Serializable(f.FieldType))) continue;
                    f.SetValue(dst, CloneValue(f.GetValue(src), map));
                }
            }
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            // Nested collections such as int[][] or List<List<int>> pass this check, though
            // Unity's serializer skips them.
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface) return false;
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly;
        }

        internal static object CloneValue(object v, Dictionary<object, object> map)
        {
            object mapped;
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
            if (v is Events.UnityEventBase) return ((Events.UnityEventBase)v).CloneFor(map);
            if (v is Array)
            {
                Array a = (Array)((Array)v).Clone();
                for (int i = 0; i < a.Length; i++) a.SetValue(CloneValue(a.GetValue(i), map), i);
                return a;
            }
            if (v is IList && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in (IList)v) list.Add(CloneValue(item, map));
                return list;
            }
            // An instance of a custom [Serializable] class comes back unchanged, so the clone and
            // the original share it, while Unity serializes such a class by value and gives the
            // clone its own copy.
            return v;
        }

        // A listener bound to an object of the cloned tree (directly, or through a lambda's captured
        // variables) is rebound to the clone's counterpart, as a serialized listener would be.
        internal static Delegate CloneDelegate(Delegate d, Dictionary<object, object> map)
        {
            object target = d.Target, mapped;
            if (target == null) return d;
            if (map.TryGetValue(target, out mapped)) return Delegate.CreateDelegate(d.GetType(), mapped, d.Method);
            if (target is Object || !target.GetType().IsDefined(typeof(CompilerGeneratedAttribute), false)) return d;
            object closure = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(target, null);
            foreach (FieldInfo f in target.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                f.SetValue(closure, CloneValue(f.GetValue(target), map));
            return Delegate.CreateDelegate(d.GetType(), closure, d.Method);
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class HideInInspector : Attribute
    {
    }
}
