// Stand-in for the Coherent UI renderer (an HTML renderer for Unity), not a renderer: nothing is
// drawn. CoherentUISystem is the component that the renderer needs in the scene; it holds nothing
// here. MouseEventData is a mouse event that the code hands to a view.
using UnityEngine;

// In the global namespace, as the callers name it without Coherent.UI.
public partial class CoherentUISystem : MonoBehaviour
{
}

namespace Coherent.UI
{
    public partial class MouseEventData
    {
        public enum EventType { MouseMove, MouseDown, MouseUp }
        public enum MouseButton { NoButton, Left, Middle, Right }

        public int X { get; set; }
        public int Y { get; set; }
        public EventType Type { get; set; }
        public MouseButton Button { get; set; }

        public override string ToString() { return Type + " " + Button + " " + X + " " + Y; }
    }
}
