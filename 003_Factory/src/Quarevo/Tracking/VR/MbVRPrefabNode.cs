/*
 * Turns a VR node into a loaded prefab instance. After base initialization builds the node's
 * object, initialize loads the prefab named by the Prefab attribute under that object's parent. It
 * copies the old object's local position and rotation and destroys the old object.
 */
namespace Quarevo.Tracking.VR
{
    using System.Xml;
    using UnityEngine;
    using Quarevo.Rendering;

    /// <summary>
    /// VR prefab node class.
    /// </summary>
    public class MbVRPrefabNode : MbVR3DNode
    {
        /**
         * XML Node name.
         */
        private static readonly string C_XML_NAME   = "Prefab";
        /**
         * Prefab tag name.
         */
        protected static readonly string C_TAG_PREFAB = "Prefab";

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

            // A missing Prefab attribute gives an empty name.
            string lPrefabName = (pElement.HasAttribute(C_TAG_PREFAB)) ? pElement.GetAttribute(C_TAG_PREFAB) : string.Empty;
            // The old object is kept so its parent and local transform can be read after mObject
            // is replaced.
            GameObject lPrevObject = mObject;
            // The previous object's parent is read here, so it needs a parent at this point.
            mObject = MbUtilities.LoadPrefab(lPrefabName, getName(), lPrevObject.transform.parent.gameObject);
            setLocalPosition(lPrevObject.transform.localPosition);
            setLocalRotation(lPrevObject.transform.localRotation);
            // Destroyed last, because the two calls above still read its transform.
            MbGameObjectTools.DestroyImmediate(ref lPrevObject);
        }
    }
}
