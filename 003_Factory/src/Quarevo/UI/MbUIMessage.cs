/*
 * Carries one UI message: a message id, the id of the view it targets or came from, and JSON
 * content. Every constructor chains to the three-argument one, which defaults the view to
 * MbUIManager.C_DEFAULT_VIEW_ID and the content to an empty JSONClass.
 */
using Quarevo.Tools;

namespace Quarevo.UI
{
    public class MbUIMessage
    {
        protected int mId;
        protected int mViewId;
        protected JSONNode mContent;

        public MbUIMessage(int pId) : this(pId, new JSONClass())
        {
        }

        /// <summary>
        /// The argument order here is view id, then message id, while the (int, JSONNode) overload
        /// takes the message id first.
        /// </summary>
        public MbUIMessage(int pViewId, int pId) : this(pViewId, pId, new JSONClass())
        {
        }

        public MbUIMessage(int pId, JSONNode pContent) : this(MbUIManager.C_DEFAULT_VIEW_ID, pId, pContent)
        {
        }

        public MbUIMessage(int pViewId, int pId, JSONNode pContent)
        {
            mViewId = pViewId;
            mId = pId;
            mContent = pContent;
        }

        public bool isId(int pId)
        {
            return pId == getID();
        }

        public int getViewId()
        {
            return mViewId;
        }

        public string getSerializedContent()
        {
            return mContent.ToString();
        }

        public JSONNode getContent(string pKey)
        {
            return mContent[pKey];
        }

        public JSONNode getContent()
        {
            return mContent;
        }

        /// <summary>
        /// A null argument is ignored and the old content is kept.
        /// </summary>
        public void setContent(JSONNode pContent)
        {
            if (pContent != null)
            {
                mContent = pContent;
            }
        }

        public int getContentCount()
        {
            return mContent.Count;
        }

        public int getID()
        {
            return mId;
        }
    }
}
