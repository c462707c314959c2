// Stand-in for the Unity engine: what the trainer's GUI uses beyond the rest of the stand-in.
// The joysticks plugged in are set by the host (none by default); each one's buttons are the keys
// JoystickNButtonM, pressed as the other keys are.

namespace UnityEngine
{
    public static partial class Input
    {
        /// <summary>Host hook: the names of the joysticks plugged in, as GetJoystickNames gives them.</summary>
        public static string[] JoystickNames = new string[0];
    }
}
