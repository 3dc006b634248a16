// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Text, Image, Sprite, Selectable, Button, InputField, Canvas,
// CanvasScaler, RenderMode), its event system (UnityEngine.EventSystems.EventSystem) and its events
// (UnityEngine.Events: UnityAction, UnityEvent, UnityEvent<T0>). State only: nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine
{
    // A field value that Instantiate replaces with its own copy (see Engine.Instantiate).
    public interface IInstantiateCopy
    {
        object CopyForInstantiate(Func<Delegate, Delegate> rebind);
    }

    public class Sprite : Object
    {
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace,
    }

    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;

        public Camera worldCamera { get; set; }

        public int sortingOrder { get; set; }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent : IInstantiateCopy
    {
        private List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        // A listener added or removed while this runs takes effect from the next Invoke.
        public void Invoke()
        {
            foreach (var listener in listeners.ToArray())
            {
                listener();
            }
        }

        public object CopyForInstantiate(Func<Delegate, Delegate> rebind)
        {
            var copy = (UnityEvent)MemberwiseClone();
            copy.listeners = listeners.Select(l => (UnityAction)rebind(l)).ToList();
            return copy;
        }
    }

    public abstract class UnityEvent<T0> : IInstantiateCopy
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => listeners.Add(call);

        public void RemoveAllListeners() => listeners.Clear();

        public void Invoke(T0 arg0)
        {
            foreach (var listener in listeners.ToArray())
            {
                listener(arg0);
            }
        }

        public object CopyForInstantiate(Func<Delegate, Delegate> rebind)
        {
            var copy = (UnityEvent<T0>)MemberwiseClone();
            copy.listeners = listeners.Select(l => (UnityAction<T0>)rebind(l)).ToList();
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current { get; set; }

        private void OnEnable() => current = this;

        private void OnDisable()
        {
            if (ReferenceEquals(current, this))
            {
                current = null;
            }
        }

        // The host's taps are on the game area; its clicks reach the buttons directly.
        public bool IsPointerOverGameObject(int pointerId) => false;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = Color.white;

        public RectTransform rectTransform => GetComponent<RectTransform>();
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }

        public float fillAmount { get; set; } = 1f;
    }

    public class Selectable : MonoBehaviour
    {
        private Image imageValue;

        public bool interactable { get; set; } = true;

        // The Image the builder sets, else the one on the same object.
        public Image image
        {
            // When none is set, this stub falls back to the Image on the same object; in Unity,
            // image is the target graphic and stays null until one is assigned.
            get => imageValue != null ? imageValue : GetComponent<Image>();
            set => imageValue = value;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    public class InputField : Selectable
    {
        public class SubmitEvent : Events.UnityEvent<string>
        {
        }

        public string text { get; set; } = "";

        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
    }

    public class CanvasScaler : Behaviour
    {
        /// <summary>
        /// This stub defaults to 1080 by 1920; Unity's CanvasScaler defaults to 800 by 600.
        /// </summary>
        public Vector2 referenceResolution { get; set; } = new Vector2(1080, 1920);
    }
}
