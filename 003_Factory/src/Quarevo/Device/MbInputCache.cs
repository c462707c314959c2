/*
 * Stores one snapshot of input: per-key state flags, per-joystick button flags with axis values,
 * and a list of events, all of which can be written to and read from a JSON string. The syncKey,
 * syncJoystick and syncDivisionEvent methods fill the snapshot from live Unity Input or from a
 * device. The getKey and getJoystick methods hand out entries whose down and up flags are cleared
 * as they are read. Keys and joysticks are replaced on each sync, while events accumulate until
 * clearEvents or a load from JSON.
 */
using UnityEngine;
using System.Collections.Generic;
using Quarevo.Tools;
using Quarevo.Logger;

namespace Quarevo.Device {
    public class MbInputCache {
        #region Members
        private static readonly int S_NONE = 0;

        /// <summary>
        /// Each key or button state is a three-bit group: down is 1 (bit 0), hold is 2 (bit 1) and
        /// up is 4 (bit 2).
        /// </summary>
        private static readonly int S_KEY_DOWN = 1 << 0;

        private static readonly int S_KEY_HOLD = 1 << 1;

        private static readonly int S_KEY_UP = 1 << 2;

        /// <summary>
        /// Bits per button inside MbJoystickCache.Buttons. Button n uses bits 3n to 3n+2, so
        /// Button9 ends at bit 29 and all ten buttons fit in one int.
        /// </summary>
        private static readonly int S_QUANTITY = 3;

        /// <summary>
        /// Bit offsets within a three-bit group; for example, 1 &lt;&lt; S_DOWN_DECAL equals
        /// S_KEY_DOWN.
        /// </summary>
        private static readonly int S_DOWN_DECAL = 0;

        private static readonly int S_HOLD_DECAL = 1;

        private static readonly int S_UP_DECAL = 2;

        private Dictionary<KeyCode, MbKeyCache> mKeys;

        /// <summary>
        /// Keyed by the UId passed to syncJoystick or getJoystick, which need not be the device's
        /// own UId.
        /// </summary>
        private Dictionary<string, MbJoystickCache> mJoysticks;

        /// <summary>
        /// Kept in arrival order. Duplicate events are not merged.
        /// </summary>
        private List<MbEventCache> mEvents;
        #endregion

        #region Interface

        public MbInputCache() {
            mKeys = new Dictionary<KeyCode, MbKeyCache>();
            mJoysticks = new Dictionary<string, MbJoystickCache>();
            mEvents = new List<MbEventCache>();
        }

        /// <summary>
        /// Empties all three stores. fromJsonString calls it so that a load replaces the cache
        /// instead of merging into it.
        /// </summary>
        protected void clear() {
            mKeys.Clear();
            mEvents.Clear();
            mJoysticks.Clear();
        }

        public void clearEvents() {
            mEvents.Clear();
        }

        /// <summary>
        /// Writes KEYS, JOYS and EVENTS arrays, each element built by the entry's toJSonObject, in
        /// the layout fromJsonString reads back. Key and joystick order follows dictionary
        /// enumeration.
        /// </summary>
        public string toJsonString() {
            JSONClass rootObj = new JSONClass();

            JSONArray jsonKeys = new JSONArray();

            foreach (MbKeyCache key in Keys) {
                JSONClass jsonObj = new JSONClass();

                key.toJSonObject(jsonObj);

                jsonKeys.Add(jsonObj);
            }

            rootObj["KEYS"] = jsonKeys;

            JSONArray jsonJoys = new JSONArray();

            foreach (MbJoystickCache joy in Joysticks) {
                JSONClass jsonObj = new JSONClass();

                joy.toJSonObject(jsonObj);

                jsonJoys.Add(jsonObj);
            }

            rootObj["JOYS"] = jsonJoys;

            JSONArray jsonEvents = new JSONArray();

            foreach (MbEventCache ev in Events) {
                JSONClass jsonObj = new JSONClass();

                ev.toJSonObject(jsonObj);

                jsonEvents.Add(jsonObj);
            }

            rootObj["EVENTS"] = jsonEvents;

            return rootObj.ToString();
        }

