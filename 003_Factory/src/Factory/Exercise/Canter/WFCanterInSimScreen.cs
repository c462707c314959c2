/*
 * Drives an in-simulation monitor built from named scene objects under a root. Each screen
 * configuration needs an overlay plane, an effect plane, a camera anchor and its ".Target" child.
 * The constructor sets up the requested configuration and falls back to another one when objects
 * are missing. It then hides the other configurations' planes and switches the screen on. A camera
 * renders into a 640x360 texture. The effect plane shows the "off", "noise" (incident) or "alert"
 * texture, and state is read back from which texture is bound.
 */
using System;
using UnityEngine;
using Coherent.UI.Binding;
using Quarevo;
using Quarevo.Logger;
using Quarevo.Rendering;
using Quarevo.Tools;
using Quarevo.Vulcan.Object;

namespace Factory.Exercise.Canter
{
    public class WFCanterInSimScreen
    {
        /// <summary>
        /// The prefixes are joined with the enum value's name, so a configuration named X looks for
        /// "effectPlane_X", "overlay_X", "camera_X" and "camera_X.Target".
        /// </summary>
        protected static readonly string C_CAM_POS_OBJ = "camera_";
        protected static readonly string C_CAM_TARGET_OBJ = ".Target";
        protected static readonly string C_EFFECT_OBJ_NAME = "effectPlane_";
        protected static readonly string C_OVERLAY_OBJ_NAME = "overlay_";

        protected static readonly string C_ALERT_TEXTURE  = "Graphics/Models/Canter/Misc/screenAlert.png";
        protected static readonly string C_NOISE_TEXTURE  = "Graphics/Models/Canter/Misc/screenNoise.png";
        protected static readonly string C_OFF_TEXTURE    = "Graphics/Models/Canter/Misc/screenOff.png";
        protected static readonly string C_OVERLAY_TEX_PATH = "Graphics/Models/Canter/Misc/Overlays/";
        protected static readonly int    C_RTT_RES_X = 640;
        protected static readonly int    C_RTT_RES_Y = 360;

        protected GameObject    mCameraObject;
        protected GameObject    mEffectObject;
        protected GameObject    mOverlayObject;
        protected Texture2D     mNoiseTexture;
        protected Texture2D     mOffTexture;
        protected Texture2D     mOverlayTexture;
        protected Texture2D     mAlertTexture;
        /// <summary>
        /// True while the screen is powered; turnOff, setIncident and setAlert check it before
        /// touching renderers.
        /// </summary>
        protected bool          mOn;

        public WFCanterInSimScreen (GameObject pRoot, string pOverlayFile, WFCanterScreenConf pConf)
        {
            mOn             = false;
            mNoiseTexture   =   MbUtilities.LoadTextureFromFile (MbUtilities.GetAssetsDirectory () + C_NOISE_TEXTURE);
            mOffTexture     =   MbUtilities.LoadTextureFromFile (MbUtilities.GetAssetsDirectory () + C_OFF_TEXTURE);
            mAlertTexture   =   MbUtilities.LoadTextureFromFile (MbUtilities.GetAssetsDirectory () + C_ALERT_TEXTURE);
            mOverlayTexture =   MbUtilities.LoadTextureFromFile (MbUtilities.GetAssetsDirectory () + C_OVERLAY_TEX_PATH + pOverlayFile);

            // If the requested configuration lacks any of its four objects, no view is created yet
            // and the loop below tries the others.
            initView (pConf, pRoot);

            Shader lQuarevoUnlitTransparentDiffuse = Shader.Find (MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_DIFFUSE);
            
            if(lQuarevoUnlitTransparentDiffuse == null)
            {
                MbLogger.LogError( "WFCanterInSimScreen: could not find shader " + MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_DIFFUSE );
            }

            // Until a view exists, each other configuration is tried in turn with initView. Once
            // one succeeds, the overlay and effect planes of the remaining configurations are
            // hidden so that only the active screen draws.
            foreach(WFCanterScreenConf lConf in MbEnumTools.GetValues<WFCanterScreenConf> ())
            {
                if(lConf != pConf)
                {
                    if(isOk ()) // is this view initialized?
                    {
                        GameObject lCurrentOverlayObj   =   MbGameObjectTools.FindByName (C_OVERLAY_OBJ_NAME + lConf, pRoot);
                        GameObject lCurrentEffectObj    =   MbGameObjectTools.FindByName (C_EFFECT_OBJ_NAME + lConf, pRoot);

                        if(lCurrentOverlayObj != null)
                        {
                            // The shader is swapped only when it was found; the renderer is
                            // disabled either way.
                            if(lQuarevoUnlitTransparentDiffuse != null)
                                lCurrentOverlayObj.GetComponent <Renderer> ().material.shader = lQuarevoUnlitTransparentDiffuse;
                            lCurrentOverlayObj.GetComponent <Renderer> ().enabled = false;
                        }

                        if(lCurrentEffectObj != null)
                        {
                            if(lQuarevoUnlitTransparentDiffuse != null)
                                lCurrentEffectObj.GetComponent <Renderer> ().material.shader = lQuarevoUnlitTransparentDiffuse;
                            lCurrentEffectObj.GetComponent <Renderer> ().enabled = false;
                        }
                    }
                    else
                    {
                        initView (lConf, pRoot);
                    } 
                }
            }

            // mOn starts false, so this call shows the overlay and hides the effect plane,
            // provided a view was set up.
            turnOn ();
        }

