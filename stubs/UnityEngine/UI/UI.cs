// Stand-in for the Unity engine: the uGUI package (UnityEngine.UI), Canvas and CanvasGroup.
// Nothing is drawn; texts, images, buttons, toggles and sliders hold their state, and a typed line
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
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public int targetDisplay { get; set; }
        public float scaleFactor { get; set; } = 1f;
        public bool overrideSorting { get; set; }
        public static void ForceUpdateCanvases() { }
    }
    public partial class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
    public partial class CanvasRenderer : Component { }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public partial class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public virtual Material material { get; set; }
        public bool raycastTarget { get; set; } = true;
        public RectTransform rectTransform { get { return transform as RectTransform; } }
        public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
        public void CrossFadeAlpha(float pAlpha, float pDuration, bool pIgnoreTimeScale) { var c = color; c.a = pAlpha; color = c; }
        public void CrossFadeColor(Color pColor, float pDuration, bool pIgnoreTimeScale, bool pUseAlpha) { color = pColor; }
        public virtual void SetAllDirty() { }
        public virtual void SetVerticesDirty() { }
    }
    public partial class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public partial class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
        public Font font { get; set; }
        public FontStyle fontStyle { get; set; }
        public UnityEngine.TextAnchor alignment { get; set; }
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
    }
    public partial class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite { get; set; }
        public Sprite overrideSprite { get; set; }
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
        public void SetNativeSize() { }
    }
    public partial class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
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
        public static ColorBlock defaultColorBlock { get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = Color.white, selectedColor = Color.white, disabledColor = Color.white, colorMultiplier = 1f, fadeDuration = 0.1f }; } }
    }
    public partial struct Navigation { public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 } public Mode mode { get; set; } }

    public partial class Selectable : UIBehaviour, IPointerClickHandler
    {
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;
        public Graphic targetGraphic { get; set; }
        public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
        public Navigation navigation { get; set; }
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
    public partial class Toggle : Selectable
    {
        [Serializable] public partial class ToggleEvent : UnityEvent<bool> { }
        private bool mIsOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public ToggleGroup group { get; set; }
        public Graphic graphic { get; set; }
        public bool isOn { get { return mIsOn; } set { if (mIsOn == value) return; mIsOn = value; onValueChanged.Invoke(value); } }
        public void SetIsOnWithoutNotify(bool pValue) { mIsOn = pValue; }
        public override void OnPointerClick(PointerEventData pEventData) { if (IsInteractable()) isOn = !isOn; }
    }
    public partial class ToggleGroup : UIBehaviour { public bool allowSwitchOff { get; set; } }
    public partial class Slider : Selectable
    {
        [Serializable] public partial class SliderEvent : UnityEvent<float> { }
        private float mValue;
        public SliderEvent onValueChanged { get; set; } = new SliderEvent();
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1f;
        public bool wholeNumbers { get; set; }
        public float normalizedValue { get { return Mathf.InverseLerp(minValue, maxValue, value); } set { this.value = Mathf.Lerp(minValue, maxValue, value); } }
        public float value
        {
            get { return mValue; }
            set { var v = Mathf.Clamp(value, minValue, maxValue); if (wholeNumbers) v = Mathf.Round(v); if (v == mValue) return; mValue = v; onValueChanged.Invoke(v); }
        }
        public void SetValueWithoutNotify(float pValue) { mValue = Mathf.Clamp(pValue, minValue, maxValue); }
    }
    public partial class Scrollbar : Selectable { public float value { get; set; } public float size { get; set; } }
    public partial class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public Vector2 normalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
        public float horizontalNormalizedPosition { get; set; }
    }
    public partial class Mask : UIBehaviour { }
    public partial class RectMask2D : UIBehaviour { }
    public partial class LayoutElement : UIBehaviour { public float preferredWidth { get; set; } public float preferredHeight { get; set; } public bool ignoreLayout { get; set; } }
    public partial class HorizontalOrVerticalLayoutGroup : UIBehaviour { public float spacing { get; set; } }
    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup { }
    public partial class GridLayoutGroup : UIBehaviour { public Vector2 cellSize { get; set; } }
    public partial class ContentSizeFitter : UIBehaviour { }
    public partial class CanvasScaler : UIBehaviour { public Vector2 referenceResolution { get; set; } }
    public partial class GraphicRaycaster : UIBehaviour { }

    public static partial class LayoutRebuilder
    {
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
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData eventData); }
    public interface IDeselectHandler : IEventSystemHandler { void OnDeselect(BaseEventData eventData); }
    public interface ISubmitHandler : IEventSystemHandler { void OnSubmit(BaseEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }

    public partial class BaseEventData { public BaseEventData(EventSystem pEventSystem) { } public GameObject selectedObject { get; set; } }
    public partial class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }
        public PointerEventData(EventSystem pEventSystem) : base(pEventSystem) { }
        public Vector2 position { get; set; }
        public InputButton button { get; set; }
        public GameObject pointerPress { get; set; }
    }

    public partial class EventSystem : UIBehaviour
    {
        private static EventSystem sCurrent;
        public static EventSystem current { get { return sCurrent ? sCurrent : (sCurrent = FindObjectOfType<EventSystem>()); } set { sCurrent = value; } }
        public GameObject currentSelectedGameObject { get; private set; }
        public GameObject firstSelectedGameObject { get; set; }
        public bool sendNavigationEvents { get; set; } = true;
        public void SetSelectedGameObject(GameObject pObject) { currentSelectedGameObject = pObject; }
        public bool IsPointerOverGameObject() { return false; }

        /// <summary>A person's click on the active object of this name (typed "click Name").</summary>
        internal static bool Click(string pName)
        {
            var lObject = GameObject.Find(pName);
            if (lObject == null) return false;
            foreach (var lHandler in lObject.GetComponents<IPointerClickHandler>()) lHandler.OnPointerClick(new PointerEventData(current) { pointerPress = lObject });
            return true;
        }
    }
    public partial class StandaloneInputModule : UIBehaviour { }
}
