namespace Quarevo.Tracking.VR {
    public class MbQuadBufferStereoCameraRight : MbAQuadBufferStereoCamera
    {
        /// <summary>
        /// Same as the left camera, but targets buffer 0.
        /// </summary>
        private void OnPreCull()
        {
            if (isInitialized())
            {
                selectDrawBuffer(MbEyeIdentifier.EI_RIGHT);
                clearDepthBuffer();
            }
        }
    }
}
