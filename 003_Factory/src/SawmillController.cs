/*
 * Drives the sawmill's animated parts (cart, slabber, doll heads and claws, turners and half-moon
 * conveyors) from player input and state flags, and moves the log between cut configurations. Each
 * frame Update pushes doll and conveyor state to their animators and integrates cart velocity from
 * input. Head moves run as coroutines (UpdateHeadPos, DisengageHeadPos, RotateLog) that coordinate
 * through _waitTransition, and the claw coroutines wait on that flag before moving. Even config
 * indices require the slabber and trigger a log rotation. Player mistakes are reported to
 * GameManager as error sound, warning and error count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SawmillController : MonoBehaviour
{
    [Header("Config")]
    [SerializeField] private Animator _cartAnimator;
    [SerializeField] private Animator _slabberAnimator;

    [SerializeField] private string _cartPosParam = "CartPos";
    [SerializeField] private string _slabberEngageParam = "Engaged";

    [SerializeField] private List<Animator> _dollsAnimators = new List<Animator>();
    [SerializeField] private string _headPos = "HeadPos";
    [SerializeField] private string _armRotation = "ArmRotation";
    [SerializeField] private string _claw = "Claw";

    [SerializeField] private List<Animator> _turnerAnimators = new List<Animator>();
    [SerializeField] private string _turnerEngageParam = "Engaged";

    [SerializeField] private List<Animator> _conveyorsAnimators = new List<Animator>();
    [SerializeField] private string _halfMoonOpenParam = "Open";

    [Header("Cart config")]
    [Range(0f, 5f)]
    [SerializeField] private float _cartDamping = .1f;
    [SerializeField] private float _cartAcceleration = .1f;
    /// <summary>
    /// Input is scaled by this value to get the target velocity in track units per second; with
    /// input 1 and the default 0.005, the cart needs 200 seconds to cross the 0..1 track once it is
    /// at full speed.
    /// </summary>
    [SerializeField] private float _cartMaximumVelocity = .005f;

    [Header("Wood log configs")]
    [SerializeField] private List<LogCutConfig> _cutConfigs = new List<LogCutConfig>();

    [Header("Controllers")]
    [SerializeField] public bool _slabberEngaged = false;
    [SerializeField] private bool _tryOpenHalfMoon = false;
    [Range(0f, 1f)]
    [SerializeField] private float _headPosValue = 0f;

    [SerializeField] private LogCutConfig _cutConfigsDisengaged;
    [SerializeField] private LogCutConfig _cutConfigsSlabber;

    [SerializeField] private float _cartPositionReset = 0.5f;
    [SerializeField] private CuttableWoodLog _cuttableWoodLog;
    [SerializeField] private BoxCollider _billonTriggerBox;

    [SerializeField] private float _rotationSpeed = 1f;
    [SerializeField] private float _clawsSpeed = 1f;
    [SerializeField] private float _machineEngageSpeed = 1f;
    [SerializeField] private MovableWoodLog movableWoodLog;

    /// <summary>
    /// Starting config index, restored by ResetMachine; SetCutConfig ignores a request for the
    /// index already set.
    /// </summary>
    private int _currentCutConf = 7;

    private bool _canMove = true;

    private int _cartPosParamID;
    private int _slabbedEngageParamId;
    private int _headPosParamID;
    private int _armRotationParamID;
    private int _clawParamID;
    private int _turnerParamID;
    private int _halfMoonParamID;

    public bool slabberEngaged { get => _slabberEngaged; }

    [Range(-1f, 1f)]
    [SerializeField] private float _cartInputAxisDebug = 0f;
    [Range(0f, 1f)]
    [SerializeField] private float _ArmRotationDebug = 0f;
    [SerializeField] private bool _turnerDebug = false;

    private float _cartVelocity = 0f;
    [SerializeField] private float _cartPosition = 0f;
    private float _clawsPos = 0f;

    private bool _clawsHitLog = false;
    private bool _halfMoonOpen = false;
    [SerializeField] private bool _waitTransition = false;
    private bool _hasWood = false;

    [SerializeField] private bool _canMoveSlabber = false;

    private Coroutine _clawsRoutine;
    private Coroutine _UpdateCoroutine;
    private Coroutine _DisengageCoroutine;

    private bool isDissengaged;

    private UnityEngine.Events.UnityEvent _onSawReStartCut = new UnityEngine.Events.UnityEvent();

    public float cartVelocity { get => _cartVelocity; }
    /// <summary>
    /// Written by TriggerClaws; stops the claws from lowering any further.
    /// </summary>
    public bool clawsHitLog { get => _clawsHitLog; set => _clawsHitLog = value; }
    public UnityEngine.Events.UnityEvent onSawReStartCut { get => _onSawReStartCut; }

    private void Start()
    {
        // Parameter names are hashed once here, so the per-frame animator calls use the int IDs.
        _cartPosParamID = Animator.StringToHash(_cartPosParam);
        _slabbedEngageParamId = Animator.StringToHash(_slabberEngageParam);
        _headPosParamID = Animator.StringToHash(_headPos);
        _armRotationParamID = Animator.StringToHash(_armRotation);
        _clawParamID = Animator.StringToHash(_claw);
        _turnerParamID = Animator.StringToHash(_turnerEngageParam);
        _halfMoonParamID = Animator.StringToHash(_halfMoonOpenParam);

        // _hasWood is cleared when the log finishes cutting and set again when it resets; MoveCart
        // checks it before re-engaging the machine.
        _cuttableWoodLog.onCutComplete.AddListener(WoodLogCut);
        _cuttableWoodLog.onCutReset.AddListener(WoodLogReset);
    }

    private void WoodLogCut()
    {
        _hasWood = false;
    }

    private void WoodLogReset()
    {
        _hasWood = true;
    }

    private void UpdateHeadPosAnim()
    {
        for (int i = 0; i < _dollsAnimators.Count; i++)
        {
            _dollsAnimators[i].SetFloat(_headPosParamID, _headPosValue);
        }
    }

    /// <summary>
    /// Arm rotation and turner state come from the debug fields, so they are driven only from the
    /// inspector.
    /// </summary>
    private void UpdateDolls()
    {
        for (int i = 0; i < _dollsAnimators.Count; i++)
        {
            _dollsAnimators[i].SetFloat(_headPosParamID, _headPosValue);
            _dollsAnimators[i].SetFloat(_armRotationParamID, _ArmRotationDebug);
            _dollsAnimators[i].SetFloat(_clawParamID, _clawsPos);
        }

        for (int i = 0; i < _turnerAnimators.Count; i++)
        {
            _turnerAnimators[i].SetBool(_turnerParamID, _turnerDebug);
        }
    }

    private void MoveCart(float delta)
    {
        // The cart is frozen while the half-moon is open or movement is disabled.
        if (_halfMoonOpen || !_canMove)
        {
            return;
        }

        var targetVelocity = _cartMaximumVelocity * delta;

        // The cart clip starts when the cart is almost still and the requested speed is above
        // 0.01, and ends when both are below that threshold.
        if(Mathf.Abs(_cartVelocity) < 0.01f && Mathf.Abs(targetVelocity) > 0.01f)
        {
            GameManager.instance.StartCartClip();
        }
        else if(Mathf.Abs(targetVelocity) < 0.01f && Mathf.Abs(_cartVelocity) < 0.01f)
        {
            GameManager.instance.EndCartClip();
        }

        // Velocity moves toward the target at a clamped rate: acceleration when speeding up in the
        // target's direction, damping when slowing. Example: with target 0.005, velocity 0,
        // acceleration 0.1 and deltaTime 0.02, each step adds 0.002, giving 0.002, then 0.004,
        // then 0.005 after Min caps it.
        if (targetVelocity > 0)
        {
            if (_cartVelocity < targetVelocity)
            {
                _cartVelocity = Mathf.Min(_cartVelocity + _cartAcceleration * Time.deltaTime, targetVelocity);
            }
            else if (_cartVelocity > targetVelocity)
            {
                _cartVelocity = Mathf.Max(_cartVelocity - _cartDamping * Time.deltaTime, targetVelocity);
            }
        }
        else if (targetVelocity < 0)
        {
            if (_cartVelocity > targetVelocity)
            {
                _cartVelocity = Mathf.Max(_cartVelocity - _cartAcceleration * Time.deltaTime, targetVelocity);
            }
            else if (_cartVelocity < targetVelocity)
            {
                _cartVelocity = Mathf.Min(_cartVelocity + _cartDamping * Time.deltaTime, targetVelocity);
            }
        }
        else if (_cartVelocity > 0)
        {
            _cartVelocity = Mathf.Max(_cartVelocity - _cartDamping * Time.deltaTime, targetVelocity);
        }
        else
        {
            _cartVelocity = Mathf.Min(_cartVelocity + _cartDamping * Time.deltaTime, targetVelocity);
        }

        // Position is kept in 0..1, which is the range the cart animator parameter takes.
        _cartPosition = Mathf.Clamp01(_cartPosition + _cartVelocity * Time.deltaTime);

        // Once a disengaged machine's cart comes back to or below _cartPositionReset (default 0.5)
        // while a log is still loaded, the machine re-engages on its own.
        if (_cartPosition <= _cartPositionReset && isDissengaged && _hasWood)
        {
            ReEngageMachine();
        }

        // At either end the velocity is zeroed so the cart does not keep pushing against the
        // clamp.
        if (_cartPosition >= 1f || _cartPosition <= 0f)
        {
            _cartVelocity = 0f;
        }

        _cartAnimator.SetFloat(_cartPosParamID, _cartPosition);
    }

    private float GetCartMoveInput()
    {
        // The input is negated, so a positive delta from InputsManager moves the cart toward 0.
        return -InputsManager.Instance.GetCartTranslationDelta();
    }

    private void HandleHalfMoon()
    {
        // The request stays pending until the cart and head are both exactly at 0. Exact zero is
        // reachable because Clamp01, MoveTowards and RotateLog all land on 0 exactly. The
        // half-moon is closed only through CloseHalfMoon.
        if (_tryOpenHalfMoon && _cartPosition == 0f && _headPosValue == 0f)
        {
            _tryOpenHalfMoon = false;
            _halfMoonOpen = true;
        }

        for (int i = 0; i < _conveyorsAnimators.Count; i++)
        {
            _conveyorsAnimators[i].SetBool(_halfMoonParamID, _halfMoonOpen);
        }
    }

    /// <summary>
    /// Prepares for a new log: marks wood present, requests the half-moon, re-enables the trigger
    /// box, locks the slabber until the claws grip, and raises the claws.
    /// </summary>
    public void AskForSupply()
    {
        _hasWood = true;
        _tryOpenHalfMoon = true;
        _billonTriggerBox.enabled = true;
        _canMoveSlabber = false;
        RiseClawsToTop();
    }

    public void CloseHalfMoon()
    {
        _halfMoonOpen = false;
    }

    public void RiseClawsToTop()
    {
        // Only one claw coroutine runs at a time; a new request replaces the one already running.
        if (_clawsRoutine != null)
            StopCoroutine(_clawsRoutine);

        _clawsRoutine = StartCoroutine(__RiseClawsToTop());
    }

    private System.Collections.IEnumerator __RiseClawsToTop()
    {
        // Claws wait until any head transition finishes before moving.
        while (_waitTransition)
        {
            yield return null;
        }

        GameManager.instance.StartClaws(true);
        while (_clawsPos > 0f)
        {
            _clawsPos -= Time.deltaTime * _clawsSpeed;
            yield return null;
        }

        _clawsRoutine = null;
    }

    [ContextMenu("Lower Claws")]
    public void LowerClawsToHit()
    {
        if (_clawsRoutine != null)
            StopCoroutine(_clawsRoutine);

        _clawsRoutine = StartCoroutine(__LowerClawsToHit());
    }

    private System.Collections.IEnumerator __LowerClawsToHit()
    {
        while (_waitTransition)
        {
            yield return null;
        }

        // Lowers until fully down (1) or until TriggerClaws reports contact. It then unlocks the
        // slabber, which EngageSlabber and DisengageSlabber require.
        while (_clawsPos < 1f && !_clawsHitLog)
        {
            _clawsPos += Time.deltaTime * _clawsSpeed;
            yield return null;
        }

        GameManager.instance.StartClaws(false);
        _clawsRoutine = null;
        _canMoveSlabber = true;
    }

    private System.Collections.IEnumerator UpdateHeadPos()
    {
       var wait = new WaitForEndOfFrame();
        LogCutConfig config = new LogCutConfig();
        // On an even index with the slabber engaged, the next entry is used. Example: index 2 with
        // the slabber on uses config 3, and with it off uses config 2. An even index therefore
        // needs an entry after it.
        if (_currentCutConf % 2 == 0 && slabberEngaged)
        {
            config = _cutConfigs[_currentCutConf + 1];
        }
        else
        {
            config = _cutConfigs[_currentCutConf];
        }

        // Holding _waitTransition makes the claw and DisengageHeadPos coroutines wait until the
        // head arrives.
        _waitTransition = true;
        GameManager.instance.StartMachineClip();
        while (_headPosValue != config.headPos)
        {
            // MoveTowards lands exactly on the target, so the != loop ends.
            _headPosValue = Mathf.MoveTowards(_headPosValue, config.headPos, Time.deltaTime * _machineEngageSpeed);
            UpdateHeadPosAnim();
            yield return wait;
        }

        _waitTransition = false;
        _headPosValue = config.headPos;
        UpdateHeadPosAnim();
        GameManager.instance.EndMachineClip();

    }

    private System.Collections.IEnumerator DisengageHeadPos()
    {
        var wait = new WaitForEndOfFrame();
        LogCutConfig config = new LogCutConfig();
        config = _cutConfigsDisengaged;

        GameManager.instance.StartMachineClip();
        // Waits for any running head transition, then moves the head to the disengaged config.
        // This coroutine does not raise _waitTransition itself, but clears it at the end.
        while (_waitTransition)
        {
            yield return null;
        }

        while (_headPosValue != config.headPos)
        {
            _headPosValue = Mathf.MoveTowards(_headPosValue, config.headPos, Time.deltaTime * _machineEngageSpeed);
            UpdateHeadPosAnim();
            yield return wait;
        }
        GameManager.instance.EndMachineClip();
        _waitTransition = false;
        _headPosValue = config.headPos;
        UpdateHeadPosAnim();
    }

    public void DisengageMachine()
    {
        if (_DisengageCoroutine != null)
            StopCoroutine(_DisengageCoroutine);

        _DisengageCoroutine = StartCoroutine(DisengageHeadPos());
        // The flag blocks EngageSlabber and lets MoveCart re-engage the machine once the cart
        // returns.
        isDissengaged = true;
    }

    /// <summary>
    /// Order matters. DisengageSlabber only acts while _canMoveSlabber is true, so that flag is set
    /// first. DisengageSlabber starts its own UpdateHeadPos, and the final restart makes the head
    /// settle on the config for the now-disengaged slabber.
    /// </summary>
    public void ReEngageMachine()
    {
        isDissengaged = false;
        _canMoveSlabber = true;

        if (_DisengageCoroutine != null)
        {
            StopCoroutine(_DisengageCoroutine);
            _DisengageCoroutine = null;
        }

        if (slabberEngaged) DisengageSlabber();

        if (_UpdateCoroutine != null)
            StopCoroutine(_UpdateCoroutine);

        _UpdateCoroutine = StartCoroutine(UpdateHeadPos());
    }

    public void EngageSlabber()
    {
        // The slabber engages only after the claws have gripped, while the machine is engaged, and
        // on an even config. Any other attempt counts as an error.
        if (_canMoveSlabber && !isDissengaged)
        {
            if (IsSlabberRequired())
            {
                _slabberEngaged = true;
                _slabberAnimator.SetBool(_slabbedEngageParamId, _slabberEngaged);

                if (_UpdateCoroutine != null)
                    StopCoroutine(_UpdateCoroutine);

                _UpdateCoroutine = StartCoroutine(UpdateHeadPos());
            }
            else
            {
                GameManager.instance.PlayError();
                GameManager.instance.TriggerWarning();
                GameManager.instance.IncreaseErrors();
            }
        }
        else
        {
            GameManager.instance.PlayError();
            GameManager.instance.TriggerWarning();
            GameManager.instance.IncreaseErrors();
        }
    }

    private bool IsSlabberRequired()
    {
        if (_currentCutConf % 2 == 0)
        {
            return true;
        }
        return false;
    }

    public void DisengageSlabber()
    {
        // Disengaging also re-enables cart movement; it is refused as an error while the slabber
        // is locked.
        if (_canMoveSlabber)
        {
            _slabberEngaged = false;
            _slabberAnimator.SetBool(_slabbedEngageParamId, _slabberEngaged);

            if (_UpdateCoroutine != null)
                StopCoroutine(_UpdateCoroutine);

            _UpdateCoroutine = StartCoroutine(UpdateHeadPos());

            EnableMovement(true);
        }
        else
        {
            GameManager.instance.PlayError();
            GameManager.instance.TriggerWarning();
            GameManager.instance.IncreaseErrors();
        }
    }

    public void ToggleSlabber()
    {
        if (_slabberEngaged)
        {
            DisengageSlabber();
        }
        else
        {
            EngageSlabber();
        }
    }

    public void EnableMovement(bool enable)
    {
        _canMove = enable;
    }

    public void SlabberCanMove(bool enable)
    {
        _canMoveSlabber = enable;
    }
    public void SetCutConfig(int cutId)
    {
        // Requests for the same index or for an index outside _cutConfigs are ignored.
        if (cutId == _currentCutConf || cutId < 0 || cutId >= _cutConfigs.Count)
        {
            return;
        }

        var oldConfig = _cutConfigs[_currentCutConf];
        _currentCutConf = cutId;

        // Even ids raise the claws and rotate the log; RotateLog lowers the claws again when it
        // finishes.
        if (cutId % 2 == 0)
        {
            RiseClawsToTop();
            StartCoroutine(RotateLog());
            return;
        }

        if (cutId != 0)
        {
            if (_DisengageCoroutine != null)
                StopCoroutine(_DisengageCoroutine);

            _DisengageCoroutine = StartCoroutine(DisengageHeadPos());
        }
        else
        {
            if (_UpdateCoroutine != null)
                StopCoroutine(_UpdateCoroutine);

            _UpdateCoroutine = StartCoroutine(UpdateHeadPos());
        }
    }

    /// <summary>
    /// Lowers the head to 0 while holding _waitTransition, so the claw rise queued by SetCutConfig
    /// starts only after that. It then moves the log to the new config's local rotation and
    /// position, disengages the head if the log reports a non-zero cut, and finally lowers the
    /// claws, replacing the rise coroutine.
    /// </summary>
    System.Collections.IEnumerator RotateLog()
    {
        GameManager.instance.StartRotateClip();

        _waitTransition = true;
        var wait = new WaitForEndOfFrame();
        while (_headPosValue > 0f)
        {
            _headPosValue -= Time.deltaTime * _machineEngageSpeed;
            UpdateHeadPosAnim();
            yield return wait;
        }

        _headPosValue = 0f;
        UpdateHeadPosAnim();
        _waitTransition = false;

        var initialRotation = _cuttableWoodLog.transform.localRotation;
        var targetRotation = _cutConfigs[_currentCutConf].logRotation;

        var initialPosition = _cuttableWoodLog.transform.localPosition;
        var targetPosition = _cutConfigs[_currentCutConf].logPos;
        float time = 0f;
        // time advances after each yield, so the first frame uses 0; with _rotationSpeed 1 the
        // move takes about one second before the values are snapped to the exact targets.
        while (time < 1f)
        {
            _cuttableWoodLog.transform.localRotation = Quaternion.Lerp(initialRotation, targetRotation, time);
            _cuttableWoodLog.transform.localPosition = Vector3.Lerp(initialPosition, targetPosition, time);
            yield return wait;
            time += Time.deltaTime * _rotationSpeed;
        }

        _cuttableWoodLog.transform.localRotation = targetRotation;
        _cuttableWoodLog.transform.localPosition = targetPosition;

        if (_cuttableWoodLog.cut != 0)
        {
            if (_DisengageCoroutine != null)
                StopCoroutine(_DisengageCoroutine);

            _DisengageCoroutine = StartCoroutine(DisengageHeadPos());
        }

        GameManager.instance.EndRotateClip();

        LowerClawsToHit();
    }

    /// <summary>
    /// The half-moon is handled before the cart, so a half-moon opened this frame already blocks
    /// cart movement.
    /// </summary>
    private void Update()
    {
        UpdateDolls();
        HandleHalfMoon();

        MoveCart(GetCartMoveInput());
    }

    /// <summary>
    /// Returns to the start state, hides the log and goes back to config 7, then raises the claws
    /// and disengages the head. The cart stays locked until EnableMovement(true) is called, as
    /// GameManager.StartScenario does.
    /// </summary>
    public void ResetMachine()
    {
        _cartPosition = 0f;
        _cartVelocity = 0f;
        _cartAnimator.SetFloat(_cartPosParamID, _cartPosition);
        _slabberEngaged = false;
        _slabberAnimator.SetBool(_slabbedEngageParamId, false);
        _clawsHitLog = false;
        _clawsPos = 0f;
        _halfMoonOpen = false;
        _tryOpenHalfMoon = false;
        _canMove = false;
        _canMoveSlabber = false;
        _hasWood = false;
        isDissengaged = false;

        _currentCutConf = 7;
        _cuttableWoodLog.ResetWoodLog();
        _cuttableWoodLog.gameObject.SetActive(false);
        _billonTriggerBox.enabled = true;
        if (_clawsRoutine != null)
        {
            StopCoroutine(_clawsRoutine);
            _clawsRoutine = null;
        }
        RiseClawsToTop();
        DisengageMachine();
    }

    /// <summary>
    /// Inspector data for one cut: the head position target and the log's local rotation and
    /// position.
    /// </summary>
    [System.Serializable]
    private class LogCutConfig
    {
        public int cut { get => _cut; }
        public float headPos { get => _headPos; }
        public Quaternion logRotation { get => _logRotation; }
        public Vector3 logPos { get => _logPos; }

        [SerializeField] private int _cut;
        [SerializeField] private float _headPos;
        [SerializeField] private Quaternion _logRotation;
        [SerializeField] private Vector3 _logPos;
    }
}
