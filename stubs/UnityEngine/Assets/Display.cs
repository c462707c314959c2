// Stand-in for the Unity engine: the displays. One display, the main one; nothing is drawn: each
// holds whether it is active.
namespace UnityEngine
{
    public partial class Display
    {
        public static Display[] displays { get; } = { new Display { active = true } };
        public bool active { get; private set; }
        public void Activate() { active = true; }
        public void SetRenderingResolution(int pWidth, int pHeight) { }
    }
}