        /// <summary>
        /// Because clear runs first, a string that fails to parse leaves the cache empty. An
        /// exception part-way through leaves only the entries read before it.
        /// </summary>
        public void fromJsonString(string pJsonString) {
            clear();

            try {
                // If the root is not a JSON object, this cast throws and the catch below logs the
                // failure.
                JSONClass rootClass = (JSONClass)JSON.Parse(pJsonString);

                if (rootClass == null) {
                    MbLogger.LogError($"MbInputCache.fromJsonString : fail to parse string '{pJsonString}'");
                }
                else {
                    JSONArray jsonKeys = rootClass["KEYS"].AsArray;

                    // A section for which AsArray yields null is skipped, leaving that store
                    // empty.
                    if (jsonKeys != null) {
                        foreach (JSONClass jsonObj in jsonKeys) {
                            MbKeyCache key = MbKeyCache.fromJSonObject(jsonObj);

                            // Dictionary.Add throws on a repeated key code. The catch then ends
                            // the whole load, so later keys, joysticks and events are not read.
                            mKeys.Add(key.Code, key);
                        }
                    }

                    JSONArray jsonJoys = rootClass["JOYS"].AsArray;

                    if (jsonJoys != null) {
                        foreach (JSONClass jsonObj in jsonJoys) {
                            MbJoystickCache joy = MbJoystickCache.fromJSonObject(jsonObj);

                            // A repeated UId ends the load the same way a repeated key code does.
                            mJoysticks.Add(joy.UId, joy);
                        }
                    }

                    JSONArray jsonEvents = rootClass["EVENTS"].AsArray;

                    if (jsonEvents != null) {
                        foreach (JSONClass jsonObj in jsonEvents) {
                            MbEventCache ev = MbEventCache.fromJSonObject(jsonObj);

                            mEvents.Add(ev);
                        }
                    }
                }
            }
            catch (System.Exception e) {
                MbLogger.LogError($"MbInputCache.fromJsonString : exception '{e}'");
            }
        }
        #endregion

        #region Accessors
        /// <summary>
        /// Yields values lazily from the live dictionary. Calling getKey or syncKey while
        /// enumerating can add or replace entries, and that makes the enumeration throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerable<MbKeyCache> Keys {
            get {
                foreach (KeyValuePair<KeyCode, MbKeyCache> pair in mKeys) {
                    yield return pair.Value;
                }
            }
        }

        public IEnumerable<MbEventCache> Events {
            get { return mEvents; }
        }

        public IEnumerable<MbJoystickCache> Joysticks {
            get {
                foreach (KeyValuePair<string, MbJoystickCache> pair in mJoysticks) {
                    yield return pair.Value;
                }
            }
        }

        public bool hasKey(KeyCode pCode) {
            return mKeys.ContainsKey(pCode);
        }

        /// <summary>
        /// Never returns null. An unknown code gets an empty entry with no flags, which is stored
        /// and later serialized, so this query also adds keys to the cache.
        /// </summary>
        public MbKeyCache getKey(KeyCode pCode) {
            if (!mKeys.ContainsKey(pCode)) {
                mKeys.Add(pCode, new MbKeyCache(pCode));
            }

            return mKeys[pCode];
        }

        public bool hasJoystick(string pUId) {
            return mJoysticks.ContainsKey(pUId);
        }

        /// <summary>
        /// Also creates a placeholder, named DummyJoyCache, in the first free slot. Example: with
        /// Joystick1 and Joystick3 cached, the new entry gets Joystick2.
        /// </summary>
        public MbJoystickCache getJoystick(string pUId) {
            if (!mJoysticks.ContainsKey(pUId)) {
                mJoysticks.Add(pUId, new MbJoystickCache(getUnusedJoystickMapping(), "DummyJoyCache", pUId));
            }

            return mJoysticks[pUId];
        }

        /// <summary>
        /// Walks the enum in declaration order, with JoystickAny included. JoystickAny is also the
        /// fallback when every slot is in use.
        /// </summary>
        private MbAJoystick.Joystick getUnusedJoystickMapping() {
            foreach (MbAJoystick.Joystick mapping in System.Enum.GetValues(typeof(MbAJoystick.Joystick))) {
                if (!hasJoystickByMapping(mapping)) {
                    return mapping;
                }
            }

            return MbAJoystick.Joystick.JoystickAny;
        }

