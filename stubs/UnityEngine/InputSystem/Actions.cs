// Stand-in for the Unity engine: the Input System package's actions. An action reads the controls
// of its bindings (the override path when one is set) through their processors ("invert",
// "scale(factor=..)", "clamp(min=..,max=..)", "normalize(min=..,max=..,zero=..)") and keeps the
// value of largest size; an asset saves and loads its binding overrides as JSON.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    public partial struct InputBinding
    {
        /// <summary>
        /// The groups argument is ignored in this stub, unlike Unity, which keeps it in the
        /// binding's groups.
        /// </summary>
        public InputBinding(string pPath, string pAction = null, string pGroups = null, string pProcessors = null) : this() { path = pPath; action = pAction; processors = pProcessors; }
        public Guid id { get; set; }
        public string name { get; set; }
        public string action { get; set; }
        public string path { get; set; }
        public string processors { get; set; }
        public string overridePath { get; set; }
        public string overrideProcessors { get; set; }
        public string effectivePath { get { return overridePath ?? path; } }
        public string effectiveProcessors { get { return overrideProcessors ?? processors; } }
    }

    public partial class InputAction
    {
        internal readonly List<InputBinding> mBindings = new List<InputBinding>();
        private Action<CallbackContext> mPerformed;
        private float mLastValue;

        /// <summary>
        /// The interactions argument is ignored here, and so also through AddAction, unlike Unity,
        /// which applies the named interactions to decide when the action is performed.
        /// </summary>
        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null, string interactions = null, string processors = null)
        {
            this.name = name; this.type = type;
            if (binding != null) mBindings.Add(new InputBinding(binding, name, null, processors));
        }
        public string name { get; private set; }
        public InputActionType type { get; private set; }
        public InputActionMap actionMap { get; internal set; }
        public IReadOnlyList<InputBinding> bindings { get { return mBindings; } }
        public override string ToString() { return (actionMap != null ? actionMap.name + "/" : "") + name; }

        public event Action<CallbackContext> performed
        {
            // Subscribing alone adds the action to InputSystem.sWatched, unlike Unity, where an
            // action raises performed only once it has been enabled.
            add { mPerformed += value; if (!InputSystem.sWatched.Contains(this)) InputSystem.sWatched.Add(this); }
            remove { mPerformed -= value; }
        }

        /// <summary>
        /// Always reads one float, so any TValue other than float makes the unboxing cast throw
        /// InvalidCastException, unlike Unity, which reads values such as Vector2 from sticks or
        /// composite bindings.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct { return (TValue)(object)ReadFloat(); }

        private float ReadFloat()
        {
            float lValue = 0f;
            foreach (var lBinding in mBindings)
            {
                var lControl = InputSystem.FindControl(lBinding.effectivePath);
                float v = lControl == null ? 0f : Process(lControl.ReadFloat(), lBinding.effectiveProcessors);
                if (Mathf.Abs(v) > Mathf.Abs(lValue)) lValue = v;
            }
            return lValue;
        }

        /// <summary>A button is performed when pressed past 0.5; a value each time it changes to a value other than zero.</summary>
        internal void Evaluate()
        {
            float lValue = ReadFloat(), lLast = mLastValue;
            mLastValue = lValue;
            bool lPerformed = type == InputActionType.Button ? Mathf.Abs(lValue) >= 0.5f && Mathf.Abs(lLast) < 0.5f : lValue != lLast && lValue != 0f;
            if (!lPerformed || mPerformed == null) return;
            foreach (Action<CallbackContext> lHandler in mPerformed.GetInvocationList())
            {
                try { lHandler(new CallbackContext { action = this }); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        public void ApplyBindingOverride(int bindingIndex, string path) { var b = mBindings[bindingIndex]; b.overridePath = path; mBindings[bindingIndex] = b; }
        /// <summary>Sets the binding's override path and override processors to those of the given binding.</summary>
        public void ApplyBindingOverride(int bindingIndex, InputBinding bindingOverride)
        {
            var b = mBindings[bindingIndex];
            b.overridePath = bindingOverride.overridePath; b.overrideProcessors = bindingOverride.overrideProcessors;
            mBindings[bindingIndex] = b;
        }
        public void RemoveAllBindingOverrides() { for (int i = 0; i < mBindings.Count; i++) ApplyBindingOverride(i, new InputBinding()); }

        internal static float Process(float pValue, string pProcessors)
        {
            foreach (Match m in Regex.Matches(pProcessors ?? "", @"(\w+)(?:\(([^)]*)\))?"))
            {
                var lArgs = m.Groups[2].Value.Split(',').Where(a => a.Contains("=")).ToDictionary(a => a.Split('=')[0].Trim(), a => float.Parse(a.Split('=')[1], CultureInfo.InvariantCulture));
                float Arg(string k, float d) { return lArgs.TryGetValue(k, out var x) ? x : d; }
                float lMin = Arg("min", 0f), lMax = Arg("max", 1f), lZero = Arg("zero", 0f);
                switch (m.Groups[1].Value)
                {
                    case "invert": pValue = -pValue; break;
                    case "scale": pValue *= Arg("factor", 1f); break;
                    case "clamp": pValue = Mathf.Clamp(pValue, lMin, lMax); break;
                    // [min, max] to [0, 1]; when zero is above min, to [-1, 1] with zero at 0.
                    case "normalize": pValue = lZero <= lMin ? (pValue - lMin) / (lMax - lMin) : pValue < lZero ? (pValue - lZero) / (lZero - lMin) : (pValue - lZero) / (lMax - lZero); break;
                }
            }
            return pValue;
        }

        public partial struct CallbackContext
        {
            public InputAction action { get; internal set; }
        }
    }

    public partial class InputActionMap
    {
        internal readonly List<InputAction> mActions = new List<InputAction>();
        public InputActionMap(string name = null) { this.name = name; }
        public string name { get; private set; }
        public InputActionAsset asset { get; internal set; }
        public IReadOnlyList<InputAction> actions { get { return mActions; } }
        public InputAction FindAction(string pName) { return mActions.FirstOrDefault(a => a.name == pName); }

        public InputAction AddAction(string name, InputActionType type = InputActionType.Value, string binding = null, string interactions = null, string processors = null)
        {
            var lAction = new InputAction(name, type, binding, interactions, processors) { actionMap = this };
            for (int i = 0; i < lAction.mBindings.Count; i++)
            {
                // A binding's id stays the same from one start to the next, as the asset file keeps it.
                var b = lAction.mBindings[i];
                b.id = new Guid(System.Security.Cryptography.MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(this.name + "/" + name + "/" + i)));
                lAction.mBindings[i] = b;
            }
            mActions.Add(lAction);
            return lAction;
        }
    }

    public partial class InputActionAsset : ScriptableObject
    {
        private readonly List<InputActionMap> mMaps = new List<InputActionMap>();
        public InputActionMap AddActionMap(string pName) { var m = new InputActionMap(pName) { asset = this }; mMaps.Add(m); return m; }
        /// <summary>An action by "Map/Action" or by its name alone.</summary>
        public InputAction FindAction(string pName)
        {
            return mMaps.SelectMany(m => m.actions).FirstOrDefault(a => a.ToString() == pName || a.name == pName);
        }
        public void RemoveAllBindingOverrides() { foreach (var a in mMaps.SelectMany(m => m.actions)) a.RemoveAllBindingOverrides(); }

        /// <summary>{"bindings":[{"action":"Map/Action","id":"..","path":"..","interactions":"","processors":".."}]}, one entry per binding with an override.</summary>
        public string SaveBindingOverridesAsJson()
        {
            // The interactions field is always written empty, unlike Unity, which writes the
            // binding's override interactions; LoadBindingOverridesFromJson likewise never reads
            // it back.
            var lEntries = new List<string>();
            foreach (var a in mMaps.SelectMany(m => m.actions))
                foreach (var b in a.bindings.Where(b => b.overridePath != null || b.overrideProcessors != null))
                    lEntries.Add($"{{\"action\":\"{a}\",\"id\":\"{b.id}\",\"path\":\"{b.overridePath}\",\"interactions\":\"\",\"processors\":\"{b.overrideProcessors}\"}}");
            return "{\"bindings\":[" + string.Join(",", lEntries) + "]}";
        }

        public void LoadBindingOverridesFromJson(string json, bool removeExisting = true)
        {
            if (removeExisting) RemoveAllBindingOverrides();
            foreach (Match lEntry in Regex.Matches(json ?? "", @"\{([^{}]*)\}"))
            {
                var lFields = Regex.Matches(lEntry.Groups[1].Value, "\"(\\w+)\"\\s*:\\s*\"([^\"]*)\"").Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
                var lAction = FindAction(lFields.TryGetValue("action", out var n) ? n : "");
                int i = lAction == null ? -1 : lAction.mBindings.FindIndex(b => lFields.TryGetValue("id", out var id) && b.id.ToString() == id);
                if (i < 0) continue;
                string lPath = lFields.TryGetValue("path", out var p) && p != "" ? p : null, lProcessors = lFields.TryGetValue("processors", out var q) && q != "" ? q : null;
                lAction.ApplyBindingOverride(i, new InputBinding { overridePath = lPath, overrideProcessors = lProcessors });
            }
        }
    }

    public partial class InputActionReference : ScriptableObject
    {
        public InputAction action { get; private set; }
        public void Set(InputAction pAction) { action = pAction; name = pAction?.ToString(); }
        public static InputActionReference Create(InputAction pAction) { var r = CreateInstance<InputActionReference>(); r.Set(pAction); return r; }
    }
}
