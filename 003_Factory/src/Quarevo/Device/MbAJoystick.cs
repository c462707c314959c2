/*
 * Defines the shared joystick contract: two axes, ten numbered buttons plus a ButtonAny wildcard,
 * and four device slots plus a JoystickAny slot. Subclasses answer per-button down, hold and up
 * queries and axis reads. The base class builds lists of pressed buttons and a text description on
 * top of those queries. Every instance carries a slot mapping, a name, a UId, an active flag and
 * two axis-inversion flags, which MbJoystick applies when it reads an axis.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Quarevo.Device {
    public abstract class MbAJoystick {
        public enum Axis {
            Horizontal,
            Vertical
        }

        public enum Button {
            Button0,
            Button1,
            Button2,
            Button3,
            Button4,
            Button5,
            Button6,
            Button7,
            Button8,
            Button9,
            ButtonAny
        }

        public enum Joystick {
            Joystick1,
            Joystick2,
            Joystick3,
            Joystick4,
            JoystickAny
        }

        /// <summary>
        /// Starts true. MbJoystick and MbJoystickEmulator read this field directly and return false
        /// or 0 while it is off, so overriding isActive alone does not change what they report.
        /// </summary>
        protected bool mIsActive;

        public Joystick Mapping { get; protected set; }

        public string Name { get; protected set; }

        public string UId { get; protected set; }

        public bool InvertHorizontalAxis { get; set; }

        public bool InvertVerticalAxis { get; set; }

        protected MbAJoystick(Joystick pDeviceMapping, string pDeviceName, string pDeviceUId) {
            Mapping = pDeviceMapping;
            Name = pDeviceName;
            UId = pDeviceUId;
            mIsActive = true;
            InvertHorizontalAxis = false;
            InvertVerticalAxis = false;
        }

        /// <summary>
        /// Gets a fresh UId from MbUtilities.NewGuid, so two devices built with the same mapping
        /// and name can still be told apart by UId.
        /// </summary>
        public MbAJoystick(Joystick pDeviceMapping, string pDeviceName)
            : this(pDeviceMapping, pDeviceName, MbUtilities.NewGuid()) {
        }

        /// <summary>
        /// Example: a Joystick1 device named Pad with selector F1 gives Joystick1 [uid='…'
        /// name='Pad' active='ON' selector='F1']. The selector part is left out when getSelector
        /// returns KeyCode.None, and an inactive device shows *off*.
        /// </summary>
        public string toString() {
            return $"{Mapping} [uid='{UId}' name='{Name}' active='{(isActive() ? "ON" : "*off*")}'" + (getSelector() == KeyCode.None ? string.Empty : $" selector='{getSelector()}'") + "]";
        }

        public virtual bool isEmulated() {
            return false;
        }

        public virtual KeyCode getSelector() {
            return KeyCode.None;
        }

        public virtual bool isActive() {
            return mIsActive;
        }

        public virtual void setActive(bool pIsActive) {
            mIsActive = pIsActive;
        }

        public abstract bool isButtonHold(Button pButtonId);

        public abstract bool isButtonDown(Button pButtonId);

        public abstract bool isButtonUp(Button pButtonId);

        /// <summary>
        /// Calls isButtonHold once for each numbered button and skips ButtonAny, so the wildcard
        /// never appears in the result. An empty array means no button is held.
        /// </summary>
        public virtual Button[] getButtonsHold() {
            List<Button> buttons = new List<Button>();

            foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                if ((button != Button.ButtonAny) && isButtonHold(button)) {
                    buttons.Add(button);
                }
            }

            return buttons.ToArray();
        }

        /// <summary>
        /// On MbJoystickCache a down or up query clears the flag it reports. Two calls to this
        /// method in a row therefore return the pressed buttons once and then an empty array;
        /// getButtonsUp behaves the same way.
        /// </summary>
        public virtual Button[] getButtonsDown() {
            List<Button> buttons = new List<Button>();

            foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                if ((button != Button.ButtonAny) && isButtonDown(button)) {
                    buttons.Add(button);
                }
            }

            return buttons.ToArray();
        }

        public virtual Button[] getButtonsUp() {
            List<Button> buttons = new List<Button>();

            foreach (Button button in System.Enum.GetValues(typeof(Button))) {
                if ((button != Button.ButtonAny) && isButtonUp(button)) {
                    buttons.Add(button);
                }
            }

            return buttons.ToArray();
        }

        public abstract float getAxis(Axis pAxisId);
    }
}