        public bool     isOn ()
        {
            return mOn;
        }

        public void     turnOn ()
        {
            // Turning on twice, or with no view, does nothing.
            if(!mOn && isOk ())
            {
                mOn                                             = true;

                mEffectObject.GetComponent <Renderer> ().enabled  = false;
                mOverlayObject.GetComponent <Renderer> ().enabled = true;
            }
        }

        public void     turnOff ()
        {
            if(mOn && isOk ())
            {
                // The incident is cleared first, while mOn is still true, because setIncident is
                // ignored once the screen is off.
                setIncident (false);

                mOn                                               = false;
                mEffectObject.GetComponent <Renderer> ().enabled  = true;
                // When off, the effect plane stays visible and shows the "off" image instead of
                // the overlay.
                mEffectObject.GetComponent <Renderer> ().material.mainTexture  = mOffTexture;
                mOverlayObject.GetComponent <Renderer> ().enabled = false;
            }
        }

        /// <summary>
        /// Enabling shows the effect plane with the noise texture and starts the jitter component;
        /// disabling hides the plane and rebinds the off texture, which also makes hasIncident
        /// false.
        /// </summary>
        public void     setIncident (bool pEnable)
        {
            if(mOn && isOk ())
            {
                mEffectObject.GetComponent <Renderer>  ().enabled = pEnable;
                mEffectObject.GetComponent <MbDelegateComponent> ().enabled   = pEnable;
                mEffectObject.GetComponent <Renderer>  ().material.mainTexture   = pEnable ? mNoiseTexture : mOffTexture;
            }
        }

        public void     setAlert (bool pEnable)
        {
            // Ignored while an incident is shown, so an alert never replaces the noise image.
            if(mOn && !hasIncident () && isOk ())
            {
                mEffectObject.GetComponent <Renderer> ().enabled = pEnable;
                mEffectObject.GetComponent <Renderer> ().material.mainTexture = pEnable ? mAlertTexture : mOffTexture;
                // Resets the offset the noise jitter may have left, so the alert image is drawn
                // unshifted.
                mEffectObject.GetComponent <Renderer> ().material.mainTextureOffset = Vector2.zero;
            }
        }

        /// <summary>
        /// Incident state is not stored separately; it is true exactly when the effect material's
        /// texture is the noise texture.
        /// </summary>
        public bool     hasIncident ()
        {
            return isOk () && mEffectObject.GetComponent <Renderer> ().material.mainTexture == mNoiseTexture;
        }

        public RenderTexture    getRenderTexture ()
        {
            if(isOk ())
            {
                // Null is returned when no view was set up.
                return mCameraObject.GetComponent<Camera> ().targetTexture;
            }

            return null;
        }

