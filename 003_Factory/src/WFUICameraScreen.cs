/*
 * Exposes one screen object as a static singleton, with Show toggling it and getDisplayStatus
 * reading its own active flag.
 */
using UnityEngine;

public class WFUICameraScreen : MonoBehaviour
{
    private static WFUICameraScreen sInstance;

    public GameObject m_Screen;

    public WFUIHeadrigG4ProgrammingOrder m_HeadrigG4ProgrammingOrder;

    /// <summary>
    /// Throws a NullReferenceException if read before any instance has run Awake.
    /// </summary>
    public static WFUIHeadrigG4ProgrammingOrder HeadrigG4ProgrammingOrder { get { return sInstance.m_HeadrigG4ProgrammingOrder; } }

    private void Awake()
    {
        if (sInstance == null)
        {
            sInstance = this;
        }
        else if (sInstance != this)
        {
            Debug.LogError("Wrong instance called");
            // A duplicate destroys its whole GameObject, unlike a component-only Destroy.
            Destroy(gameObject);
        }
    }

    public static WFUICameraScreen Get()
    {
        return sInstance;
    }

    public void Show(bool pStatus)
    {
        m_Screen.SetActive(pStatus);
    }

    public bool getDisplayStatus()
    {
        return m_Screen.activeSelf;
    }
}
