// Stand-in for the Unity player loop, driven by a host (console player or tests): scene builders and
// loading, Awake/Start/Update in Unity's order, coroutine resumption, end-of-frame destroys, and the
// input the host feeds (mouse, keys, what the pointer is over).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, nothing runs on its own: time, input and the loop advance only when the host
    /// calls Frame or Run, and Frame sets deltaTime to exactly the step times timeScale, with no
    /// Time.maximumDeltaTime clamp. Each frame runs pending Start, then Update for the behaviours
    /// present when Update began, then ready coroutines, lateTick and the destroys that are due. A
    /// scene requested during the frame loads only at its end, and mouse and key input fed in lasts
    /// for that one frame.
    /// </summary>
    public static class EngineHost
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> delayedDestroy = new List<KeyValuePair<Object, double>>();
        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly Dictionary<(Type, string, Type, bool), MethodInfo> messageCache = new Dictionary<(Type, string, Type, bool), MethodInfo>();
        static string pendingScene;
        internal static int building;
        internal static int frameCount;
        internal static double time;
        internal static bool mouseDown, mouseUp;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        static int m_seed;

        public static event Action lateTick;
        public static float frameStep = 1f / 30f;
        public static string currentScene;
        public static Transform pointerTarget;
        public static Vector3 mousePosition;
        // What EventSystem.IsPointerOverGameObject() reports.
        public static bool pointerOverUI;
        // Every exception game code threw into the engine (Awake, Start, Update, coroutines, messages,
        // lateTick); Unity logs these and carries on, so does the stand-in.
        public static readonly List<Exception> errors = new List<Exception>();

        public static int seed
        {
            get { return m_seed; }
            set { m_seed = value; Random.generator = new System.Random(value); }
        }

        public static void RegisterScene(string name, Action build)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i >= 0) scenes[i] = new KeyValuePair<string, Action>(name, build);
            else scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static void RequestScene(string name)
        {
            pendingScene = name;
        }

        // Destroys the scene's objects (not DontDestroyOnLoad ones), runs the builder, then Awake of all
        // active components built, in creation order.
        public static void LoadScene(string name)
        {
            int i = scenes.FindIndex(s => s.Key == name);
            if (i < 0) throw new ArgumentException("Scene '" + name + "' is not registered");
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && !go.persistent) DestroyNow(go);
            currentScene = name;
            building++;
            try
            {
                scenes[i].Value();
            }
            finally
            {
                building--;
            }
            AwakePending();
        }

        public static void Frame(float dt)
        {
            frameCount++;
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledDeltaTime = dt;
            time += Time.deltaTime;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.destroyed || !mb.awoken || mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                mb.started = true;
                MethodInfo start = FindMessage(mb.GetType(), "Start", null, false);
                if (start == null) continue;
                object result = Call(mb, start, null);
                if (result is System.Collections.IEnumerator) mb.StartCoroutine((System.Collections.IEnumerator)result);
            }
            int count = behaviours.Count;
            for (int i = 0; i < count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.destroyed || !mb.started || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                MethodInfo update = FindMessage(mb.GetType(), "Update", null, false);
                if (update != null) Call(mb, update, null);
            }
            count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
                else if (c.Ready()) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            try
            {
                lateTick?.Invoke();
            }
            catch (Exception e)
            {
                Report(e);
            }
            for (int i = 0; i < delayedDestroy.Count; i++)
            {
                if (delayedDestroy[i].Value > time) continue;
                pendingDestroy.Add(delayedDestroy[i].Key);
                delayedDestroy.RemoveAt(i--);
            }
            Object[] dying = pendingDestroy.ToArray();
            pendingDestroy.Clear();
            foreach (Object o in dying) DestroyNow(o);
            behaviours.RemoveAll(b => b.destroyed);
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
            mouseDown = mouseUp = false;
            keys.Clear();
        }

        // Frames of `step` seconds (default frameStep) until `seconds` of unscaled time have passed.
        public static void Run(float seconds, float step = 0)
        {
            if (step <= 0) step = frameStep;
            for (double t = 0; t < seconds - 1e-6; t += step) Frame(step);
        }

        public static List<GameObject> Roots()
        {
            return objects.FindAll(go => go.transform.parent == null);
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) DestroyNow(go);
            behaviours.Clear();
            coroutines.Clear();
            pendingDestroy.Clear();
            delayedDestroy.Clear();
            pendingScene = null;
            currentScene = null;
            frameCount = 0;
            time = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0;
            Time.timeScale = 1;
            mouseDown = mouseUp = false;
            keys.Clear();
            pointerTarget = null;
            pointerOverUI = false;
            errors.Clear();
        }

        public static void SetMouseButton(bool down)
        {
            if (down) mouseDown = true;
            else mouseUp = true;
        }

        public static void PressKey(KeyCode k)
        {
            keys.Add(k);
        }

        // Awake of every component not yet awoken whose object is active, in creation order (not while
        // a scene builder or Instantiate is still creating objects).
        internal static void AwakePending()
        {
            if (building > 0) return;
            for (int i = 0; i < behaviours.Count; i++)
            {
                MonoBehaviour mb = behaviours[i];
                if (mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) continue;
                mb.awoken = true;
                MethodInfo awake = FindMessage(mb.GetType(), "Awake", null, false);
                if (awake != null) Call(mb, awake, null);
            }
        }

        // After SetActive or SetParent: first activation wakes components; deactivation ends coroutines.
        internal static void HierarchyChanged(bool wasActive, GameObject go)
        {
            bool now = go.activeInHierarchy;
            if (now && !wasActive) AwakePending();
            if (!now && wasActive)
                foreach (Coroutine c in coroutines)
                    if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy) c.done = true;
        }

        internal static void QueueDestroy(Object obj, float t)
        {
            if (!Object.Alive(obj)) return;
            if (t > 0) delayedDestroy.Add(new KeyValuePair<Object, double>(obj, time + t));
            else if (!pendingDestroy.Contains(obj)) pendingDestroy.Add(obj);
        }

        /// <summary>
        /// Destroying here only flags the object, its components and its children, and sends no
        /// OnDisable or OnDestroy, where Unity sends them. A Transform passed here is silently
        /// ignored, where Unity logs an error and keeps it.
        /// </summary>
        static void DestroyNow(Object o)
        {
            if (!Object.Alive(o)) return;
            GameObject go = o as GameObject;
            if (go != null)
            {
                go.transform.AttachTo(null);
                MarkDestroyed(go);
            }
            else if (o is Component && !(o is Transform))
            {
                ((Component)o).gameObject.components.Remove((Component)o);
                o.destroyed = true;
            }
            else if (!(o is Component))
            {
                o.destroyed = true;
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // A message method (Awake, Start, Update, SendMessage targets) of the type or a base class,
        // public or private: with hasValue, one taking the value is preferred, else a parameterless one.
        internal static MethodInfo FindMessage(Type type, string name, object value, bool hasValue)
        {
            var key = (type, name, value == null ? null : value.GetType(), hasValue);
            MethodInfo found;
            if (messageCache.TryGetValue(key, out found)) return found;
            MethodInfo none = null, one = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0 && none == null) none = m;
                    if (ps.Length == 1 && one == null && (value == null ? !hasValue || !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value))) one = m;
                }
            }
            found = hasValue ? one ?? none : none ?? (name == "Awake" || name == "Start" || name == "Update" ? null : one);
            messageCache[key] = found;
            return found;
        }

        internal static object Call(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        internal static void Report(Exception e)
        {
            errors.Add(e);
            Debug.LogException(e);
        }
    }
}
