/*
 * Abstract base for a station configuration: name, wood type, layout, saw thickness, a WFDivision
 * of buttons and the device bindings, all saved to and read from JSON. The constructor creates ten
 * modifier controllers and routes each one's ON and OFF actions to it. registerController adds
 * controllers per action, merging several controllers into a WFAggregateController. processEvents
 * is the per-frame input path: it handles division events, then joystick and pedal buttons, then
 * axes. Every input goes through onEvent, which finds the binding, checks the binding's modifier
 * is on and calls the action's controller. The trailing classes build JSON describing the expected
 * toggle states of division buttons.
 */
using System;
using System.Collections.Generic;
using Factory.Device;
using Factory.Com;
using Quarevo.Device;
using Quarevo.Logger;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;
using UnityEngine;
using System.Collections;

namespace Factory.Application
{
    // ------------------------------------------------------------------------
    //                               WFSimulatorStation
    // ------------------------------------------------------------------------
    public abstract class WFSimulatorStation : WFJsonableObject
    {
        #region Constants

        /// <summary>
        /// Written under "version" by objectToJson; objectFromJson never reads it back.
        /// </summary>
        private const string C_VERSION = "1.0";

        #endregion

        #region Constructor

        protected WFSimulatorStation(String pName)
        {
            // Here the flag is only stored, saved and loaded.
            mImmutable = false;

            mName = pName;
            // A new station starts as NOT_SPECIFIED, but loading falls back to PINUS_PINASTER
            // instead.
            mWoodType = WFBillonParameters.WFWoodType.NOT_SPECIFIED;
            mLayout = WFLayout.LAYOUT1;
            mSawTickness = 0;
            mDivision = new WFDivision();
            mDeviceBinding = new WFDeviceBindings();

            mModifiers = new Dictionary<WFModifier, WFModifierController>();
            mActionToControllerMap = new Dictionary<WFAction, WFIController>();

            // Each modifier controller receives its own ON and OFF action pair.
            mModifiers.Add(WFModifier.MOD_0_ON, new WFModifierController(WFAction.ACT_MODIFIER_0_ON,WFAction.ACT_MODIFIER_0_OFF));
            mModifiers.Add(WFModifier.MOD_1_ON, new WFModifierController(WFAction.ACT_MODIFIER_1_ON, WFAction.ACT_MODIFIER_1_OFF));
            mModifiers.Add(WFModifier.MOD_2_ON, new WFModifierController(WFAction.ACT_MODIFIER_2_ON, WFAction.ACT_MODIFIER_2_OFF));
            mModifiers.Add(WFModifier.MOD_3_ON, new WFModifierController(WFAction.ACT_MODIFIER_3_ON, WFAction.ACT_MODIFIER_3_OFF));
            mModifiers.Add(WFModifier.MOD_4_ON, new WFModifierController(WFAction.ACT_MODIFIER_4_ON, WFAction.ACT_MODIFIER_4_OFF));
            mModifiers.Add(WFModifier.MOD_5_ON, new WFModifierController(WFAction.ACT_MODIFIER_5_ON, WFAction.ACT_MODIFIER_5_OFF));
            mModifiers.Add(WFModifier.MOD_6_ON, new WFModifierController(WFAction.ACT_MODIFIER_6_ON, WFAction.ACT_MODIFIER_6_OFF));
            mModifiers.Add(WFModifier.MOD_7_ON, new WFModifierController(WFAction.ACT_MODIFIER_7_ON, WFAction.ACT_MODIFIER_7_OFF));
            mModifiers.Add(WFModifier.MOD_8_ON, new WFModifierController(WFAction.ACT_MODIFIER_8_ON, WFAction.ACT_MODIFIER_8_OFF));
            mModifiers.Add(WFModifier.MOD_9_ON, new WFModifierController(WFAction.ACT_MODIFIER_9_ON, WFAction.ACT_MODIFIER_9_OFF));

            // Both the ON and OFF action of modifier n route to the same controller. As a result,
            // registering another controller for either action wraps the modifier controller in an
            // aggregate instead of replacing it.
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_0_ON, mModifiers[WFModifier.MOD_0_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_0_OFF, mModifiers[WFModifier.MOD_0_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_1_ON, mModifiers[WFModifier.MOD_1_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_1_OFF, mModifiers[WFModifier.MOD_1_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_2_ON, mModifiers[WFModifier.MOD_2_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_2_OFF, mModifiers[WFModifier.MOD_2_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_3_ON, mModifiers[WFModifier.MOD_3_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_3_OFF, mModifiers[WFModifier.MOD_3_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_4_ON, mModifiers[WFModifier.MOD_4_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_4_OFF, mModifiers[WFModifier.MOD_4_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_5_ON, mModifiers[WFModifier.MOD_5_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_5_OFF, mModifiers[WFModifier.MOD_5_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_6_ON, mModifiers[WFModifier.MOD_6_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_6_OFF, mModifiers[WFModifier.MOD_6_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_7_ON, mModifiers[WFModifier.MOD_7_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_7_OFF, mModifiers[WFModifier.MOD_7_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_8_ON, mModifiers[WFModifier.MOD_8_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_8_OFF, mModifiers[WFModifier.MOD_8_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_9_ON, mModifiers[WFModifier.MOD_9_ON]);
            mActionToControllerMap.Add(WFAction.ACT_MODIFIER_9_OFF, mModifiers[WFModifier.MOD_9_ON]);
        }

        #endregion

        #region Accessors

        public string getName()
        {
            return mName;
        }

        public void setName(String pName)
        {
            mName = pName;
        }

        public WFBillonParameters.WFWoodType getWoodType()
        {
            // The branches differ only in the log message; the returned value is the same.
            if (mWoodType != WFBillonParameters.WFWoodType.NOT_SPECIFIED)
            {
                MbLogger.LogInfo("Get wood type - Wood type : " + mWoodType);
            }
            else
            {
                MbLogger.LogInfo("Get wood type - Exercise wood type not specified ! " + mWoodType);
            }
            return mWoodType;
        }

        public void SetExerciseWoodType(WFBillonParameters.WFWoodType pExerciseWoodType)
        {
            MbLogger.LogInfo("Set exercise wood type : " + pExerciseWoodType);
            mWoodType = pExerciseWoodType;
        }

        public WFLayout getLayout()
        {
            return mLayout;
        }

        public void setLayout(WFLayout pLayout)
        {
            mLayout = pLayout;
        }
        
        public float getSawTickness()
        {
            return mSawTickness;
        }
        
        /// <summary>
        /// Half the stored thickness, e.g. 4.0 gives 2.0.
        /// </summary>
        public float getHalfSawTickness()
        {
            return mSawTickness / 2.0f;
        }
        
        public void setSawTickness(float pSawTickness)
        {
            mSawTickness = pSawTickness;
        }

        public WFDivision getDivision()
        {
            return mDivision;
        }

        public WFDeviceBindings getDeviceBindings()
        {
            return mDeviceBinding;
        }

        /// <summary>
        /// The first controller for an unmapped action is stored directly. A second one replaces it
        /// with an aggregate holding both, in order, and later ones are appended to that aggregate.
        /// For the modifier actions, the first call already builds an aggregate, because the
        /// constructor mapped those actions.
        /// </summary>
        public void registerController(WFIController pController, WFAction pAction)
        {
            if (mActionToControllerMap.ContainsKey(pAction))
            {
                if(mActionToControllerMap[pAction] is WFAggregateController)
                    (mActionToControllerMap[pAction] as WFAggregateController).addController(pController);
                else
                {
                    MbLogger.LogInfo("Building an agregate controller for action " + pAction);
                    WFAggregateController aggregateController = new WFAggregateController();
                    aggregateController.addController(mActionToControllerMap[pAction]);
                    aggregateController.addController(pController);
                    mActionToControllerMap[pAction] = aggregateController;
                }
            }
            else
                mActionToControllerMap[pAction] = pController;
        }
        
        public enum WFLayout 
        {
            LAYOUT1,
            LAYOUT2
        }

        #endregion

        #region Modifiers

        /// <summary>
        /// Yields the ten modifier controllers lazily, in dictionary enumeration order.
        /// </summary>
        public IEnumerable<WFModifierController> Modifiers
        {
            get
            {
                foreach (KeyValuePair<WFModifier, WFModifierController> mod in mModifiers)
                    yield return mod.Value;
            }
        }

        /// <summary>
        /// Only the keys MOD_0_ON to MOD_9_ON exist; any other id throws KeyNotFoundException.
        /// </summary>
        public WFModifierController getModifier(WFModifier pId)
        {
            return mModifiers[pId];
        }
        
        #endregion

        #region Events

        /// <summary>
        /// Outcome of routing one input through onEvent; CONSUMED means a controller received it.
        /// </summary>
        public enum WFEventResult
        {
            NONE,
            CONSUMED,
            IGNORED_NO_BINDING,
            IGNORED_MODIFIER_UNSET,
            IGNORED_NO_CONTROLLER,
            IGNORED
        }
        
        /// <summary>
        /// Division events arrive as strings. An id or event name that fails to parse becomes
        /// DIV_UI_UNKNOWN or EVT_UNKNOWN, and no button is stored under DIV_UI_UNKNOWN.
        /// </summary>
        public void processEvents(MbInputCache pInput)
        {
            foreach (MbInputCache.MbEventCache evCache in pInput.Events)
            {
                onDivisionEvent(MbEnumTools.FromString<WFDivision.UIId>(evCache.UId, WFDivision.UIId.DIV_UI_UNKNOWN),
                    evCache.Layer,
                    MbEnumTools.FromString<WFEvent>(evCache.Value, WFEvent.EVT_UNKNOWN));
            }

            // Clearing after dispatch stops the same division events from being replayed on the
            // next call.
            pInput.clearEvents();

            // The three devices are used directly by the update calls below, so the input cache is
            // expected to provide each of them.
            MbAJoystick joyR = pInput.getJoystick(WFDeviceId.RIGHT_JOY.ToString());
            MbAJoystick joyL = pInput.getJoystick(WFDeviceId.LEFT_JOY.ToString());
            MbAJoystick pedal = pInput.getJoystick(WFDeviceId.PEDAL_JOY.ToString());

            // All button events go out before any axis event, in the order right joystick, left
            // joystick, pedal.
            onJoystickButtonsUpdate(joyR, mDeviceBinding.JoyRight, WFEventSender.JOY_RIGHT);
            onJoystickButtonsUpdate(joyL, mDeviceBinding.JoyLeft, WFEventSender.JOY_LEFT);
            onPedalButtonsUpdate(pedal, mDeviceBinding.Pedal);

            // The joysticks use their configured dead zones; the pedal axes below use none.
            onJoystickAxisUpdate(joyR, mDeviceBinding.JoyRight, WFEventSender.JOY_RIGHT, WFDeviceOptions.RightJoystickDeadZone);
            onJoystickAxisUpdate(joyL, mDeviceBinding.JoyLeft, WFEventSender.JOY_LEFT, WFDeviceOptions.LeftJoystickDeadZone);
            onPedalAxisUpdate(pedal, mDeviceBinding.Pedal);
        }

        /// <summary>
        /// A division event reaches the bindings only if a button exists at this id and layer and
        /// its onEvent accepts the event. A missing or refusing button gives IGNORED, not
        /// IGNORED_NO_BINDING. The bound action is then sent with value 0 through the
        /// three-argument overload.
        /// </summary>
        protected WFEventResult onDivisionEvent(WFDivision.UIId pUIId, int pLayer, WFEvent pEvent)
        {
            // Send event to button
            WFAbstractButton button = getDivision().getButton(pUIId, pLayer);
            if (button == null)
                return WFEventResult.IGNORED;
            
            if (!button.onEvent(pEvent))
                return WFEventResult.IGNORED;

            // Find binding for button
            WFBindings bindings = getDeviceBindings().Division.getBindings(pUIId, pLayer);
            if (bindings == null)
            // IGNORED_NO_BINDINGS
                return WFEventResult.IGNORED_NO_BINDING;

            return onEvent(pEvent, bindings, WFEventSender.DIVISION);
        }

        /// <summary>
        /// Checks buttons 0 to 8, each with its own down, hold and up events.
        /// </summary>
        protected void onJoystickButtonsUpdate(MbAJoystick pJoy, WFBindings pBindings, WFEventSender pSender)
        {
            onJoystickButtonUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Button.Button0,
                WFEvent.EVT_JOY_BUTTON_0_DOWN,
                WFEvent.EVT_JOY_BUTTON_0_HOLD,
                WFEvent.EVT_JOY_BUTTON_0_UP);
            onJoystickButtonUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Button.Button1,
                WFEvent.EVT_JOY_BUTTON_1_DOWN,
                WFEvent.EVT_JOY_BUTTON_1_HOLD,
                WFEvent.EVT_JOY_BUTTON_1_UP);
            onJoystickButtonUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Button.Button2,
                WFEvent.EVT_JOY_BUTTON_2_DOWN,
                WFEvent.EVT_JOY_BUTTON_2_HOLD,
                WFEvent.EVT_JOY_BUTTON_2_UP);
            onJoystickButtonUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Button.Button3,
                WFEvent.EVT_JOY_BUTTON_3_DOWN,
                WFEvent.EVT_JOY_BUTTON_3_HOLD,
                WFEvent.EVT_JOY_BUTTON_3_UP);
            onJoystickButtonUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Button.Button4,
                WFEvent.EVT_JOY_BUTTON_4_DOWN,
                WFEvent.EVT_JOY_BUTTON_4_HOLD,
                WFEvent.EVT_JOY_BUTTON_4_UP);
            onJoystickButtonUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Button.Button5,
                WFEvent.EVT_JOY_BUTTON_5_DOWN,
                WFEvent.EVT_JOY_BUTTON_5_HOLD,
                WFEvent.EVT_JOY_BUTTON_5_UP);
            onJoystickButtonUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Button.Button6,
                WFEvent.EVT_JOY_BUTTON_6_DOWN,
                WFEvent.EVT_JOY_BUTTON_6_HOLD,
                WFEvent.EVT_JOY_BUTTON_6_UP);
            onJoystickButtonUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Button.Button7,
                WFEvent.EVT_JOY_BUTTON_7_DOWN,
                WFEvent.EVT_JOY_BUTTON_7_HOLD,
                WFEvent.EVT_JOY_BUTTON_7_UP);
            onJoystickButtonUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Button.Button8,
                WFEvent.EVT_JOY_BUTTON_8_DOWN,
                WFEvent.EVT_JOY_BUTTON_8_HOLD,
                WFEvent.EVT_JOY_BUTTON_8_UP);
        }

        protected void onJoystickAxisUpdate(MbAJoystick pJoy, WFBindings pBindings, WFEventSender pSender, float deadZone)
        {
            onJoystickAxisUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Axis.Horizontal,
                WFEvent.EVT_ANALOG_JOY_AXIS_H,
                deadZone);
            onJoystickAxisUpdate(pJoy, pBindings, pSender,
                MbAJoystick.Axis.Vertical,
                WFEvent.EVT_ANALOG_JOY_AXIS_V,
                deadZone);
        }

        protected void onPedalButtonsUpdate(MbAJoystick pJoy, WFBindings pBindings)
        {
            // Pedal button 0 reads a different physical button index on the IMMERSION pedal block
            // than on the other platforms.
            MbAJoystick.Button p0 = WFSimulator.Platform == WFPlatform.IMMERSION ? MbAJoystick.Button.Button3 : MbAJoystick.Button.Button0;
            // Pedal button 1 reads physical Button1 on every platform.
            onJoystickButtonUpdate(pJoy, pBindings, WFEventSender.PEDAL,
                p0,
                WFEvent.EVT_PEDAL_BUTTON_0_DOWN,
                WFEvent.EVT_PEDAL_BUTTON_0_HOLD,
                WFEvent.EVT_PEDAL_BUTTON_0_UP);
            onJoystickButtonUpdate(pJoy, pBindings, WFEventSender.PEDAL,
                MbAJoystick.Button.Button1,
                WFEvent.EVT_PEDAL_BUTTON_1_DOWN,
                WFEvent.EVT_PEDAL_BUTTON_1_HOLD,
                WFEvent.EVT_PEDAL_BUTTON_1_UP);
        }

        /// <summary>
        /// The horizontal axis feeds pedal 0 and the vertical axis feeds pedal 1. With a zero dead
        /// zone, every reading is passed on as it is.
        /// </summary>
        protected void onPedalAxisUpdate(MbAJoystick pJoy, WFBindings pBindings)
        {
            onJoystickAxisUpdate(pJoy, pBindings, WFEventSender.PEDAL,
                MbAJoystick.Axis.Horizontal,
                WFEvent.EVT_ANALOG_PEDAL_0,
                0.0f);
            onJoystickAxisUpdate(pJoy, pBindings, WFEventSender.PEDAL,
                MbAJoystick.Axis.Vertical,
                WFEvent.EVT_ANALOG_PEDAL_1,
                0.0f);
        }

        /// <summary>
        /// The three states are tested independently, so one frame can send more than one event.
        /// Down and hold send value 1; up sends 0.
        /// </summary>
        protected void onJoystickButtonUpdate(MbAJoystick pJoy, WFBindings pBindings, WFEventSender pSender,
            MbAJoystick.Button pButton,
            WFEvent pDownEvent, WFEvent pHoldEvent, WFEvent pUpEvent)
        {
            if (pJoy.isButtonDown(pButton))
                onEvent(pDownEvent, 1, pBindings, pSender);
            if (pJoy.isButtonHold(pButton))
                onEvent(pHoldEvent, 1, pBindings, pSender);
            if (pJoy.isButtonUp(pButton))
                onEvent(pUpEvent, 0, pBindings, pSender);
        }

        /// <summary>
        /// The axis value is sent on every call, even at rest, so controllers keep receiving 0
        /// after release. A reading below the dead zone is forced to 0 but larger readings are not
        /// rescaled: with a dead zone of 0.1, -0.05 becomes 0 while 0.2 stays 0.2.
        /// </summary>
        protected WFEventResult onJoystickAxisUpdate(MbAJoystick pJoy, WFBindings pBindings, WFEventSender pSender,
            MbAJoystick.Axis pAxis,
            WFEvent pAxisEvent,
            float deadZone = 0)
        {
            // Send event to binding
            float value = pJoy.getAxis(pAxis);
            if (Mathf.Abs(value) < deadZone)
                value = 0;
            WFEventResult lSendingResult = onEvent(pAxisEvent, value, pBindings, pSender);
            if (lSendingResult != WFEventResult.CONSUMED)
            {
                // A resting axis that is unbound, or whose modifier is off, is reported as NONE
                // rather than as ignored. Any nonzero ignored reading keeps its reason.
                if (value == 0)
                {
                    if (lSendingResult == WFEventResult.IGNORED_NO_BINDING
                        || lSendingResult == WFEventResult.IGNORED_MODIFIER_UNSET)
                    {
                        lSendingResult = WFEventResult.NONE;
                    }
                }
            }
            return lSendingResult;
        }

        /// <summary>
        /// Sends the event with value 0; division events use this overload.
        /// </summary>
        protected WFEventResult onEvent(WFEvent pEvent, WFBindings pBindings, WFEventSender pSender)
        {
            return onEvent(pEvent, 0.0f, pBindings, pSender);
        }

        protected WFEventResult onEvent(WFEvent pEvent, float pValue, WFBindings pBindings, WFEventSender pSender)
        {
            // The first check is the binding: with none, the event stops here.
            WFBinding binding = pBindings.get(pEvent);
            if (binding == null)
            // IGNORED_NO_BINDING
            return WFEventResult.IGNORED_NO_BINDING;

            // Does button has modifier and is there an activated modifier ?
            WFModifierController modifier = null;
            // A binding whose modifier is not one of the ten keys has no modifier gate. For
            // example, a binding on MOD_3_ON is dropped while modifier 3 reports IsOn false.
            if (mModifiers.ContainsKey(binding.getModifier()))
                modifier = mModifiers[binding.getModifier()];
            if (modifier != null)
            {
                if (!modifier.IsOn())
                // IGNORED_MODIFIER_UNSET
                    return WFEventResult.IGNORED_MODIFIER_UNSET;
            }

            // Route event to action controller
            WFAction action = binding.getAction();
            if (mActionToControllerMap.ContainsKey(action))
            {
                // The controller receives the bound action, not the raw event, along with the
                // value and the sender.
                mActionToControllerMap[action].onEvent(action, pValue, pSender);
                return WFEventResult.CONSUMED;
            }

            // IGNORED_NO_CONTROLLER
            return WFEventResult.IGNORED_NO_CONTROLLER;
        }
        #endregion

        #region Json

        /// <summary>
        /// Wood type and layout are saved as enum names; the division and bindings are nested
        /// through their own toJson.
        /// </summary>
        protected override void objectToJson(JSONClass pJson)
        {
            pJson.Add(TAG_VERSION, new JSONData(C_VERSION));
            pJson.Add(TAG_IMMUTABLE, new JSONData(mImmutable));
            pJson.Add(TAG_NAME, new JSONData(mName));
            pJson.Add(TAG_WOOD_TYPE, new JSONData(mWoodType.ToString()));
            MbLogger.LogInfo("ObjectToJson, wood type is " + mWoodType);
            pJson.Add(TAG_LAYOUT, new JSONData(mLayout.ToString()));
            pJson.Add(TAG_SAW_TICKNESS, new JSONData(mSawTickness));
            pJson.Add(TAG_DIVISION, mDivision.toJson());
            pJson.Add(TAG_DEVICE_BINDING, mDeviceBinding.toJson());
        }

        /// <summary>
        /// Modifiers and the action-to-controller map are not part of the JSON. Loading leaves them
        /// untouched, so registered controllers survive a reload.
        /// </summary>
        protected override void objectFromJson(JSONClass pJson)
        {
            mImmutable = pJson[TAG_IMMUTABLE].AsBool;
            mName = MbValidator.String(pJson[TAG_NAME]);
            mWoodType = MbEnumTools.FromString<WFBillonParameters.WFWoodType>(pJson[TAG_WOOD_TYPE], WFBillonParameters.WFWoodType.PINUS_PINASTER);
            MbLogger.LogInfo("Object from Json, wood type is " + mWoodType);
            // A missing or unknown layout name falls back to LAYOUT1.
            mLayout = MbEnumTools.FromString<WFLayout>(pJson[TAG_LAYOUT], WFLayout.LAYOUT1);
            mSawTickness = pJson[TAG_SAW_TICKNESS].AsFloat;
            mDivision = WFJsonableObject.fromJsonSafe<WFDivision>(pJson[TAG_DIVISION].AsObject);
            mDeviceBinding = WFJsonableObject.fromJsonSafe<WFDeviceBindings>(pJson[TAG_DEVICE_BINDING].AsObject);

            // Fix unset elements
            if (mDivision == null)
                mDivision = new WFDivision();
            if (mDeviceBinding == null)
                mDeviceBinding = new WFDeviceBindings();
        }

        private const string TAG_VERSION = "version";
        private const string TAG_IMMUTABLE = "immutable";
        private const string TAG_NAME = "name";
        private const string TAG_WOOD_TYPE = "woodtype";
        private const string TAG_LAYOUT = "layout";
        private const string TAG_SAW_TICKNESS = "sawtickness";
        private const string TAG_DIVISION = "division";
        private const string TAG_DEVICE_BINDING = "bindings";
        #endregion

        #region Members

        protected bool mImmutable;
        protected WFBillonParameters.WFWoodType mWoodType;
        protected WFLayout mLayout;
        protected float mSawTickness;
        protected WFDivision mDivision;
        protected WFDeviceBindings mDeviceBinding;
        protected string mName;
        protected Dictionary<WFModifier, WFModifierController> mModifiers;
        /// <summary>
        /// Values can be a modifier controller, a controller given to registerController, or a
        /// WFAggregateController combining several.
        /// </summary>
        protected Dictionary<WFAction, WFIController> mActionToControllerMap;
        #endregion
    }
    // ------------------------------------------------------------------------

    public class WFUIToggleButtonState
    {
        /// <summary>
        /// Pairs one division button id with the toggle state expected for it.
        /// </summary>
        public WFDivision.UIId UIId { get; protected set; }
        public WFToggleButton.WFState State { get; protected set; }

        public WFUIToggleButtonState(WFDivision.UIId pUIId, WFToggleButton.WFState pState)
        {
            UIId = pUIId;
            State = pState;
        }

        /// <summary>
        /// Produces {"UIID": id name, "STATE": state name}.
        /// </summary>
        public JSONClass toJson()
        {
            return new JSONClass()
            {
                {
                    "UIID",
                    new JSONData(UIId.ToString())
                },
                {
                    "STATE",
                    new JSONData(State.ToString())
                }
            };
        }
    }

    /// <summary>
    /// Collects expected toggle states for the buttons of one division layer.
    /// </summary>
    public class WFUIDivisionLayerState
    {
        public int Layer { get; protected set; }
        public List<WFUIToggleButtonState> Buttons { get; protected set; }

        /// <summary>
        /// The given list is stored as is, so later add calls append to the caller's list.
        /// </summary>
        public WFUIDivisionLayerState(int pLayer, List<WFUIToggleButtonState> pButtons)
        {
            Layer = pLayer;
            Buttons = pButtons;
        }

        public WFUIDivisionLayerState(int pLayer) : this(pLayer, new List<WFUIToggleButtonState>())
        {
        }

        public void add(WFUIToggleButtonState pButton)
        {
            Buttons.Add(pButton);
        }
        
        /// <summary>
        /// Asks the division bindings which ids on this layer are bound to any of the given
        /// actions. Each id found is added as STATE_ON when pExpectedState is true, or STATE_OFF
        /// otherwise.
        /// </summary>
        public void addFromBindings(WFDeviceBindings.WFDivisionBindings pDivisionBindings, bool pExpectedState, params WFAction[] pActions)
        {
            List<WFDivision.UIId> uiIds = pDivisionBindings.getUIIds(Layer, pActions);
            if (uiIds.Count > 0)
            {
                foreach (WFDivision.UIId uiId in uiIds)
                {
                    add(new WFUIToggleButtonState(uiId, pExpectedState ? WFToggleButton.WFState.STATE_ON : WFToggleButton.WFState.STATE_OFF));
                }
            }

        }    
        
        /// <summary>
        /// Produces {"LAYER": index, "BUTTONS": [button states in insertion order]}.
        /// </summary>
        public JSONClass toJson()
        {
            JSONClass ret = new JSONClass();
            ret["LAYER"] = new JSONData(Layer);
            JSONArray buttons = new JSONArray();
            foreach (WFUIToggleButtonState button in Buttons)
            {
                buttons.Add(button.toJson());
            }
            ret["BUTTONS"] = buttons;

            return ret;
        }
    }
    
    /// <summary>
    /// Groups the per-layer states; toJson emits them as an array in the order they were added.
    /// </summary>
    public class WFUIDivisionState
    {
        public List<WFUIDivisionLayerState> Layers { get; protected set; }
        
        public WFUIDivisionState(List<WFUIDivisionLayerState> pLayers)
        {
            Layers = pLayers;
        }
        
        public WFUIDivisionState() : this(new List<WFUIDivisionLayerState>())
        {
        }

        public void add(WFUIDivisionLayerState pLayer)
        {
            Layers.Add(pLayer);
        }

        public JSONArray toJson()
        {
            JSONArray ret = new JSONArray();

            foreach(WFUIDivisionLayerState layer in Layers)
            {
                ret.Add(layer.toJson());
            }

            return ret;
        }
    }
}
