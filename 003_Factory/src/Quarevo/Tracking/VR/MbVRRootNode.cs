namespace Quarevo.Tracking.VR
{
    using Quarevo.Rendering;

    /// <summary>
    /// VR root node class.
    /// </summary>
    public class MbVRRootNode : MbVR3DNode
    {
        /**
         * Default constructor.
         */
        public MbVRRootNode()
        {
            // The root node builds its own game object with a null parent, so it sits at the top
            // of the hierarchy.
            mObject = MbGameObjectTools.BuildGameObject("VRRootNode", null);
        }

    }
}
