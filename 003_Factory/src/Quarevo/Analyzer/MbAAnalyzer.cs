/*
 * Base for analyzers that turn data of type T into bit flags. update runs the subclass's
 * updateImpl only while enabled and ORs any non-zero result with the analyzer's id cast to long,
 * so a caller can tell which analyzer raised the flags. A result of zero stays zero. setEnabled
 * calls onEnableStateChanged only when the state really changes.
 */
using UnityEngine;

namespace Quarevo.Analyzer
{
	public abstract class MbAAnalyzer<T>
	{
		protected MbAnalyzerID mId;
		protected string mUId;
		protected bool mEnabled;


		abstract protected long updateImpl(T pDatas);

		public MbAAnalyzer(MbAnalyzerID pId, string pUId)
		{
			mId = pId;
			mUId = pUId;
			mEnabled = true;
		}
		
		public bool isEnabled()
		{
			return mEnabled;
		}
		
		public void setEnabled(bool pEnabled)
		{
			if(mEnabled != pEnabled)
			{
				mEnabled = pEnabled;
				onEnableStateChanged(pEnabled);
			}
		}

		
		public long update(T pDatas)
		{
			if(!mEnabled)
				return 0;
			
			long addedFlags = 0;
			addedFlags = updateImpl(pDatas);
			long flags = (long) mId;
			if(addedFlags == 0)
				return 0;
			
			return flags | addedFlags;
		}

		public virtual void clear()
		{
		}

		virtual protected void onEnableStateChanged(bool pEnabled)
		{


		}

		public MbAnalyzerID getId()
		{
			return mId;
		}
		public string getUId()
		{
			return mUId;
		}


	}
}