        private bool hasJoystickByMapping(MbAJoystick.Joystick pMapping) {
            foreach (MbJoystickCache joy in Joysticks) {
                if (joy.Mapping == pMapping) {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Syncronization
        /// <summary>
        /// Builds a fresh entry from this frame's Unity Input and overwrites the old one, so flags
        /// cleared by earlier reads come back only if Input still reports them. Example: a key
        /// pressed this frame gets down and hold, giving 3.
        /// </summary>
        public void syncKey(KeyCode pKeyCode) {
            MbKeyCache keyCache = new MbKeyCache(pKeyCode);

            if (Input.GetKeyDown(pKeyCode)) {
                keyCache.States |= S_KEY_DOWN;
            }

            if (Input.GetKey(pKeyCode)) {
                keyCache.States |= S_KEY_HOLD;
            }

            if (Input.GetKeyUp(pKeyCode)) {
                keyCache.States |= S_KEY_UP;
            }

            if (!mKeys.ContainsKey(pKeyCode)) {
                mKeys.Add(pKeyCode, keyCache);
            }
            else {
                mKeys[pKeyCode] = keyCache;
            }
        }

        /// <summary>
        /// Appends without checking for duplicates.
        /// </summary>
        public void syncDivisionEvent(string pUId, int pLayer, string pValue) {
            mEvents.Add(new MbEventCache(pUId, pLayer, pValue));
        }

        /// <summary>
        /// A null device passes a null UId. The other overload returns before it uses that UId.
        /// </summary>
        public void syncJoystick(MbAJoystick pJoystick) {
            syncJoystick(pJoystick?.UId, pJoystick);
        }

        /// <summary>
        /// The cache key comes from pUId rather than the device's UId. The cached copy keeps the
        /// device's mapping and name.
        /// </summary>
        public void syncJoystick(string pUId, MbAJoystick pJoystick) {
            if (pJoystick == null) {
                return;
            }

            MbJoystickCache joyCache = new MbJoystickCache(pJoystick.Mapping, pJoystick.Name, pUId);

            foreach (MbAJoystick.Button button in System.Enum.GetValues(typeof(MbAJoystick.Button))) {
                if (button != MbAJoystick.Button.ButtonAny) {
                    // Example: Button3 gives an offset of 9, so a held Button3 sets bit 10, which
                    // has the value 1024.
                    int buttonDecal = (int)button * S_QUANTITY;

                    int buttonStates = S_NONE;

                    // Reads go through the device's virtual queries, so an inactive MbJoystick or
                    // emulator adds no flags. If pJoystick is itself an MbJoystickCache, these
                    // reads clear the down and up flags in that source.
                    if (pJoystick.isButtonDown(button)) {
                        buttonStates |= S_KEY_DOWN;
                    }

                    if (pJoystick.isButtonHold(button)) {
                        buttonStates |= S_KEY_HOLD;
                    }

                    if (pJoystick.isButtonUp(button)) {
                        buttonStates |= S_KEY_UP;
                    }

                    // The group is built at bits 0 to 2 first and shifted into place afterwards,
                    // so the same masks work for every button.
                    buttonStates <<= buttonDecal;

                    joyCache.Buttons |= buttonStates;
                }
            }

            joyCache.AxisH = pJoystick.getAxis(MbAJoystick.Axis.Horizontal);
            joyCache.AxisV = pJoystick.getAxis(MbAJoystick.Axis.Vertical);

            if (!mJoysticks.ContainsKey(pUId)) {
                mJoysticks.Add(pUId, joyCache);
            }
            else {
                mJoysticks[pUId] = joyCache;
            }
        }
        #endregion

        #region InnerClasses
        /// <summary>
        /// Flags of one keyboard key at the time syncKey ran, using the three-bit layout.
        /// </summary>
        public class MbKeyCache {
            public KeyCode Code { get; protected set; }

            public int States { get; set; }

            public MbKeyCache(KeyCode pCode) {
                Code = pCode;
                States = S_NONE;
            }

            /// <summary>
            /// Down and up are consumed: the first call that finds the flag clears it and returns
            /// true, and later calls return false until the next syncKey. Hold stays set.
            /// </summary>
            public bool isKeyDown() {
                return isKeyState(S_DOWN_DECAL, true);
            }

            public bool isKeyHold() {
                return isKeyState(S_HOLD_DECAL, false);
            }

            public bool isKeyUp() {
                return isKeyState(S_UP_DECAL, true);
            }

            /// <summary>
            /// pStateId is the bit offset within the group, not a mask.
            /// </summary>
            protected bool isKeyState(int pStateId, bool pForget) {
                int stateDecal = pStateId;

                if ((States & (1 << stateDecal)) > 0) {
                    if (pForget) {
                        States &= ~(1 << stateDecal);
                    }

                    return true;
                }
                else {
                    return false;
                }
            }

            public void toJSonObject(JSONClass pObject) {
                pObject["CODE"] = Code.ToString();
                pObject["STATES"] = new JSONData(States);
            }

            /// <summary>
            /// Reads the code through MbEnumTools.FromString, with KeyCode.None as the default, and
            /// restores the flag bits as stored. Flags already consumed before saving stay cleared
            /// after loading.
            /// </summary>
            public static MbKeyCache fromJSonObject(JSONClass pObject) {
                KeyCode code = MbEnumTools.FromString((string)pObject["CODE"], KeyCode.None);

                return new MbKeyCache(code) { States = pObject["STATES"].AsInt };
            }
        }

        /// <summary>
        /// Snapshot joystick that answers queries from stored bits and axis values instead of live
        /// input. It inherits the active flag, but its queries never check it.
        /// </summary>
        public class MbJoystickCache : MbAJoystick {
            public int Buttons { get; set; }

            public float AxisH { get; set; }

            public float AxisV { get; set; }

            public MbJoystickCache(Joystick pDeviceMapping, string pDeviceName, string pDeviceUId) : base(pDeviceMapping, pDeviceName, pDeviceUId) {
                Buttons = S_NONE;
                AxisH = 0.0f;
                AxisV = 0.0f;
            }

            public override bool isButtonDown(Button pButtonId) {
                return isButtonState(pButtonId, S_DOWN_DECAL, true);
            }

            public override bool isButtonHold(Button pButtonId) {
                return isButtonState(pButtonId, S_HOLD_DECAL, false);
            }

            public override bool isButtonUp(Button pButtonId) {
                return isButtonState(pButtonId, S_UP_DECAL, true);
            }

            /// <summary>
            /// For ButtonAny, the loop stops at the first button that matches, so with pForget set
            /// only that button's flag is cleared. Example: with Button1 and Button4 both down,
            /// isButtonDown(ButtonAny) clears Button1's bit and leaves Button4's.
            /// </summary>
            protected bool isButtonState(Button pButtonId, int pStateId, bool pForget) {
                if (pButtonId != Button.ButtonAny) {
                    // Example: the up flag of Button2 is at offset 2*3+2 = 8, which is the mask
                    // 256.
                    int buttonStateDecal = ((int)pButtonId) * S_QUANTITY;
                    buttonStateDecal += pStateId;

                    if ((Buttons & (1 << buttonStateDecal)) > 0) {
                        if (pForget) {
                            Buttons &= ~(1 << buttonStateDecal);
                        }

                        return true;
                    }
                    else {
                        return false;
                    }
                }
                else {
                    foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                        if ((button != Button.ButtonAny) && isButtonState(button, pStateId, pForget)) {
                            return true;
                        }
                    }

                    return false;
                }
            }

            /// <summary>
            /// Returns the stored values as captured, already inverted if the source device
            /// inverted them. This object's own invert flags are not applied.
            /// </summary>
            public override float getAxis(Axis pAxisId) {
                if (pAxisId == Axis.Horizontal) {
                    return AxisH;
                }
                else if (pAxisId == Axis.Vertical) {
                    return AxisV;
                }
                else {
                    return 0.0f;
                }
            }

            public void toJSonObject(JSONClass pObject) {
                pObject["MAP"] = Mapping.ToString();
                pObject["NAME"] = Name;
                pObject["UID"] = UId;
                pObject["BUTTONS"] = new JSONData(Buttons);
                pObject["AXISH"] = new JSONData(AxisH);
                pObject["AXISV"] = new JSONData(AxisV);
            }

            /// <summary>
            /// Mapping falls back to JoystickAny through MbEnumTools.FromString. The invert flags
            /// are not stored, so they return as false after loading.
            /// </summary>
            public static MbJoystickCache fromJSonObject(JSONClass pObject) {
                Joystick mapping = MbEnumTools.FromString((string)pObject["MAP"], Joystick.JoystickAny);
                string name = (string)pObject["NAME"];
                string uid = (string)pObject["UID"];

                return new MbJoystickCache(mapping, name, uid) { Buttons = pObject["BUTTONS"].AsInt, AxisH = pObject["AXISH"].AsFloat, AxisV = pObject["AXISV"].AsFloat };
            }
        }

        /// <summary>
        /// One event with a UId, an integer layer and a string value, stored exactly as it was
        /// given to syncDivisionEvent.
        /// </summary>
        public class MbEventCache {
            public string UId { get; protected set; }

            public int Layer { get; protected set; }

            public string Value { get; protected set; }

            public MbEventCache(string pUId, int pLayer, string pValue) {
                UId = pUId;
                Layer = pLayer;
                Value = pValue;
            }

            public void toJSonObject(JSONClass pObject) {
                pObject["UID"] = UId;
                pObject["LAY"] = new JSONData(Layer);
                pObject["VAL"] = Value;
            }

            public static MbEventCache fromJSonObject(JSONClass pObject) {
                return new MbEventCache((string)pObject["UID"], pObject["LAY"].AsInt, (string)pObject["VAL"]);
            }
        }
        #endregion
    }
}
