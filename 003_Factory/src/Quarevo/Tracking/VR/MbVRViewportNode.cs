namespace Quarevo.Tracking.VR
{
    using System.Xml;

    /// <summary>
    /// VR viewport node class.
    /// </summary>
    public class MbVRViewportNode : MbVR3DNode
    {
        /// <summary>
        /// Pixel rectangle of the viewport, filled from XML in initialize.
        /// </summary>
        protected int mWidth;
        protected int mHeight;
        protected int mTop;
        protected int mLeft;
        /**
         * XML Node name.
         */
        private static readonly string C_XML_NAME    = "Viewport";
        /**
         * Width tag name.
         */
        protected static readonly string C_TAG_WIDTH  = "Width";
        /**
         * Height tag name.
         */
        protected static readonly string C_TAG_HEIGHT = "Height";
        /**
         * Top tag name.
         */
        protected static readonly string C_TAG_TOP    = "Top";
        /**
         * Left tag name.
         */
        protected static readonly string C_TAG_LEFT   = "Left";

        public override string getXMLNodeName()
        {
            return(C_XML_NAME);
        }

        public override void initialize(XmlElement pElement, MbVRSettings pSettings)
        {
            base.initialize(pElement, pSettings);
            // int.Parse throws on a non-integer attribute instead of falling back to the default.
            if(pElement.HasAttribute(C_TAG_WIDTH))
                setWidth(int.Parse(pElement.GetAttribute(C_TAG_WIDTH)));
            else
                setWidth(1);
 
            if(pElement.HasAttribute(C_TAG_HEIGHT))
                setHeight(int.Parse(pElement.GetAttribute(C_TAG_HEIGHT)));
            else
                setHeight(1);

            if(pElement.HasAttribute(C_TAG_TOP))
                setTop(int.Parse(pElement.GetAttribute(C_TAG_TOP)));
            else
                setTop(0);

            if(pElement.HasAttribute(C_TAG_LEFT))
                setLeft(int.Parse(pElement.GetAttribute(C_TAG_LEFT)));
            else
                setLeft(0);
        }

        /**
         * Set the viewport width.
         * \param pValue The new viewport width.
         */
        public void setWidth(int pValue)
        {
            mWidth = pValue;
        }

        /**
         * Get the viewport width.
         * \return The viewport width.
         */
        public int getWidth()
        {
            return(mWidth);
        }

        /**
         * Set the viewport height.
         * \param pValue The new viewport height.
         */
        public void setHeight(int pValue)
        {
            mHeight = pValue;
        }

        /**
         * Get the viewport height.
         * \return The viewport height.
         */
        public int getHeight()
        {
            return(mHeight);
        }

        /**
         * Set the viewport top.
         * \param pValue The new viewport top.
         */
        public void setTop(int pValue)
        {
            mTop = pValue;
        }

        /**
         * Get the viewport top.
         * \return The viewport top.
         */
        public int getTop()
        {
            return(mTop);
        }

        /**
         * Set the viewport Left.
         * \param pValue The new viewport Left.
         */
        public void setLeft(int pValue)
        {
            mLeft = pValue;
        }

        /**
         * Get the viewport Left.
         * \return The viewport Left.
         */
        public int getLeft()
        {
            return(mLeft);
        }
    }
}
