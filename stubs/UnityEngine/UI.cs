// Stand-in for Unity's UI, events and media components: they hold their values; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        /// <summary>Listeners wired in the scene (the start's stand-in for the Inspector): kept by Instantiate, remapped to the copy.</summary>
        protected readonly List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();

        public void RemoveAllListeners() { ClearRuntime(); }
        protected abstract void ClearRuntime();

        /// <summary>Wires a scene listener: the public method named on the target, as the Inspector does.</summary>
        public void AddPersistentListener(Object target, string method) { persistent.Add(new KeyValuePair<Object, string>(target, method)); }

        protected void InvokePersistent(object[] args)
        {
            foreach (var p in persistent.ToList())
            {
                if (!p.Key) continue;
                var m = p.Key.GetType().GetMethods().FirstOrDefault(x => x.Name == p.Value && x.GetParameters().Length == (args?.Length ?? 0))
                        ?? p.Key.GetType().GetMethods().FirstOrDefault(x => x.Name == p.Value && x.GetParameters().Length == 0);
                try { m?.Invoke(p.Key, m.GetParameters().Length == 0 ? null : args); }
                catch (System.Reflection.TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }

        internal UnityEventBase CloneEvent(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (var p in persistent) copy.persistent.Add(new KeyValuePair<Object, string>((Object)remap(p.Key), p.Value));
            return copy;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        protected override void ClearRuntime() { calls.Clear(); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction a in calls.ToList())
            {
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { calls.Add(call); }
        protected override void ClearRuntime() { calls.Clear(); }

        public void Invoke(T0 arg)
        {
            InvokePersistent(new object[] { arg });
            foreach (UnityAction<T0> a in calls.ToList())
            {
                try { a(arg); } catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public InputButton button { get; set; }
    }

    public class EventSystem : MonoBehaviour
    {
        static EventSystem cur;
        /// <summary>
        /// With none set, this stub makes a new EventSystem on first read, whereas Unity's current
        /// stays null until an EventSystem is enabled.
        /// </summary>
        public static EventSystem current { get { return cur ?? (cur = new EventSystem()); } set { cur = value; } }
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected, BaseEventData data) { currentSelectedGameObject = selected; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour { public float alpha = 1; }

    public class Animator : Behaviour
    {
        public float speed = 1;
        /// <summary>The state last played; shown by the player.</summary>
        public string state = "";
        public void Play(string stateName) { state = stateName; }
        /// <summary>
        /// The transition time is ignored and the state switches at once, whereas Unity blends over
        /// that time.
        /// </summary>
        public void CrossFade(string stateName, float transition) { state = stateName; }
        public void StopPlayback() { state = ""; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip c) { }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        /// <summary>
        /// This is a plain field, so values outside 0 to 1 are kept, whereas Unity's fillAmount
        /// clamps to that range.
        /// </summary>
        public float fillAmount = 1;
    }

    public class Text : Graphic
    {
        public string text = "";
        public TextAnchor alignment;
    }

    public class Shadow : Behaviour { public Color effectColor; }
    public class Outline : Shadow { }

    public class Selectable : Behaviour
    {
        public bool interactable = true;

        public Image image
        {
            // Adds an Image when the object has none, unlike Unity, whose image gives the target
            // graphic as an Image, or null.
            get { return GetComponent<Image>() ?? gameObject.AddComponent<Image>(); }
        }

        public void Select() { EventSystems.EventSystem.current.SetSelectedGameObject(gameObject); }

        /// <summary>The next active selectable below this one, in hierarchy order.</summary>
        public Selectable FindSelectableOnDown()
        {
            // Here the order is hierarchy order among interactable selectables, whereas Unity
            // picks by navigation settings and position on screen.
            var all = SceneManagement.SceneManager.AllActiveObjects().SelectMany(g => g.components.OfType<Selectable>()).Where(s => s.interactable).ToList();
            int i = all.IndexOf(this);
            return i >= 0 && i + 1 < all.Count ? all[i + 1] : null;
        }
    }

    /// <summary>
    /// Unlike Unity's Button, this one handles no pointer click, so Player.Click calls onClick
    /// itself.
    /// </summary>
    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; private set; } = new ButtonClickedEvent();
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && eventData.button == PointerEventData.InputButton.Left) isOn = !isOn;
        }

        public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged { get; private set; } = new ToggleEvent();
        bool on;

        public bool isOn
        {
            get { return on; }
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
    }

    public class InputField : Selectable, IPointerClickHandler
    {
        public class OnChangeEvent : UnityEvent<string> { }
        public OnChangeEvent onValueChanged { get; private set; } = new OnChangeEvent();
        string value = "";

        public string text
        {
            get { return value; }
            set { string v = value ?? ""; if (this.value == v) return; this.value = v; onValueChanged.Invoke(v); }
        }

        public void ActivateInputField() { Select(); }
        public void OnPointerClick(PointerEventData eventData) { Select(); }
    }

    public class Slider : Selectable
    {
        public float minValue = 0, maxValue = 1;
        float v;
        /// <summary>
        /// Clamps like Unity's, but there is no wholeNumbers rounding and no onValueChanged.
        /// </summary>
        public float value { get { return v; } set { v = Mathf.Clamp(value, minValue, maxValue); } }
    }
}
