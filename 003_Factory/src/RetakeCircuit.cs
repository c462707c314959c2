/*
 * Drives a scrap conveyor chain: assigning chainState or armState runs the action registered for
 * that value in Start. Left and Right start a coroutine that, for m_AnimationDuration seconds,
 * scrolls the chain texture and moves the transiting scraps, but only while the arm is Up and no
 * run is already active. ScrapEnter and ScrapExit sort scraps by trigger into the transiting list,
 * the detected set, or the waiting stack, whose members are parked in slots. A Right run pops the
 * top waiting scrap back into transit. Before Start runs, the setters only store the value.
 */
using System.Collections;
using System.Collections.Generic;
using Factory.Application;
using Factory.Exercise.HeadrigG4;
using Quarevo.Animations;
using UnityEngine;

public class RetakeCircuit : MonoBehaviour {

    public enum ChainState {
        Stop,
        Left,
        Right
    }

    public enum ArmState {
        Down,
        Up
    }

    [SerializeField] private List<Renderer> m_ChainRenderers = new List<Renderer>();
    [SerializeField] private float m_ChainSpeed = __DEFAULT_CHAIN_SPEED;
    [SerializeField] private float m_AnimationChainSpeed = __DEFAULT_ANIMATION_CHAIN_SPEED;
    [SerializeField] private float m_AnimationDuration = __DEFAULT_ANIM_DURATION;

    [SerializeField] Collider m_PresenceTrigger;
    [SerializeField] Collider m_TeleportTrigger;
    [SerializeField] Collider m_AutopilotPresenceTrigger;

    [SerializeField] private List<Transform> m_WaitingScrapSlots = new List<Transform>();
    [SerializeField] private Transform m_WoodSlotsContainer;

    /// <summary>
    /// Filled once in Start; a state with no entry only updates the field.
    /// </summary>
    private Dictionary<ChainState, System.Action> m_ChainStateAction = new Dictionary<ChainState, System.Action>();
    private Dictionary<ArmState, System.Action> m_ArmStateAction = new Dictionary<ArmState, System.Action>();

    private ChainState m_CurrentChainState;
    public ChainState chainState
    {
        get
        {
            return m_CurrentChainState;
        }
        set
        {
            // The value is stored even when the action refuses to move (arm Down or a run in
            // progress), so chainState can read Left or Right while the chain is still.
            m_CurrentChainState = value;
            if (m_ChainStateAction.ContainsKey(m_CurrentChainState))
            {
                m_ChainStateAction[m_CurrentChainState]();
            }
        }
    }

    private ArmState m_ArmState;
    public ArmState armState
    {
        get
        {
            return m_ArmState;
        }
        set
        {
            m_ArmState = value;
            if (m_ArmStateAction.ContainsKey(m_ArmState))
            {
                m_ArmStateAction[m_ArmState]();
            }
        }
    }

    private MbAnimatedObject m_ArmAnimation;
    public MbAnimatedObject armAnimation
    {
        get { return m_ArmAnimation; }
        set { m_ArmAnimation = value; }
    }

    private WFHeadrigG4Tool m_Tool = null;
    public WFHeadrigG4Tool G4Tool
    {
        get
        {
            return m_Tool;
        }
        set
        {
            m_Tool = value;
        }
    }

    public Vector3 WoodStockContainerPosition
    {
        get
        {
            return m_WoodSlotsContainer.position;
        }
    }

    public bool WaitingScraps
    {
        get
        {
            return m_TransitingScraps.Count + m_WaitingScraps.Count > 0;
        }
    }

    /// <summary>
    /// Peek returns the most recently stacked scrap, which is the one the next Right run releases.
    /// </summary>
    public float FirstWaitingScrapLength { get { return m_WaitingScraps.Count > 0 ? m_WaitingScraps.Peek().length : 0f; } }

    public bool DetectedScraps
    {
        get
        {
            return m_DetectedBillon.Count > 0;
        }
    }

    public bool TransitingScraps
    {
        get
        {
            return m_TransitingScraps.Count > 0;
        }
    }

    public bool DetectedScrapNeedRetake()
    {
        foreach (WFBillonScrapComponent scrap in m_DetectedBillon)
        {
            if (scrap.needRetake)
                return true;
        }
        // Detected scraps are checked first, then transiting ones.
        return m_TransitingScraps.Find(p => p.needRetake) != null ? true : false;
    }

    private static readonly Vector2 __CHAIN_OFFSET_DIRECTION = Vector2.up;
    private static readonly Vector3 __SCRAP_OFFSET_DIRECTION = Vector3.forward;
    private const float __DEFAULT_CHAIN_SPEED = 4f;
    private const float __DEFAULT_ANIMATION_CHAIN_SPEED = 6f;
    private const float __DEFAULT_ANIM_DURATION = 2.4f;
    private const float __DELTA_THICKNESS_MULTIPLIER = 0.0005f;

