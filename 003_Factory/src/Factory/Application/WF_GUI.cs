/*
 * Unity component that hosts the interface application. Awake creates and initializes it and
 * attaches this object as the default view. Update advances it every frame, and quit or disable
 * destroys it.
 */
using UnityEngine;
using Quarevo.Logger;
using Quarevo.Application;
using Factory.Application;

namespace Factory.Application
{
	/* WF_GUI
	 */
	public class WF_GUI : MonoBehaviour
	{
		#region Accessors
		protected WFInterfaceApplication    mApplication;
		[SerializeField]
		protected bool					   					m_FlipY;
		#endregion Accessors
		
		#region Public methods
		private void Awake()
		{
			// The log file base name is set before the first log line, so startup messages go to
			// the GUI log.
			MbLogger.Get().getFileSystem().setLogFileBaseName(WFConstants.C_GUI_LOG_BASENAME);
			MbLogger.LogInfo("===========================================================================");
			MbUtilities.SetFantasticQualitySettings();
			Cursor.visible = false;
			mApplication = new WFInterfaceApplication();
			mApplication.initialize();
			// This call can only happen after initialize, because the UI manager is reached
			// through the context that initialize provides.
			mApplication.getContext().getUIManager().addDefaultView(this.gameObject, true, m_FlipY);
		}
		
		private void Update()
		{
			mApplication.update();

			// Pressing Escape exits immediately on any frame, after that frame's application
			// update.
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				MbUtilities.ExitImmediately(true);
			}
		}
		
		private void OnApplicationQuit()
		{
			terminate();
		}
		
		private void OnDisable()
		{
			terminate();
		}
		
		/// <summary>
		/// Both OnApplicationQuit and OnDisable call this method. The null check together with the
		/// reset means destroy runs at most once.
		/// </summary>
		protected void terminate()
		{
			if(mApplication != null)
			{
				mApplication.destroy();
				mApplication = null;
			}
		}
		#endregion Public methods
	}
}
