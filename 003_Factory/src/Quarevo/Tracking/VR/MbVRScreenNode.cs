namespace Quarevo.Tracking.VR
{
    using System.Xml;
    using UnityEngine;

    /// <summary>
    /// VR screen node class.
    /// </summary>
    public class MbVRScreenNode : MbVR3DNode
    {
        /**
         * XML Node name.
         */
        private static readonly string C_XML_NAME  = "Screen";
        /**
         * Width tag name.
         */
        protected static readonly string C_TAG_WIDTH  = "Width";
        /**
         * Height tag name.
         */
        protected static readonly string C_TAG_HEIGHT = "Height";

        public override string getXMLNodeName()
        {
            return(C_XML_NAME);
        }

        /**
         * Initialize with XML nodes.
         */
        public override void initialize(XmlElement pElement, MbVRSettings pSettings)
        {
            base.initialize(pElement, pSettings);
            // Width and height default to 1 when the attribute is missing.
            float lWidth = (pElement.HasAttribute(C_TAG_WIDTH)) ? MbUtilities.StringToFloat(pElement.GetAttribute(C_TAG_WIDTH)) : 1.0f;
            float lHeight = (pElement.HasAttribute(C_TAG_HEIGHT)) ? MbUtilities.StringToFloat(pElement.GetAttribute(C_TAG_HEIGHT)) : 1.0f;
            // Width is stored in the x scale and height in the z scale, with y set to zero, so the
            // screen is a flat plane in local XZ.
            getGraphObject().transform.localScale = new Vector3(lWidth, 0, lHeight);
        }

        /**
         * Update the associated XML node.
         */
        protected override void updateXML()
        {
            base.updateXML();
            // Width and height are read back from the scale, so XML always mirrors the current
            // transform.
            mElement.SetAttribute(C_TAG_WIDTH, getWidth().ToString());
            mElement.SetAttribute(C_TAG_HEIGHT, getHeight().ToString());
        }

        /**
         * Get the screen width.
         * \return The screen width.
         */
        public float getWidth()
        {
            // Width lives in the x scale set at initialization.
            return(getGraphObject().transform.localScale.x);
        }

        /**
         * Get the screen height.
         * \return The screen height.
         */
        public float getHeight()
        {
            // Height lives in the z scale, not y.
            return(getGraphObject().transform.localScale.z);
        }
    }
}
