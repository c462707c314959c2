using Quarevo.Rendering;
using System;

namespace Factory.Tools
{
    /// <summary>
    /// Handles collision states and queries.
    /// </summary>
    public abstract class WFACollideState<_T>
    {
        /// <summary>
        /// Current states.
        /// </summary>
        public MbDelegateComponent.MbCollideContext[] mStates;

        /// <summary>
        /// Names used to identify ids.
        /// </summary>
        public string[] mNames;

        /// <summary>
        /// Method used to associate a name with a _T entry.
        /// </summary>
        /// <param name="pEntry"></param>
        /// <returns></returns>
        protected abstract int EntryToId(_T pEntry);

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pCollideNames">Collisions names (will be checked acordingly to that list).</param>
        protected WFACollideState(String[] pCollideNames)
        {
            mNames = pCollideNames;
            // One slot per value of _T, and every entry starts as not colliding (OC_EXIT).
            mStates = new MbDelegateComponent.MbCollideContext[MbEnumTools.GetValuesCount<_T>()];
            for (int i = 0; i < mStates.Length; ++i)
            {
                mStates[i] = MbDelegateComponent.MbCollideContext.OC_EXIT;
            }
        }

        /// <summary>
        /// Update a state if needed.
        /// </summary>
        /// <param name="pName">pName to check.</param>
        /// <param name="pEntry">Entry corresponding to pContext.</param>
        /// <param name="pContext">New context to set.</param>
        /// <returns>True if state was updated, false otherwise.</returns>
        public bool updateState(String pName, _T pEntry, MbDelegateComponent.MbCollideContext pContext)
        {
            // The entry is updated only when the collider name matches the name mapped to that
            // entry; EntryToId must stay within both mNames and mStates.
            if (pName == mNames[EntryToId(pEntry)])
            {
                this[pEntry] = pContext;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Check context for pEntry State.
        /// </summary>
        /// <param name="pEntry">Entry to check.</param>
        /// <returns>True if collision ocured at least one time, false otherwise.</returns>
        public bool checkStateIn(_T pEntry)
        {
            // ENTER and STAY both count as being in contact.
            return this[pEntry] == MbDelegateComponent.MbCollideContext.OC_ENTER || this[pEntry] == MbDelegateComponent.MbCollideContext.OC_STAY;
        }
        public bool checkStateIn(_T pEntry1, _T pEntry2)
        {
            return this[pEntry1] == MbDelegateComponent.MbCollideContext.OC_ENTER || this[pEntry1] == MbDelegateComponent.MbCollideContext.OC_STAY
                || this[pEntry2] == MbDelegateComponent.MbCollideContext.OC_ENTER || this[pEntry2] == MbDelegateComponent.MbCollideContext.OC_STAY;
        }

        /// <summary>
        /// Set state to OC_EXIT and returns true if last state ocured in collision else returns false.
        /// </summary>
        /// <param name="pEntry">Entry to pop.</param>
        public bool popStateIn(_T pEntry)
        {
            if (this[pEntry] == MbDelegateComponent.MbCollideContext.OC_ENTER || this[pEntry] == MbDelegateComponent.MbCollideContext.OC_STAY)
            {
                this[pEntry] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                return true;
            }
            return false;
        }
        public bool popStateIn(_T pEntry1, _T pEntry2)
        {
            // Short-circuit: once one entry pops, the later ones are not checked, so the following
            // lines reset every entry to OC_EXIT anyway.
            if (popStateIn(pEntry1) || popStateIn(pEntry2))
            {
                this[pEntry1] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                this[pEntry2] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                return true;
            }
            return false;
        }
        public bool popStateIn(_T pEntry1, _T pEntry2, _T pEntry3)
        {
            if (popStateIn(pEntry1) || popStateIn(pEntry2) || popStateIn(pEntry3))
            {
                this[pEntry1] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                this[pEntry2] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                this[pEntry3] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                return true;
            }
            return false;
        }
        public bool popStateIn(_T pEntry1, _T pEntry2, _T pEntry3, _T pEntry4)
        {
            if (popStateIn(pEntry1) || popStateIn(pEntry2) || popStateIn(pEntry3) || popStateIn(pEntry4))
            {
                this[pEntry1] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                this[pEntry2] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                this[pEntry3] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                this[pEntry4] = MbDelegateComponent.MbCollideContext.OC_EXIT;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns collision state for given entry
        /// </summary>
        /// <param name="pEntry">Entry to check.</param>
        /// <returns>Collision state.</returns>
        public MbDelegateComponent.MbCollideContext this[_T pEntry]
        {
            get
            {
                return mStates[EntryToId(pEntry)];
            }

            set
            {
                mStates[EntryToId(pEntry)] = value;
            }
        }
    }
}
