// Part of the engine stand-in (stubs/UnityEngine): UI components, events and the event system. Nothing is
// drawn; the host prints them and calls the pointer handlers in the engine's order.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public class UnityEvent
    {
        public List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        // A listener set as in the inspector; Instantiate points it at the copy's counterpart.
        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public void Invoke()
        {
            foreach (PersistentCall call in persistentCalls.ToArray())
            {
                if (!call.target)
                    continue;
                MethodInfo m = MonoBehaviour.Method(call.target.GetType(), call.methodName);
                if (m != null)
                    Host.Call(call.target, m, null);
            }
            foreach (UnityAction action in listeners.ToArray())
            {
                // Each listener's exception is caught and reported to the host, so the rest still
                // run; in Unity the exception leaves Invoke.
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Host.Error(e.ToString());
                }
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = string.Empty;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1;
    }

    public class Button : Behaviour
    {
        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public Image image { get { return GetComponent<Image>(); } }
    }

    public class Slider : Behaviour
    {
        [SerializeField] float sliderValue;
        /// <summary>
        /// This always clamps to 0..1; there is no minValue, maxValue or onValueChanged as Unity's
        /// Slider has.
        /// </summary>
        public float value { get { return sliderValue; } set { sliderValue = Mathf.Clamp01(value); } }
    }
}

namespace UnityEngine
{
    public class CanvasGroup : Behaviour
    {
        public bool blocksRaycasts = true;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        /// <summary>
        /// This is never null here, unlike Unity, where current stays null until an EventSystem is
        /// active in the scene.
        /// </summary>
        public static EventSystem current = new EventSystem();

        // True while the host's pointer is over a UI object.
        public bool IsPointerOverGameObject() { return Host.PointerOverUI; }
    }

    public class PointerEventData
    {
        public GameObject pointerDrag;
        public Vector2 position;
        public PointerEventData(EventSystem eventSystem) { }
    }

    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }
    public interface IDropHandler { void OnDrop(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
}