    private Material m_ChainSharedMaterial;
    private Vector2 m_ChainMaterialOffset = Vector2.zero;

    private Coroutine m_ChainTranslationRoutine;

    private List<WFBillonScrapComponent> m_TransitingScraps = new List<WFBillonScrapComponent>();
    /// <summary>
    /// Count doubles as the next free slot index, so slots fill as 0, 1, 2 and Pop empties the
    /// highest filled slot first.
    /// </summary>
    private Stack<WFBillonScrapComponent> m_WaitingScraps = new Stack<WFBillonScrapComponent>();

    private HashSet<WFBillonScrapComponent> m_DetectedBillon = new HashSet<WFBillonScrapComponent>();

    private void TranslateChain(Vector2 offset)
    {
        m_ChainMaterialOffset += offset;
        // All chain renderers share this material, so one offset update scrolls every segment.
        m_ChainSharedMaterial.SetTextureOffset("_MainTex", m_ChainMaterialOffset);
    }

    private void TranslateScraps(Vector3 offset, bool moveCartBillon = false)
    {
        for (int i = 0; i < m_TransitingScraps.Count; i++)
        {
            GameObject t_Productive = m_Tool.getProcessedBillon()?.getGameObject();
            // Scraps still in the waiting stack are parented to their slots and are not moved
            // here.
            if (m_TransitingScraps[i] != null && !m_WaitingScraps.Contains(m_TransitingScraps[i]))
            {
                // The scrap the tool is processing stays in place unless moveCartBillon is set,
                // which only Right runs do.
                if(moveCartBillon || t_Productive == null || t_Productive.GetComponent<WFBillonScrapComponent>() != m_TransitingScraps[i])
                    m_TransitingScraps[i].transform.position += offset;
            }
        }
    }

    private IEnumerator ChainTranslationRoutine(float direction, bool allowCartBillonMove = false, System.Action callback = null)
    {

        float timer = m_AnimationDuration;
        // With default settings a run lasts 2.4 s; the texture moves 6 units per second (14.4 in
        // total) and scraps 4 units per second along forward (9.6 in total), with direction 1 for
        // Left and -1 for Right.
        Vector2 v2Offset = __CHAIN_OFFSET_DIRECTION * direction;
        Vector3 v3offset = __SCRAP_OFFSET_DIRECTION * direction;

        while (timer > 0f)
        {
            TranslateChain(v2Offset * m_AnimationChainSpeed * Time.deltaTime);
            TranslateScraps(v3offset * m_ChainSpeed * Time.deltaTime, allowCartBillonMove);
            timer -= Time.deltaTime;
            yield return null;
        }

        // Cleared before the callback, so the callback can pass ChainCanMove and start another
        // run.
        m_ChainTranslationRoutine = null;

        callback?.Invoke();
    }

    private bool ChainCanMove()
    {
        // Allows only one run at a time, and only with the arm raised.
        return m_ChainTranslationRoutine == null && (m_ArmState == ArmState.Up);
    }

    private void LeftStateAction()
    {
        if (ChainCanMove())
        {
            m_ChainTranslationRoutine = StartCoroutine(ChainTranslationRoutine(1f));
        }
    }

    private void RightStateAction()
    {
        if (ChainCanMove())
        {
            m_ChainTranslationRoutine = StartCoroutine(ChainTranslationRoutine(-1f, true));
            if (m_WaitingScraps.Count > 0)
            {
                // The top scrap leaves the stack: its rigidbody goes back to physics and it joins
                // the list the chain moves.
                WFBillonScrapComponent scrap = m_WaitingScraps.Pop();
                var scrapRb = scrap.GetComponent<Rigidbody>();
                if (scrapRb) scrapRb.isKinematic = false;
                m_TransitingScraps.Add(scrap);
            }
        }
    }

    private void StopStateAction()
    {
        // A stopped run never reaches its callback; clearing the field lets ChainCanMove allow the
        // next run.
        if (m_ChainTranslationRoutine != null)
        {
            StopCoroutine(m_ChainTranslationRoutine);
        }
        m_ChainTranslationRoutine = null;
    }

    public void ChainTriggerEnter(WFBillonScrapComponent scrap)
    {
        if (!m_TransitingScraps.Contains(scrap))
        {
            m_TransitingScraps.Add(scrap);
        }
    }

    public void ChainTriggerExit(WFBillonScrapComponent scrap)
    {
        if (m_TransitingScraps.Contains(scrap))
        {
            m_TransitingScraps.Remove(scrap);
        }
    }


