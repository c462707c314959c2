// Stand-in for the Unity engine: the immediate-mode GUI, GUITexture and TextMesh. Nothing is drawn:
// GUI calls keep what was last drawn, the components hold their state.
namespace UnityEngine
{
    public partial class GUIStyleState { public Color textColor { get; set; } = Color.black; public Texture2D background { get; set; } }
    public partial class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public bool wordWrap { get; set; }
        public bool richText { get; set; }
        public Font font { get; set; }
    }
    public partial class GUIContent { public string text { get; set; } public GUIContent() { } public GUIContent(string pText) { text = pText; } }

    public static partial class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        /// <summary>The text of the last label drawn (what a person would read on screen).</summary>
        public static string LastLabel { get; private set; }
        public static void Label(Rect pPosition, string pText) { LastLabel = pText; }
        public static void Label(Rect pPosition, string pText, GUIStyle pStyle) { LastLabel = pText; }
        public static void DrawTexture(Rect pPosition, Texture pImage) { }
        public static void DrawTexture(Rect pPosition, Texture pImage, ScaleMode pScaleMode) { }
        public static void DrawTexture(Rect pPosition, Texture pImage, ScaleMode pScaleMode, bool pAlphaBlend) { }
    }
    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public partial class GUIElement : Behaviour { }
    public partial class GUITexture : GUIElement
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture { get; set; }
        public Rect pixelInset { get; set; }
    }

    public enum TextAlignment { Left, Center, Right }
    public partial class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor anchor { get; set; }
        public TextAlignment alignment { get; set; }
        public float characterSize { get; set; } = 1f;
        public float lineSpacing { get; set; } = 1f;
        public float offsetZ { get; set; }
        public bool richText { get; set; } = true;
        public Font font { get; set; }
    }
}
