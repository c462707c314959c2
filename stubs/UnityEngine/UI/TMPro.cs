// Stand-in for the Unity engine: the TextMeshPro package (texts, input fields, dropdowns) holding their state.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
    public enum TextAlignmentOptions { TopLeft = 257, Top = 258, TopRight = 260, Left = 513, Center = 514, Right = 516, BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, Justified = 520 }
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Underline = 4, UpperCase = 16 }
    public enum TextOverflowModes { Overflow, Ellipsis, Masking, Truncate, ScrollRect, Page, Linked }
    public partial class TMP_FontAsset : ScriptableObject { }
    public partial class TMP_SpriteAsset : ScriptableObject { }

    public partial class TMP_Text : MaskableGraphic
    {
        private string mText = "";
        public virtual string text { get { return mText; } set { mText = value ?? ""; } }
        public void SetText(string pText) { text = pText; }
        public void SetText(string pFormat, float pArg0) { text = string.Format(pFormat.Replace("{0}", "{0:0.##}"), pArg0); }
        public float fontSize { get; set; } = 36f;
        public bool enableAutoSizing { get; set; }
        public FontStyles fontStyle { get; set; }
        public TMP_FontAsset font { get; set; }
        public TextAlignmentOptions alignment { get; set; }
        public TextOverflowModes overflowMode { get; set; }
        public bool richText { get; set; } = true;
        public bool enableWordWrapping { get; set; } = true;
        public int maxVisibleCharacters { get; set; } = 99999;
        public float preferredWidth { get { return mText.Length * fontSize * 0.5f; } }
        public float preferredHeight { get { return fontSize; } }
        public Color faceColor { get { return color; } set { color = value; } }
        public void ForceMeshUpdate() { }
    }
    public partial class TextMeshProUGUI : TMP_Text { }
    public partial class TextMeshPro : TMP_Text { }

    public partial class TMP_InputField : Selectable
    {
        [Serializable] public partial class SubmitEvent : UnityEvent<string> { }
        [Serializable] public partial class OnChangeEvent : UnityEvent<string> { }
        private string mText = "";
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public TMP_Text textComponent { get; set; }
        public string text { get { return mText; } set { if (mText == value) return; mText = value ?? ""; onValueChanged.Invoke(mText); } }
        public void SetTextWithoutNotify(string pText) { mText = pText ?? ""; }
        public void ActivateInputField() { }
        public void DeactivateInputField() { }
    }

    public partial class TMP_Dropdown : Selectable
    {
        [Serializable] public partial class DropdownEvent : UnityEvent<int> { }
        public partial class OptionData { public string text { get; set; } public Sprite image { get; set; } public OptionData() { } public OptionData(string pText) { text = pText; } public OptionData(string pText, Sprite pImage) { text = pText; image = pImage; } }
        private int mValue;
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
        public List<OptionData> options { get; set; } = new List<OptionData>();
        public TMP_Text captionText { get; set; }
        public int value { get { return mValue; } set { if (mValue == value) return; mValue = value; RefreshShownValue(); onValueChanged.Invoke(value); } }
        public void SetValueWithoutNotify(int pValue) { mValue = pValue; RefreshShownValue(); }
        public void AddOptions(List<string> pOptions) { foreach (var o in pOptions) options.Add(new OptionData(o)); }
        public void AddOptions(List<OptionData> pOptions) { options.AddRange(pOptions); }
        public void ClearOptions() { options.Clear(); mValue = 0; }
        public void RefreshShownValue() { if (captionText != null && mValue >= 0 && mValue < options.Count) captionText.text = options[mValue].text; }
    }
}
