/*
 * Unity component that hosts the simulator application. Awake redirects logging, sets quality,
 * hides the cursor, then creates and initializes the application. Update ticks the application
 * each frame. Quitting and disabling both go through terminate, which destroys the application
 * once and clears the field.
 */
using Factory.Device;
using Quarevo.Device;
using Quarevo.Logger;
using Quarevo.Tools;
using UnityEngine;

namespace Factory.Application
{
    // ------------------------------------------------------------------------
    public class WF_SIMU : MonoBehaviour
    {
        protected WFSimulatorApplication mApplication;

        void Awake()
        {
            // Redirect log to new file name
            MbLogger.Get().getFileSystem().setLogFileBaseName(WFConstants.C_SIMU_LOG_BASENAME);
            MbLogger.LogInfo("===========================================================================");
            
            MbUtilities.SetFantasticQualitySettings();

            Cursor.visible = false;

            mApplication = new WFSimulatorApplication();
            mApplication.initialize();
        }

        void Update()
        {
            mApplication.update();
            // Escape is checked after the frame's update and exits at once.
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                MbUtilities.ExitImmediately(true);
            }
        }

        void OnApplicationQuit()
        {
            terminate();
        }

        void OnDisable()
        {
            terminate();
        }

        protected void terminate()
        {
            // The null check and reset let OnApplicationQuit and OnDisable both call this while
            // destroy runs only once.
            if (mApplication != null)
            {
                mApplication.destroy();
                mApplication = null;
            }
        }
    }
    // ------------------------------------------------------------------------
}
