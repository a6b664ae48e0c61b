// Stand-in for UnityEngine.UI (Graphic, Text with a simple layout model, Image, RawImage, Selectable,
// Button with its onClick, Toggle, Slider, InputField, ScrollRect: they hold values and fire their
// events when set), UnityEngine.Events (UnityEvent with the scene's persistent calls, UnityEvent<T>,
// UnityAction) and UnityEngine.EventSystems
// (EventSystem with a host-set IsPointerOverGameObject).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    // Listeners added while building a scene or prefab stand for the serialized ones: Instantiate
    // copies them, rebound to the clone's objects.
    public abstract class UnityEventBase
    {
        protected List<Delegate> listeners = new List<Delegate>();

        internal virtual UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            UnityEventBase copy = (UnityEventBase)MemberwiseClone();
            copy.listeners = listeners.ConvertAll(d => Object.CloneDelegate(d, map));
            return copy;
        }
    }

    // A call the scene file holds for an event: the target, its public method's name and the fixed
    // argument the inspector gives (null for none).
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public object argument;

        internal MethodInfo Method
        {
            get { return target.GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.Instance, argument == null ? Type.EmptyTypes : new[] { argument.GetType() }); }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        List<PersistentCall> calls = new List<PersistentCall>();

        public IReadOnlyList<PersistentCall> persistentCalls
        {
            get { return calls; }
        }

        // What the editor stores when a handler is picked for the event; the method must exist.
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            PersistentCall call = new PersistentCall { target = target, methodName = methodName, argument = argument };
            if (call.Method == null) throw new ArgumentException(target.GetType().Name + " has no public " + methodName);
            calls.Add(call);
        }

        public void Invoke()
        {
            foreach (PersistentCall call in calls.ToArray()) call.Method.Invoke(call.target, call.argument == null ? null : new[] { call.argument });
        }

        internal override UnityEventBase CloneFor(Dictionary<object, object> map)
        {
            UnityEvent copy = (UnityEvent)base.CloneFor(map);
            copy.calls = calls.ConvertAll(c => new PersistentCall { target = (Object)Object.CloneValue(c.target, map), methodName = c.methodName, argument = c.argument });
            return copy;
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            foreach (Delegate d in listeners.ToArray()) ((UnityAction<T0>)d)(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem m_current;

        public static EventSystem current
        {
            get { return m_current != null ? m_current : m_current = new EventSystem(); }
        }

        public bool IsPointerOverGameObject()
        {
            return EngineHost.pointerOverUI;
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public class Text : Graphic
    {
        // Layout model for preferred sizes: 10 px per character, 24 px per line, wrapping at the
        // RectTransform width when it is set.
        const float CharWidth = 10, LineHeight = 24;
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in m_text.Split('\n')) longest = Math.Max(longest, line.Length);
                return longest * CharWidth;
            }
        }

        public float preferredHeight
        {
            get
            {
                if (m_text.Length == 0) return 0;
                float width = rectTransform != null ? rectTransform.sizeDelta.x : 0;
                int lines = 0;
                foreach (string line in m_text.Split('\n'))
                    lines += width > 0 ? Math.Max(1, (int)Math.Ceiling(line.Length * CharWidth / width)) : 1;
                return lines * LineHeight;
            }
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class RawImage : Graphic
    {
        public Texture texture;
        public Rect uvRect = new Rect(0, 0, 1, 1);
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool m_isOn = true;

        public bool isOn
        {
            get { return m_isOn; }
            set
            {
                if (m_isOn == value) return;
                m_isOn = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class Slider : Selectable
    {
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();
        public float minValue = 0, maxValue = 1;
        float m_value;

        // Clamped to [minValue, maxValue]; fires onValueChanged when it changes.
        public float value
        {
            get { return m_value; }
            set
            {
                float v = Math.Clamp(value, minValue, maxValue);
                if (m_value == v) return;
                m_value = v;
                onValueChanged.Invoke(v);
            }
        }
    }

    public class InputField : Selectable
    {
        public UnityEvent<string> onValueChanged = new UnityEvent<string>();
        public UnityEvent<string> onEndEdit = new UnityEvent<string>();
        string m_text = "";

        public string text
        {
            get { return m_text; }
            set
            {
                value = value ?? "";
                if (m_text == value) return;
                m_text = value;
                onValueChanged.Invoke(value);
            }
        }

        // What the user typing then leaving the field does: the text changes, then onEndEdit.
        public void SubmitText(string value)
        {
            text = value;
            onEndEdit.Invoke(m_text);
        }
    }

    public class ScrollRect : MonoBehaviour
    {
        public RectTransform content;
        public Vector2 normalizedPosition;

        public float verticalNormalizedPosition
        {
            get { return normalizedPosition.y; }
            set { normalizedPosition.y = value; }
        }
    }
}
