// Stands in for the Unity engine: cameras, text, animation, audio, effects, joints, events and UI.
// They hold their values; nothing draws or plays.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Camera : Behaviour
    {
        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return Engine.SceneObjects().Where(g => g.activeInHierarchy && g.tag == "MainCamera")
                    .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
    }

    public class Animator : Behaviour
    {
        public readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public string lastTrigger;

        /// <summary>
        /// Only the latest trigger name is kept, so two SetTrigger calls in one frame leave just
        /// the second, while Unity's Animator holds each trigger parameter until a transition
        /// consumes it.
        /// </summary>
        public void SetTrigger(string name) { lastTrigger = name; }
        public void SetFloat(string name, float value) { floats[name] = value; }
    }

    public class AudioSource : Behaviour
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component
    {
        bool emitting = true;

        public EmissionModule emission { get { return new EmissionModule(this); } }

        /// <summary>A handle on the system's emission, as Unity's module structs are.</summary>
        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
        }
    }

    public class LensFlare : Behaviour
    {
        public float brightness = 1;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material = new Material();
    }

    public class SpringJoint : Component
    {
        public float spring = 10;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    [Serializable]
    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (var call in calls.ToArray()) call(); }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        public void Invoke(T0 arg0) { foreach (var call in calls.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>The base of the UI components: each gives its object a RectTransform.</summary>
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    /// <summary>
    /// Built here with no arguments and carries no pointer position or button, unlike Unity, whose
    /// PointerEventData is constructed with an EventSystem.
    /// </summary>
    public class PointerEventData : BaseEventData { }

    /// <summary>
    /// Only these two values exist in this stub; Unity's EventTriggerType has more, such as
    /// PointerClick and Drag.
    /// </summary>
    public enum EventTriggerType { PointerDown, PointerUp }

    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData> { }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
        public Font font;
        public int fontSize = 14;
        public TextAnchor alignment;
        public bool resizeTextForBestFit;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : UIBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Mask : UIBehaviour { }

    public class Outline : UIBehaviour
    {
        public Color effectColor;
        public Vector2 effectDistance;
    }

    public class GridLayoutGroup : UIBehaviour
    {
        public Vector2 cellSize;
    }

    public class ScrollRect : UIBehaviour
    {
        public bool horizontal = true;
        public RectTransform viewport;
        public RectTransform content;
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public float verticalNormalizedPosition;

        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2> { }
    }
}
