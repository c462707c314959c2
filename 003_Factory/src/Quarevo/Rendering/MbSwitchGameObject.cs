/*
 * Treats the direct children of a root object as options where only one is on at a time. A single
 * pass over the children activates the chosen one and deactivates the others.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbSwitchGameObject
    {
        public MbSwitchGameObject( GameObject pRoot )
        {
            mRoot = pRoot;
        }

        public bool setActiveByName( string pChildName )
        {
            bool lActived = false;
            if( mRoot != null )
            {
                // Every child with a matching name is activated, so duplicate names leave several
                // active; if nothing matches, all children end up inactive and the method returns
                // false.
                foreach( Transform lChild in mRoot.transform )
                {
                    if( lChild.gameObject.name == pChildName )
                    {
                        lActived = true;
                        lChild.gameObject.SetActive( true );
                    }
                    else
                    {
                        lChild.gameObject.SetActive( false );
                    }
                }
            }
            return lActived;
        }

        public bool setActive( int pChildIndex )
        {
            bool lActived = false;
            if( mRoot != null )
            {
                // The index follows transform sibling order. Example: with three children,
                // setActive(1) leaves only the second active, while setActive(5) deactivates all
                // three and returns false.
                int lIdx = 0;
                foreach( Transform lChild in mRoot.transform )
                {
                    if( lIdx == pChildIndex )
                    {
                        lActived = true;
                        lChild.gameObject.SetActive( true );
                    }
                    else
                    {
                        lChild.gameObject.SetActive( false );
                    }
                    lIdx ++;
                }
            }
            return lActived;
        }

        public int Count
        {
            get
            {
                // A null root counts as zero children, and both setters return false for it.
                if( mRoot != null )
                {
                    return mRoot.transform.childCount;
                }
                return 0;
            }
        }

        protected GameObject mRoot;
    }
}
