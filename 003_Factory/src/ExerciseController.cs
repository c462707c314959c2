/*
 * Runs the sawmill exercise by wiring saw, machine and log events together and counting the logs
 * that remain. When the saw trigger fires, the saw sound starts, the slabber is locked and a
 * coroutine begins watching the cart's direction. When the log leaves the saw, the cut is counted,
 * the log advances one slice and the machine is disengaged. Once a log is complete, the next one
 * is requested, or results are shown after three seconds when none remain.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Controller behavior attached to the exercise customize prefab
/// </summary>
public class ExerciseController : MonoBehaviour
{
    [SerializeField] SawmillController _sawmillController;
    [SerializeField] MovableWoodLog _movableWoodlog;
    [SerializeField] CuttableWoodLog _cuttableWoodlog;
    [SerializeField] Saw _saw;
    [SerializeField] RestartTrigger _restart;

    bool _twoSideSaw = false;
    int _nbLogToCut = 0;
    /// <summary>
    /// True while a supplied log still has cuts left; it is cleared on the cut that completes the
    /// log.
    /// </summary>
    public bool _logStill = false;
    float _cutNbr;

    Coroutine _controlDirectionRoutine;
    int _remaingLogs;

    private void Start()
    {
        _cutNbr = 0;
        _logStill = false;
        _cuttableWoodlog.gameObject.SetActive(false);
        _saw.onSawStartCut.AddListener(SawStartCut);
        _saw.onSawEndCut.AddListener(SawEndCut);
        _sawmillController.onSawReStartCut.AddListener(SawRestartCut);
        _cuttableWoodlog.onCutComplete.AddListener(WoodLogCut);
    }

    public void SetupScenario(int logsNumber, bool twoSideSaw)
    {
        _movableWoodlog.ResetPosition();
        _cuttableWoodlog.ResetWoodLog();
        _remaingLogs = logsNumber;
        _twoSideSaw = twoSideSaw;
        _cutNbr = 0;
        _logStill = false;
    }

    void SawStartCut()
    {
        _sawmillController.SlabberCanMove(false);
        GameManager.instance.PlaySawCut(true);
        _controlDirectionRoutine = StartCoroutine(ControlDirectionChange());
    }

    public void StopDirectionCheck()
    {
        if (_controlDirectionRoutine != null)
            StopCoroutine(_controlDirectionRoutine);
    }

    public void SawRestartCut()
    {
        _sawmillController.ReEngageMachine();
    }

    void SawEndCut()
    {
        GameManager.instance.PlaySawCut(false);
        _cutNbr++;
        _sawmillController.SlabberCanMove(true);
        StopCoroutine(_controlDirectionRoutine);
        // Cut returns true on the completing cut, so _logStill becomes false for the finished log;
        // the new cut count is then passed on to the machine configuration.
        _logStill = !_cuttableWoodlog.Cut(_sawmillController.slabberEngaged);
        _sawmillController.DisengageMachine();
        _sawmillController.SetCutConfig(_cuttableWoodlog.cut);
    }

    /// <summary>
    /// converts the cuttable log into a simple log
    /// </summary>
    void WoodLogCut()
    {
        _cuttableWoodlog.gameObject.SetActive(false);
        SupplyLog();
        _movableWoodlog.ResetPosition();
        _sawmillController.clawsHitLog = false;
    }

    public void SupplyLog()
    {
        // The count is lowered before the check, so with 3 logs the calls succeed at 2, 1 and 0,
        // and the fourth call shows results.
        _remaingLogs--;
        if (_remaingLogs >= 0)
        {
            _logStill = true;
            _sawmillController.AskForSupply();
        }
        else
        {
            StartCoroutine(DelayResultats());
        }
    }

    IEnumerator DelayResultats()
    {
        yield return new WaitForSeconds(3);
        GameManager.instance.Resultat(false);
    }

    IEnumerator ControlDirectionChange()
    {
        // The direction is fixed from the sign of the cart's velocity when the cut begins; a
        // velocity of zero counts as positive.
        var negative = _sawmillController.cartVelocity < 0f;
        var wait = new WaitForEndOfFrame();
        var isBreaking = false;
        // Without two-sided sawing, entering while moving in the negative direction interrupts the
        // scenario at once, but the watch loop below still starts.
        if (negative && !_twoSideSaw)
        {
            Debug.LogError("Fatal error : hit saw from the wrong side");
            GameManager.instance.InterruptScenario();
        }
        while (!isBreaking)
        {
            // Checked at the end of each frame: a sign flip against the starting direction
            // interrupts the scenario and ends the loop, while a velocity of zero never triggers
            // it.
            if ((!negative && _sawmillController.cartVelocity < 0f) ||
                (negative && _sawmillController.cartVelocity > 0f))
            {
                Debug.LogError("Fatal error : change direction while cutting");
                GameManager.instance.InterruptScenario();
                isBreaking = true;
            }
            yield return wait;
        }
    }

    public float GetCutNbr()
    {
        return _cutNbr;
    }
}
