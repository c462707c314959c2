/*
 * Gives tracker nodes a scale read from their XML element and wires an update hook. initialize
 * reads the optional Scale attribute, then adds an MbDelegateComponent to mObject whose update
 * delegate reaches the abstract onUpdate. updateXML writes the current scale back to the element.
 */
namespace Quarevo.Tracking.VR
{
    using System.Xml;
    using Quarevo.Rendering;

    /// <summary>
    /// Abstract VR tracker node class.
    /// </summary>
    public abstract class MbAVRTrackerNode : MbVR3DNode
    {
        /**
         * Scale tag name.
         */
        protected static readonly string C_TAG_SCALE = "Scale";
        protected MbDelegateComponent mDelegate = null;
        protected float mScale;

        public override void initialize(XmlElement pElement, MbVRSettings pSettings)
        {
            base.initialize(pElement, pSettings);
            // A missing Scale attribute gives 1.0.
            mScale = (pElement.HasAttribute(C_TAG_SCALE)) ? MbUtilities.StringToFloat(pElement.GetAttribute(C_TAG_SCALE)) : 1.0f;
            // This runs after base.initialize and uses mObject; the registered delegate is the
            // private overload below, not the abstract hook.
            mDelegate = mObject.AddComponent<MbDelegateComponent>();
            mDelegate.setUpdateDelegate(new MbDelegateComponent.UpdateDelegate(onUpdate));
        }

        protected override void updateXML()
        {
            base.updateXML();
            mElement.SetAttribute(C_TAG_SCALE, getScale().ToString());
        }

        /**
         * Get the tracker's scale.
         * \return The tracker's scale.
         */
        public float getScale()
        {
            return(mScale);
        }

        /// <summary>
        /// Matches the UpdateDelegate signature, drops the component argument and forwards to the
        /// subclass hook.
        /// </summary>
        private void onUpdate(MbDelegateComponent pComponent)
        {
            onUpdate();
        }
        /// <summary>
        /// Each concrete tracker puts its per-update behaviour here.
        /// </summary>
        protected abstract void onUpdate();
    }
}
