// Stand-in for the Unity engine: the Input System package's devices and controls. Two devices:
// a Joystick whose axes x, y, z, rx, ry, rz read the typed line "axis Joystick/<axis> <value>",
// and a Keyboard whose keys read the typed "key", "keydown" and "keyup" lines (Input).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public abstract partial class InputControl
    {
        public string name { get; internal set; }
        public string displayName { get; internal set; }
        public InputDevice device { get; internal set; }
        /// <summary>"/Device/control", as a binding path without the angle brackets.</summary>
        public string path { get { return "/" + device.name + "/" + name; } }
        internal abstract float ReadFloat();
        public override string ToString() { return path; }
    }

    public abstract partial class InputControl<TValue> : InputControl where TValue : struct
    {
        public abstract TValue ReadUnprocessedValue();
    }

    namespace Controls
    {
        public partial class AxisControl : InputControl<float>
        {
            internal Func<float> mSource;
            public override float ReadUnprocessedValue() { return mSource(); }
            internal override float ReadFloat() { return mSource(); }
        }
        public partial class ButtonControl : AxisControl
        {
        }
    }

    public abstract partial class InputDevice : InputControl
    {
        internal readonly List<InputControl> mControls = new List<InputControl>();
        public IReadOnlyList<InputControl> allControls { get { return mControls; } }
        internal override float ReadFloat() { return 0f; }
        protected T Add<T>(string pName, Func<float> pSource) where T : Controls.AxisControl, new()
        {
            var lControl = new T { name = pName, displayName = pName, device = this, mSource = pSource };
            mControls.Add(lControl);
            return lControl;
        }
    }

    public partial class Joystick : InputDevice
    {
        public Joystick()
        {
            name = displayName = "Joystick";
            foreach (var lAxis in new[] { "x", "y", "z", "rx", "ry", "rz" }) Add<Controls.AxisControl>(lAxis, () => Input.GetAxis("Joystick/" + lAxis));
        }
    }

    public partial class Keyboard : InputDevice
    {
        public Keyboard()
        {
            name = displayName = "Keyboard";
            foreach (KeyCode lKey in Enum.GetValues(typeof(KeyCode)))
                if (lKey > KeyCode.None && lKey < KeyCode.Mouse0) Add<Controls.ButtonControl>(char.ToLowerInvariant(lKey.ToString()[0]) + lKey.ToString().Substring(1), () => Input.GetKey(lKey) ? 1f : 0f);
        }
    }

    public static partial class InputSystem
    {
        private static readonly List<InputDevice> sDevices = new List<InputDevice> { new Joystick(), new Keyboard() };
        internal static readonly List<InputAction> sWatched = new List<InputAction>();
        public static IReadOnlyList<InputDevice> devices { get { return sDevices; } }

        /// <summary>The control of a binding path ("&lt;Joystick&gt;/z" or "/Joystick/z"); null when none matches.</summary>
        public static InputControl FindControl(string pPath)
        {
            var lParts = (pPath ?? "").Trim('/').Split('/');
            if (lParts.Length != 2) return null;
            var lDevice = sDevices.FirstOrDefault(d => string.Equals(d.name, lParts[0].Trim('<', '>'), StringComparison.OrdinalIgnoreCase));
            return lDevice?.allControls.FirstOrDefault(c => string.Equals(c.name, lParts[1], StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Once a frame (the engine's step): the actions that have listeners report their performed events.</summary>
        internal static void Update()
        {
            foreach (var lAction in sWatched.ToList()) lAction.Evaluate();
        }
    }
}

namespace UnityEngine.InputSystem.EnhancedTouch
{
    public static partial class EnhancedTouchSupport
    {
        public static bool enabled { get; private set; }
        public static void Enable() { enabled = true; }
    }
}
