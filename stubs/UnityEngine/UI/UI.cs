// Stand-in for the Unity engine: the uGUI package (UnityEngine.UI) and Canvas.
// Nothing is drawn; texts, images, buttons and sliders hold their state, and a typed line
// "click Name" clicks the object of that name (EventSystems).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
    }
    public partial class MaskableGraphic : Graphic { }

    public partial class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }
    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Sprite sprite { get; set; }
        public Type type { get; set; }
    }

    [Serializable]
    public partial struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color selectedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
        /// <summary>
        /// Every state is white in this stub. Unity's default dims the highlighted, selected and
        /// pressed states and greys out the disabled one.
        /// </summary>
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white, disabledColor = Color.white, colorMultiplier = 1f, fadeDuration = 0.1f }; } }
    }

    public partial class Selectable : UIBehaviour, IPointerClickHandler
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public virtual void Select() { EventSystem.current?.SetSelectedGameObject(gameObject); }
        public virtual void OnPointerClick(PointerEventData pEventData) { }
        public bool IsInteractable() { return interactable && isActiveAndEnabled; }
    }
    public partial class Button : Selectable
    {
        [Serializable] public partial class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public override void OnPointerClick(PointerEventData pEventData) { if (IsInteractable()) onClick.Invoke(); }
    }
    public partial class Slider : Selectable
    {
        [Serializable] public partial class SliderEvent : UnityEvent<float> { }
        private float mValue;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        /// <summary>
        /// Changing minValue, maxValue or wholeNumbers does not re-clamp the current value here.
        /// Unity's Slider re-applies them to the value as soon as they change.
        /// </summary>
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public float value
        {
            get { return mValue; }
            set { var v = Mathf.Clamp(value, minValue, maxValue); if (wholeNumbers) v = Mathf.Round(v); if (v == mValue) return; mValue = v; onValueChanged.Invoke(v); }
        }
    }
    public partial class ScrollRect : UIBehaviour
    {
        public Vector2 normalizedPosition { get; set; }
    }

    public static partial class LayoutRebuilder
    {
        /// <summary>
        /// Both ignore their argument in this stub. Unity rebuilds the layout under that transform
        /// at once, or marks it for the next rebuild.
        /// </summary>
        public static void ForceRebuildLayoutImmediate(RectTransform pLayoutRoot) { }
        public static void MarkLayoutForRebuild(RectTransform pRect) { }
    }
}

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public partial class Font : Object { public Material material { get; set; } }
}

namespace UnityEngine.EventSystems
{
    public partial class UIBehaviour : MonoBehaviour { public virtual bool IsActive() { return isActiveAndEnabled; } }
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public partial class BaseEventData { public BaseEventData(EventSystem pEventSystem) { } }
    public partial class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem pEventSystem) : base(pEventSystem) { }
        public GameObject pointerPress { get; set; }
    }

    public partial class EventSystem : UIBehaviour
    {
        private static EventSystem sCurrent;
        public static EventSystem current { get { return sCurrent ? sCurrent : (sCurrent = FindObjectOfType<EventSystem>()); } set { sCurrent = value; } }
        public GameObject currentSelectedGameObject { get; private set; }
        /// <summary>
        /// Only the property changes here. Unity also sends deselect and select events to the old
        /// and new objects.
        /// </summary>
        public void SetSelectedGameObject(GameObject pObject) { currentSelectedGameObject = pObject; }

        /// <summary>A person's click on the active object of this name (typed "click Name").</summary>
        internal static bool Click(string pName)
        {
            var lObject = GameObject.Find(pName);
            if (lObject == null) return false;
            foreach (var lHandler in lObject.GetComponents<IPointerClickHandler>()) lHandler.OnPointerClick(new PointerEventData(current) { pointerPress = lObject });
            return true;
        }
    }
}
