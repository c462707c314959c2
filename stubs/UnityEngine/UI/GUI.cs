// Stand-in for the Unity engine: the immediate-mode GUI, GUITexture and TextMesh. Nothing is drawn:
// the components hold their state.
namespace UnityEngine
{
    public partial class GUIStyleState { public Color textColor { get; set; } = Color.black; }
    public partial class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public static partial class GUI
    {
        public static Color color { get; set; } = Color.white;
        public static int depth { get; set; }
        /// <summary>
        /// Both calls ignore their arguments here and may be made from anywhere. Unity accepts GUI
        /// calls only during OnGUI and throws an ArgumentException elsewhere.
        /// </summary>
        public static void Label(Rect pPosition, string pText, GUIStyle pStyle) { }
        public static void DrawTexture(Rect pPosition, Texture pImage) { }
    }

    public partial class GUIElement : Behaviour { }
    public partial class GUITexture : GUIElement
    {
        public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture { get; set; }
    }

    public partial class TextMesh : Component
    {
        public string text { get; set; } = "";
        public Color color { get; set; } = Color.white;
        public int fontSize { get; set; }
        public FontStyle fontStyle { get; set; }
        public TextAnchor anchor { get; set; }
        public float characterSize { get; set; } = 1f;
        public Font font { get; set; }
    }
}
