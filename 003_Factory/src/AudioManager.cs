/*
 * Drives the factory's sounds, with one AudioSource for each machine element. The error, saw,
 * slabber and claws sounds set a clip and then play or stop it directly. The cart, rotate and
 * machine sounds each run a three-part sequence: a Start method launches a coroutine that plays
 * the begin clip, waits for its length, then switches to a looping clip, and the matching End
 * method stops that coroutine and plays the end clip. A flag for each sequence makes repeated
 * Start or End calls do nothing until the other one has run. StopAllAudio silences every source,
 * halts the sequences and clears the flags, and it also runs at Start.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] AudioSource m_SourceCart;
    [SerializeField] AudioSource m_SourceRotate;
    [SerializeField] AudioSource m_SourceClaws;
    [SerializeField] AudioSource m_SourceSaw;
    [SerializeField] AudioSource m_SourceSlabber;
    [SerializeField] AudioSource m_SourceAmbiant;
    [SerializeField] AudioSource m_SourceError;
    [SerializeField] AudioSource m_SourceMachine;

    [SerializeField] AudioClip m_Ambiant;
    [SerializeField] AudioClip m_SawCut;
    [SerializeField] AudioClip m_Error;
    [SerializeField] AudioClip m_Claws;

    [SerializeField] AudioClip m_CartBegin;
    [SerializeField] AudioClip m_CartLoop;
    [SerializeField] AudioClip m_CartEnd;

    /// <summary>
    /// True from StartCartClip until EndCartClip or StopAllAudio; it keeps a second cart coroutine
    /// from starting and keeps the end clip from playing when no sequence was started.
    /// </summary>
    private bool isCartActive = false;
    /// <summary>
    /// Handle kept so that EndCartClip and StopAllAudio can stop the sequence before it swaps in
    /// the loop clip.
    /// </summary>
    private Coroutine cartCoroutine;

    [SerializeField] AudioClip m_RotateBegin;
    [SerializeField] AudioClip m_RotateLoop;
    [SerializeField] AudioClip m_RotateEnd;

    private bool isRotateActive = false;
    private Coroutine RotateCoroutine;

    [SerializeField] AudioClip m_MachineBegin;
    [SerializeField] AudioClip m_MachineLoop;
    [SerializeField] AudioClip m_MachineEnd;

    private bool isMachineActive = false;
    private Coroutine MachineCoroutine;

    private void Start()
    {
        StopAllAudio();
    }

    /// <summary>
    /// stops all audioClip
    /// </summary>
    public void StopAllAudio()
    {
        m_SourceAmbiant.Stop();
        m_SourceCart.Stop();
        m_SourceClaws.Stop();
        m_SourceError.Stop();
        m_SourceRotate.Stop();
        m_SourceSaw.Stop();
        m_SourceSlabber.Stop();
        m_SourceMachine.Stop();

        // The null checks skip any sequence that has never been started.
        if (cartCoroutine !=null)
            StopCoroutine(cartCoroutine);

        if (RotateCoroutine != null)
            StopCoroutine(RotateCoroutine);

        if (MachineCoroutine != null)
            StopCoroutine(MachineCoroutine);

        // Clearing the flags lets the next Start call begin a fresh begin-then-loop sequence, and
        // makes any End call after a full stop do nothing, so no end clip plays.
        isCartActive = false;
        isRotateActive = false;
        isMachineActive = false;
    }

    /// <summary>
    /// starts playing ambiant sound
    /// </summary>
    public void PlayAmbiant()
    {
        m_SourceAmbiant.clip = m_Ambiant;
        m_SourceAmbiant.loop = true;
        m_SourceAmbiant.Play();
    }

    /// <summary>
    /// starts playing error sound
    /// </summary>
    public void PlayError()
    {
        m_SourceError.clip = m_Error;
        m_SourceError.loop = false;
        m_SourceError.Play();
    }

    /// <summary>
    /// to call when the wood log is given to the saw and the sawmill starts cutting
    /// </summary>
    public void PlaySawCut(bool value)
    {
        m_SourceSaw.clip = m_SawCut;
        // The loop setting follows value, so true keeps the cut clip repeating until a later call
        // with false stops it.
        m_SourceSaw.loop = value;

        if (value)
            m_SourceSaw.Play();
        else
            m_SourceSaw.Stop();
    }

    /// <summary>
    /// to call when the wood log is given to the slabber and the sawmill starts cutting
    /// </summary>
    public void PlaySlabberCut(bool value)
    {
        m_SourceSlabber.clip = m_SawCut;
        m_SourceSlabber.loop = value;

        if (value)
            m_SourceSlabber.Play();
        else
            m_SourceSlabber.Stop();
    }

    /// <summary>
    /// plays start and end of the claws sound
    /// </summary>
    public void StartClaws(bool value)
    {
        // The loop property of this source is never set here, so the claws clip plays with
        // whatever loop state the AudioSource already has.
        m_SourceClaws.clip = m_Claws;

        if (value)
            m_SourceClaws.Play();
        else
            m_SourceClaws.Stop();
    }

    /// <summary>
    /// starts the clip sequence for the cart
    /// </summary>
    public void StartCartClip()
    {
        // Ignored while a cart sequence is already active, so repeated calls do not restart the
        // begin clip.
        if (!isCartActive)
        {
            isCartActive = true;
            cartCoroutine = StartCoroutine(PlayCartSequence());
        }
    }

    System.Collections.IEnumerator PlayCartSequence()
    {
        m_SourceCart.clip = m_CartBegin;
        m_SourceCart.loop = false;
        m_SourceCart.Play();

        // Waits for the begin clip's length in scaled time; for example, a 1.5 s begin clip hands
        // over to the loop after 1.5 s. If EndCartClip runs before then, the coroutine is stopped
        // here and the loop never starts.
        yield return new WaitForSeconds(m_CartBegin.length);

        m_SourceCart.clip = m_CartLoop;
        m_SourceCart.loop = true;
        // The coroutine ends here, and the loop keeps playing until EndCartClip or StopAllAudio
        // changes the source.
        m_SourceCart.Play();

    }

    /// <summary>
    /// ends the loop with the end sound
    /// </summary>
    public void EndCartClip()
    {
        if (isCartActive)
        {
            // The coroutine is stopped first so that, if it is still waiting, it cannot swap the
            // loop clip in over the end clip.
            StopCoroutine(cartCoroutine);
            isCartActive = false;

            // Loop is cleared before the end clip is assigned, so the end clip plays only once.
            m_SourceCart.loop = false;
            m_SourceCart.Stop();
            m_SourceCart.clip = m_CartEnd;
            m_SourceCart.Play();
        }
    }

    /// <summary>
    /// starts the clip sequence for the rotate
    /// </summary>
    public void StartRotateClip()
    {
        // Same begin, loop and end pattern as the cart, on the rotate source with its own flag and
        // handle.
        if (!isRotateActive)
        {
            isRotateActive = true;
            RotateCoroutine = StartCoroutine(PlayRotateSequence());
        }
    }

    System.Collections.IEnumerator PlayRotateSequence()
    {
        m_SourceRotate.clip = m_RotateBegin;
        m_SourceRotate.loop = false;
        m_SourceRotate.Play();

        yield return new WaitForSeconds(m_RotateBegin.length);

        m_SourceRotate.clip = m_RotateLoop;
        m_SourceRotate.loop = true;
        m_SourceRotate.Play();

    }

    /// <summary>
    /// ends the loop with the end sound
    /// </summary>
    public void EndRotateClip()
    {
        if (isRotateActive)
        {
            StopCoroutine(RotateCoroutine);
            isRotateActive = false;

            m_SourceRotate.loop = false;
            m_SourceRotate.Stop();
            m_SourceRotate.clip = m_RotateEnd;
            m_SourceRotate.Play();
        }
    }

    /// <summary>
    /// starts the clip sequence for the machine
    /// </summary>
    public void StartMachineClip()
    {
        // Same begin, loop and end pattern as the cart, on the machine source with its own flag
        // and handle.
        if (!isMachineActive)
        {
            isMachineActive = true;
            MachineCoroutine = StartCoroutine(PlayMachineSequence());
        }
    }

    System.Collections.IEnumerator PlayMachineSequence()
    {
        m_SourceMachine.clip = m_MachineBegin;
        m_SourceMachine.loop = false;
        m_SourceMachine.Play();

        yield return new WaitForSeconds(m_MachineBegin.length);

        m_SourceMachine.clip = m_MachineLoop;
        m_SourceMachine.loop = true;
        m_SourceMachine.Play();

    }

    /// <summary>
    /// ends the loop with the end sound
    /// </summary>
    public void EndMachineClip()
    {
        if (isMachineActive)
        {
            StopCoroutine(MachineCoroutine);
            isMachineActive = false;

            m_SourceMachine.loop = false;
            m_SourceMachine.Stop();
            m_SourceMachine.clip = m_MachineEnd;
            m_SourceMachine.Play();
        }
    }

}
