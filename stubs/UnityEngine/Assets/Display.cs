// Stand-in for the Unity engine: the displays. One display, the main one; nothing is drawn: each
// holds whether it is active and the size it renders at.
namespace UnityEngine
{
    public partial class Display
    {
        public static Display[] displays { get; } = { new Display { active = true } };
        public bool active { get; private set; }
        public int renderingWidth { get; private set; } = Screen.width;
        public int renderingHeight { get; private set; } = Screen.height;
        public void Activate() { active = true; }
        public void SetRenderingResolution(int pWidth, int pHeight) { renderingWidth = pWidth; renderingHeight = pHeight; }
    }
}
