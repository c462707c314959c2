namespace Quarevo.Tracking.VR {
    public class MbQuadBufferStereoCameraLeft : MbAQuadBufferStereoCamera
    {
        /// <summary>
        /// Before culling, select the left buffer and clear its depth so the other eye's depth does
        /// not hide this eye's geometry.
        /// </summary>
        private void OnPreCull()
        {
            if (isInitialized())
            {
                selectDrawBuffer(MbEyeIdentifier.EI_LEFT);
                clearDepthBuffer();
            }
        }
    }
}