    public void StackTriggerEnter(WFBillonScrapComponent scrap)
    {
        Transform slot;
        // When every slot is taken the scrap is logged and left untouched, not stacked.
        if (m_WaitingScraps.Count >= m_WaitingScrapSlots.Count)
        {
            Debug.LogError("FATAL");
            return;
        }

        // Any chain run stops as soon as a scrap reaches the stack.
        StopStateAction();

        if (m_TransitingScraps.Contains(scrap))
        {
            m_TransitingScraps.Remove(scrap);
        }

        slot = m_WaitingScrapSlots[m_WaitingScraps.Count];

        Rigidbody scrapRB = scrap.GetComponent<Rigidbody>();
        if (scrapRB)
        {
			// The constraint component is removed before the rigidbody is frozen.
			MonoBehaviour.Destroy(scrap.GetComponent<WFHeadrigG4BillonConstraintsComponent>());
            scrapRB.isKinematic = true;
            scrapRB.velocity = Vector3.zero;
            scrapRB.angularVelocity = Vector3.zero;
            // The freeze is applied again at end of frame, and parenting and placement happen only
            // then, so the scrap ends the frame still and in its slot.
            this.ExecuteAtEndOfFrame(() =>
            {
                scrapRB.isKinematic = true;
                scrapRB.velocity = Vector3.zero;
                scrapRB.angularVelocity = Vector3.zero;
                scrap.transform.SetParent(slot);
                scrap.transform.localRotation = Quaternion.identity;
                // Offset grows with thickness: a thickness of 100 gives 100 × 0.0005 = 0.05 local
                // units along forward.
                scrap.transform.localPosition = Vector3.forward * (scrap.thickness * __DELTA_THICKNESS_MULTIPLIER);
            });
        }

        // A scrap without a Rigidbody is still pushed and takes a slot, but is not parented to it.
        m_WaitingScraps.Push(scrap);
    }

    protected void PresenceTriggerEnter(WFBillonScrapComponent scrap)
    {
        if(!m_DetectedBillon.Contains(scrap))
            m_DetectedBillon.Add(scrap);
    }

    protected void PresenceTriggerExit(WFBillonScrapComponent scrap)
    {
        if (m_DetectedBillon.Contains(scrap))
            m_DetectedBillon.Remove(scrap);
    }

    public void ScrapEnter(WFBillonScrapComponent scrap, Collider trigger)
    {
        GameObject t_Productive = m_Tool.getProcessedBillon()?.getGameObject();

        // The scrap the tool is currently processing is ignored while that billon is locked.
        if (t_Productive != null && scrap.Equals(t_Productive.GetComponent<WFBillonScrapComponent>()) && m_Tool.getProcessedBillon().isLocked())
            return;

        // The presence trigger feeds the chain list, the teleport trigger the stack, and the
        // autopilot trigger the detected set.
        if (trigger.Equals(m_PresenceTrigger))
        {
            ChainTriggerEnter(scrap);
        }
        else if (trigger.Equals(m_TeleportTrigger))
        {
            StackTriggerEnter(scrap);
        }
        else if (trigger.Equals(m_AutopilotPresenceTrigger))
        {
            PresenceTriggerEnter(scrap);
        }
    }

    public void ScrapExit(WFBillonScrapComponent scrap, Collider trigger)
    {
        // The teleport trigger has no exit branch; scraps leave the stack only through a Right
        // run.
        if(trigger.Equals(m_PresenceTrigger))
        {
            ChainTriggerExit(scrap);
        }
        else if(trigger.Equals(m_AutopilotPresenceTrigger))
        {
            PresenceTriggerExit(scrap);
        }
    }

    private void Start()
    {
        // Raising plays the arm animation forward at speed 1; lowering plays it in reverse.
        m_ArmStateAction.Add(ArmState.Up,   () => { m_ArmAnimation.Animation.play(1f); });
        m_ArmStateAction.Add(ArmState.Down, () => { m_ArmAnimation.Animation.playReverse(); });

        m_ChainStateAction.Add(ChainState.Stop,   StopStateAction);
        m_ChainStateAction.Add(ChainState.Left,   LeftStateAction);
        m_ChainStateAction.Add(ChainState.Right,  RightStateAction);

        if (m_ChainRenderers.Count > 0)
        {
            // A copy is made so that scrolling its offset does not change the source material
            // asset.
            m_ChainSharedMaterial = new Material(m_ChainRenderers[0].sharedMaterial);
            for (int i = 0; i < m_ChainRenderers.Count; i++)
            {
                m_ChainRenderers[i].sharedMaterial = m_ChainSharedMaterial;
            }
        }
        else
        {
            Debug.LogError("No chain renderers assigned");
        }
    }

    private void Update()
    {
        // Destroyed Unity objects compare equal to null, so scraps destroyed elsewhere are dropped
        // from both collections every frame.
        m_TransitingScraps.RemoveAll(p => p == null);
        m_DetectedBillon.RemoveWhere(p => p == null);
    }
}
