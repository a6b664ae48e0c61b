// Stand-in for UnityEngine.GameObject: components (Transform first), active state (Awake on first
// activation, coroutines stop on deactivation), tag and layer, Find (active objects only) and
// SendMessage to public or private methods with 0 or 1 parameter.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool persistent;

        public string tag = "Untagged";
        public int layer;

        public GameObject(string name)
        {
            this.name = name;
            components.Add(new Transform { m_gameObject = this });
            EngineHost.objects.Add(this);
        }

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
            get
            {
                Transform p = transform.parent;
                return activeSelfValue && (p == null || p.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelfValue = value;
            EngineHost.HierarchyChanged(was, this);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform))
                    transform.ReplaceWith(new RectTransform { m_gameObject = this });
                return transform;
            }
            if (type.Namespace == "UnityEngine.UI" && !(transform is RectTransform))
                AddComponent(typeof(RectTransform));
            Component c = (Component)Activator.CreateInstance(type, true);
            c.m_gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour)
            {
                EngineHost.behaviours.Add((MonoBehaviour)c);
                if (activeInHierarchy) EngineHost.AwakePending();
            }
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T) return (T)(object)c;
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            List<T> result = new List<T>();
            foreach (Component c in components)
                if (c is T) result.Add((T)(object)c);
            return result.ToArray();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            List<T> result = new List<T>();
            Collect(this, includeInactive, result);
            return result.ToArray();
        }

        static void Collect<T>(GameObject go, bool includeInactive, List<T> result)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            foreach (Component c in go.components)
                if (c is T) result.Add((T)(object)c);
            foreach (Transform child in go.transform.children)
                Collect(child.gameObject, includeInactive, result);
        }

        public static GameObject Find(string name)
        {
            // A name with '/' is compared as a whole name here, while Unity's GameObject.Find
            // reads it as a path through the hierarchy.
            foreach (GameObject go in EngineHost.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        public void SendMessage(string methodName)
        {
            Send(methodName, null, false);
        }

        public void SendMessage(string methodName, object value)
        {
            Send(methodName, value, true);
        }

        // Each MonoBehaviour having the method (1 parameter taking the value, else 0 parameters; without
        // a value a 1-parameter method gets its default) is called; nothing goes to inactive objects.
        void Send(string methodName, object value, bool hasValue)
        {
            bool received = false;
            if (activeInHierarchy)
            {
                foreach (Component c in components.ToArray())
                {
                    if (!(c is MonoBehaviour) || c.destroyed) continue;
                    MethodInfo m = EngineHost.FindMessage(c.GetType(), methodName, value, hasValue);
                    if (m == null) continue;
                    received = true;
                    object[] args = new object[m.GetParameters().Length];
                    if (args.Length == 1)
                    {
                        Type pt = m.GetParameters()[0].ParameterType;
                        args[0] = value != null ? value : pt.IsValueType ? Activator.CreateInstance(pt) : null;
                    }
                    EngineHost.Call(c, m, args);
                }
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}
