/*
 * Wraps a Dictionary so that every read and write runs under a lock on the wrapper itself. The
 * inner dictionary is private and no member hands it out.
 */
using System.Collections.Generic;
using System;

namespace Quarevo.Tools {
	public class MbConcurrentDictionary<_TKey, _TVvalue>
	{
		private Dictionary<_TKey, _TVvalue> mDictionary;

		public _TVvalue this[_TKey pKey]
		{
			get
			{
				lock (this)
				{
					return mDictionary[pKey];
				}
			}
			set
			{
				lock (this)
				{
					mDictionary[pKey] = value;
				}
			}
		}

		public int Count
		{
			get
			{
				lock (this)
				{
					return mDictionary.Count;
				}
			}
		}

		public MbConcurrentDictionary()
		{
			mDictionary = new Dictionary<_TKey, _TVvalue>();
		}

		public void Add(_TKey pKey, _TVvalue pValue)
		{
			lock (this)
			{
				mDictionary.Add(pKey, pValue);
			}
		}

		public bool ContainsKey(_TKey pKey)
		{
			lock (this)
			{
				return mDictionary.ContainsKey(pKey);
			}
		}

		public void Remove(_TKey pKey)
		{
			lock (this)
			{
				mDictionary.Remove(pKey);
			}
		}

		public void Clear()
		{
			lock (this)
			{
				mDictionary.Clear();
			}
		}

		/// <summary>
		/// Copies the keys into a new array under the lock, so callers can iterate over this
		/// snapshot while other threads add or remove entries.
		/// </summary>
		public _TKey[] GetKeysArray()
		{
			lock (this)
			{
				_TKey[] lArray = new _TKey[mDictionary.Keys.Count];
				mDictionary.Keys.CopyTo(lArray, 0);
				return lArray;
			}
		}
	}
}
