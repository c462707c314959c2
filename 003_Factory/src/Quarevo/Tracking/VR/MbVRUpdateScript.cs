/*
 * Drives tracked scene nodes from an external tracking driver. init stores the nodes and a scale,
 * then starts the driver on a port. Each frame, every node's current local pose is passed in as a
 * default, and it is replaced only when the driver reports success and the node has a graph
 * object.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Quarevo.Tracking.VR
{
    public class MbVRUpdateScript : MonoBehaviour
    {
        protected bool mInitialized;
        protected Vector3 mScale;
        protected List<MbVR3DNode> mTrackedNodes;
        

        public void init(List<MbVR3DNode> pTrackedNodes, Vector3 pScale, int pPort)
        {
            mScale = pScale;
            mTrackedNodes = pTrackedNodes;

            mInitialized = true;

            MbVRTrackingDriver.Start(pPort);
        }


        public void stop()
        {
            // The flag is cleared before the driver stops, so Update stops querying it.
            mInitialized = false;

            MbVRTrackingDriver.Stop();
        }


        void Update()
        {
            // Does nothing before init is called or after stop; mTrackedNodes is null until init.
            if (!mInitialized)
                return;

            foreach (MbVR3DNode iT in mTrackedNodes)
            {
                Vector3 lPosition = iT.getLocalPosition();
                Quaternion lRotation = iT.getLocalRotation();

                // The ref arguments start as the node's current pose, so a failed read leaves
                // those values in place.
                bool lResult = MbVRTrackingDriver.GetPositionOrientation(iT.getTracker(), ref lPosition, ref lRotation, mScale);

                GameObject lNode = iT.getGraphObject();

                if (lNode != null && lResult)
                {
                    lNode.transform.localPosition = lPosition;
                    lNode.transform.localRotation = lRotation;
                }
            }
        }
    }
}