        protected bool checkIfViewIsAvailable (WFCanterScreenConf pConf, GameObject pRoot)
        {
            // All four objects must exist; a single missing one makes the configuration unusable.
            return  MbGameObjectTools.FindByName (C_EFFECT_OBJ_NAME + pConf, pRoot) != null && 
                    MbGameObjectTools.FindByName (C_OVERLAY_OBJ_NAME + pConf, pRoot) != null &&
                    MbGameObjectTools.FindByName (C_CAM_POS_OBJ + pConf, pRoot) != null &&
                    MbGameObjectTools.FindByName (C_CAM_POS_OBJ + pConf + C_CAM_TARGET_OBJ, pRoot) != null;
        }

        protected void  initView (WFCanterScreenConf pConf, GameObject pRoot)
        {
            // When the configuration is incomplete, the current fields are left unchanged.
            if(checkIfViewIsAvailable (pConf, pRoot))
            {
                // A camera from an earlier view is destroyed before a new one is made; the overlay
                // and effect references are simply replaced.
                if(isOk ())
                {
                    GameObject.Destroy (mCameraObject);
                }

                mOverlayObject = MbGameObjectTools.FindByName (C_OVERLAY_OBJ_NAME + pConf, pRoot);
                mOverlayObject.GetComponent <Renderer> ().material.mainTexture  = mOverlayTexture;
                // Both planes get the same blend shader with depth testing off, white tint and no
                // shadows, so they draw over the scene geometry.
                mOverlayObject.GetComponent <Renderer> ().material.shader       = Shader.Find (MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
                mOverlayObject.GetComponent <Renderer> ().material.color        = Color.white;
                mOverlayObject.GetComponent <Renderer> ().shadowCastingMode     = UnityEngine.Rendering.ShadowCastingMode.Off;

                mEffectObject = MbGameObjectTools.FindByName (C_EFFECT_OBJ_NAME + pConf, pRoot);

                mEffectObject.GetComponent <Renderer> ().material.shader        = Shader.Find (MbConstants.C_SHADER_QUAREVO_UNLIT_TRANSPARENT_BLEND_DIFFUSE_MASK_ZTESTOFF);
                mEffectObject.GetComponent <Renderer> ().material.color         = Color.white;
                mEffectObject.GetComponent <Renderer> ().shadowCastingMode      = UnityEngine.Rendering.ShadowCastingMode.Off;

                mCameraObject = MbGameObjectTools.CreatePerspectiveCamera (pRoot.name + "_ScreenCam", 60, 0.01f, 20f, Color.white);
                mCameraObject.transform.parent = pRoot.transform;

                mCameraObject.transform.position = MbGameObjectTools.FindByName (C_CAM_POS_OBJ + pConf, pRoot).transform.position;
                // The camera sits at the "camera_" anchor and is aimed at the position of its
                // ".Target" object.
                mCameraObject.transform.LookAt (MbGameObjectTools.FindByName (C_CAM_POS_OBJ + pConf + C_CAM_TARGET_OBJ, pRoot).transform.position);

                // The render texture uses C_RTT_RES_X by C_RTT_RES_Y with a 24-bit depth buffer;
                // getRenderTexture hands this texture out.
                mCameraObject.GetComponent <Camera> ().targetTexture      = new RenderTexture (C_RTT_RES_X, C_RTT_RES_Y, 24);
                mCameraObject.GetComponent <Camera> ().targetTexture.name = pRoot.name + "_RenderTexture";

                installNoiseComponent ();
            }
        }

        /// <summary>
        /// Most public methods do nothing unless all three objects are present.
        /// </summary>
        protected bool isOk ()
        {
            return  mCameraObject != null && mOverlayObject != null && mEffectObject != null;
        }

        protected void installNoiseComponent ()
        {
            MbDelegateComponent lComponent = MbDelegateComponent.Add (mEffectObject, "TroubleNoise");
            // On every update while enabled, the effect texture offset is set to a random value in
            // [-1, 1] on each axis, which makes the noise image flicker.
            lComponent.setUpdateDelegate ((MbDelegateComponent pThis) => {
                mEffectObject.GetComponent <Renderer> ().material.mainTextureOffset = new Vector2 (MbRandom.Range (-1.0f, 1.0f), MbRandom.Range (-1.0f, 1.0f));
            });

            // The component starts disabled; only setIncident(true) turns it on.
            lComponent.enabled = false;
            return;
        }
    }
}
