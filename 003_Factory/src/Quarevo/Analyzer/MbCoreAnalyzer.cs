/*
 * Runs a list of analyzers over the same input and gathers their nonzero results without
 * duplicates. Analyzers are registered with addAnalyzer, toggled by uid or all at once, and
 * removed by exact runtime type (optionally with id) or by uid, with clear called on each before
 * it is dropped. update feeds the data to the analyzers in insertion order and refills one shared
 * list, which getLastResult also returns, so a caller holding that list sees it change on the next
 * update.
 */
using System;
using System.Collections.Generic;

namespace Quarevo.Analyzer {

public class MbCoreAnalyzer<T> {
	/// <summary>
	/// Registered analyzers in insertion order; update runs them in this order.
	/// </summary>
	protected List<MbAAnalyzer<T>> mAnalyzers;
	/// <summary>
	/// Reused result list, emptied at the start of each update rather than replaced.
	/// </summary>
	protected List<long> mLastResult;

	public MbCoreAnalyzer () {
		mAnalyzers  = new List<MbAAnalyzer<T>>();
		mLastResult = new List<long>();
	}

	public bool addAnalyzer (MbAAnalyzer<T> pAnalyzer, bool pEnabled=true) {
		if (pAnalyzer != null) {
			// The same instance can be added twice and is then updated twice per call.
			mAnalyzers.Add(pAnalyzer);
			pAnalyzer.setEnabled(pEnabled);
			return true;
		} else {
			return false;
		}
	}

	public void activateAnalyzers (string pUId, bool pEnabled) {
		for (int a=mAnalyzers.Count-1; a>=0; a--) {
			if (mAnalyzers[a].getUId() == pUId) {
				mAnalyzers[a].setEnabled(pEnabled);
			}
		}
	}

	public void activateAnalyzers (bool pEnabled) {
		for (int a=mAnalyzers.Count-1; a>=0; a--) {
			mAnalyzers[a].setEnabled(pEnabled);
		}
	}

	public void removeAnalyzers<ReturnType> (MbAnalyzerID pId) where ReturnType: MbAAnalyzer<T> {
		// The loop runs backwards so RemoveAt(a) never shifts an entry that has not yet been
		// visited.
		for (int a=mAnalyzers.Count-1; a>=0; a--) {
			// The match is on exact runtime type, so subclasses of ReturnType are not removed.
			if (mAnalyzers[a].GetType() == typeof(ReturnType) && mAnalyzers[a].getId() == pId) {
				mAnalyzers[a].clear();
				mAnalyzers.RemoveAt(a);
			}
		}
	}

	public void removeAnalyzers<ReturnType> () where ReturnType: MbAAnalyzer<T> {
		for (int a=mAnalyzers.Count-1; a>=0; a--) {
			if (mAnalyzers[a].GetType() == typeof(ReturnType)) {
				mAnalyzers[a].clear();
				mAnalyzers.RemoveAt(a);
			}
		}
	}
	
	public void removeAnalyzers (string pUId) {
		for (int a=mAnalyzers.Count-1; a>=0; a--) {
			if (mAnalyzers[a].getUId() == pUId) {
				mAnalyzers[a].clear();
				mAnalyzers.RemoveAt(a);
			}
		}
	}

	public ReturnType getAnalyzer<ReturnType> (MbAnalyzerID pId) where ReturnType: MbAAnalyzer<T> {
		for (int a=mAnalyzers.Count-1; a>=0; a--) {
			// Because the scan runs backwards, the most recently added match is returned; null if
			// none matches.
			if (mAnalyzers[a].GetType() == typeof(ReturnType) && mAnalyzers[a].getId() == pId) {
				return (ReturnType)mAnalyzers[a];
			}
		}
		return null;
	}

	public void clear () {
		foreach (MbAAnalyzer<T> vAnalyzer in mAnalyzers) {vAnalyzer.clear();}
		mAnalyzers.Clear();
	}
		
	public List<long> getLastResult () {return mLastResult;}

	public List<long> update (T pDatas) {
		mLastResult.Clear();
		foreach (MbAAnalyzer<T> vAnalyzer in mAnalyzers) {
			long vResult = vAnalyzer.update(pDatas);
			// Zero means no result and is dropped, and a value already reported is kept once, e.g.
			// results 3, 0, 3, 5 give [3, 5].
			if (vResult != 0 && !mLastResult.Contains(vResult)) {mLastResult.Add(vResult);}
		}
		return mLastResult;
	}

} // MbCoreAnalyzer

} // namespace Quarevo.Analyzer
