/*
 * Toggles an object between hidden and shown at a fixed interval, driven from the fixed-update
 * delegate of the base component. start begins in the shown phase and records the time. Each tick
 * that finds more than mDuration elapsed since the last switch calls the hide or show callback,
 * toggling the renderers instead when no callback is set, and then restarts the timer.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
	public class MbBlinkingComponent : MbDelegateComponent
	{
		public delegate void OnEvent();

		protected bool			mBlinking;
		protected long			mTime;
		protected long			mStartTime;
		protected long			mDuration;
		protected bool			mCurState;
		protected OnEvent		mOnBlinkShow;
		protected OnEvent		mOnBlinkHide;

		/// <summary>
		/// Registering here makes update run on every fixed tick; it returns at once while not
		/// blinking.
		/// </summary>
		public MbBlinkingComponent() : base()
		{
			setFixedUpdateDelegate
			(
				delegate
				{
					update();
				}
			);
		}

		public void configure(OnEvent pOnBlinkShow, OnEvent pOnBlinkHide)
		{
			mOnBlinkHide 	= pOnBlinkHide;
			mOnBlinkShow	= pOnBlinkShow;
		}
		
		public bool isBlinking()
		{
			return mBlinking;
		}

		/// <summary>
		/// Ignored while already blinking, so a second call does not change the duration; the
		/// object is taken to be visible at start, since nothing is shown here.
		/// </summary>
		public void start(long pDuration)
		{
			if(!isBlinking())
			{
				mBlinking	= true;
				mCurState	= true;
				mDuration	= pDuration;
				mTime		= MbUtilities.GetExecutionTime();
				mStartTime	= mTime;   
			}
		}
		
		public void stop()
		{
			if(isBlinking())
			{
				mBlinking	= false;
				// Restores visibility through the custom show callback when set, else the renderers.
				if(mOnBlinkShow != null) mOnBlinkShow(); else onShow();
			}
		}
		
		protected void update()
		{	
			if(isBlinking())
			{
				if(mCurState)
				{
					if(MbUtilities.GetExecutionTimeSince(mTime) > mDuration)
					{
						if(mOnBlinkHide != null)
						{
							mOnBlinkHide();
						}
						else
						{
							onHide();
						}
						mCurState = !mCurState;
						mTime = MbUtilities.GetExecutionTime();
						return;
					}
				}
				else
				{
					if(MbUtilities.GetExecutionTimeSince(mTime) > mDuration)
					{
						if(mOnBlinkShow != null)
						{
							mOnBlinkShow();
						}
						else
						{
							onShow();
						}
						mCurState = !mCurState;
						mTime = MbUtilities.GetExecutionTime();
					}
				}
			}
		}

		protected void onHide()
		{
			MbGameObjectTools.SetRendererEnabled(gameObject, false);
		}
		
		protected void onShow()
		{
			MbGameObjectTools.SetRendererEnabled(gameObject, true);
		}
	}
}
