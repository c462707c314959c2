/*
 * Darkens the view of the camera this component sits on by drawing a quad in front of it after
 * each render. The quad's fade value ramps between 0 and 1 over time, and a clock icon can appear
 * over the darkest part. The trigger methods set the shared state: start time, duration, direction
 * and combined or separate mode. On each Update, doFading ends phases and flips direction, while
 * OnPostRender turns elapsed time into the fade value that OnGUI reuses for the clock. A combined
 * fade goes dark and then clears by itself; a separate fade stays dark after triggerFadeIn until
 * triggerFadeOut clears it.
 */
using UnityEngine;

namespace Quarevo.Rendering
{
    public class MbFadeInOut : MonoBehaviour
    {
        public delegate void onFadeInDoneDelegate();
        /// <summary>
        /// Static, so every instance shares it; doFading calls it at the first phase end after it
        /// is set, then clears it.
        /// </summary>
        public static onFadeInDoneDelegate OnFadeInDoneDelegate = null;

        protected static readonly int C_CLOCK_ICON_SIZE = 490;
        
        protected Material mFadeMaterial;
        protected int mMaterialFadeId;
        /// <summary>
        /// When mFadingIn is true, the fade value falls from 1 toward 0 and the screen clears; when
        /// false, the value rises.
        /// </summary>
        protected bool mFadeSequence, mFadingIn;
        protected bool mSeparatedFade;
        protected float mTimeMarker;
        protected Mesh mPlaneMesh;
        protected float mFadeDuration;

        protected GameObject mQuad;
        protected Material mQuadMaterial;

        protected Texture mClockTexture;
        protected float mCurrentUIAlpha;
        protected bool mShowClock;
        
        void Start()
        {
            mFadeMaterial = new Material(Shader.Find(MbConstants.C_SHADER_FADE_BLACK));
            mMaterialFadeId = Shader.PropertyToID("_Fade");

            mFadeSequence = false;

            mFadingIn = false;
            mFadeDuration = 0.2f;
            mTimeMarker = -1f;

            mClockTexture = Resources.Load<Texture>("Textures/Clock/time_passes");

            Debug.LogWarning("Textures/Clock/time_passes.png");

            if (mClockTexture == null)
            {
                Debug.LogError("Clock texture does not exist");
            }

            // A 2x2 quad centred on the origin in the XY plane; OnPostRender places it 0.3 units
            // in front of the camera.
            mPlaneMesh = new Mesh();
            Vector3[] lPos = new Vector3[]
                                 {
                                     new Vector3(-1, -1, 0),
                                     new Vector3(-1, 1, 0),
                                     new Vector3(1, 1, 0),
                                     new Vector3(1, -1, 0)
                                 };

            int[] lTris = new int[] // To keep CCW.
                              {
                                  0, 1, 2,
                                  0, 2, 3
                              };

            mPlaneMesh.vertices = lPos;
            mPlaneMesh.triangles = lTris;
            mPlaneMesh.RecalculateBounds();
        }
        
        void Update()
        {
            doFading();
        }

        void OnPostRender()
        {
            if (mFadeSequence)
            {
                // Each phase of a combined fade lasts half of mFadeDuration, and a separate fade's
                // phase lasts the full duration. Example: with triggerFade(1) and 0.25 s elapsed,
                // the value is 0.25 / 0.5 = 0.5; clamping holds it at 1 once the phase time has
                // passed.
                float lFade = Mathf.Clamp01((Time.time - mTimeMarker) / (mFadeDuration / (mSeparatedFade ? 1f : 2f)));
                if (mFadingIn)
                {
                    lFade = 1f - lFade;
                }
                Matrix4x4 lMatrix = Matrix4x4.TRS(Vector3.forward * 0.3f, Quaternion.identity, Vector3.one);
                // DrawMeshNow draws at once with the pass that was set last, so SetPass must come
                // before it.
                mFadeMaterial.SetPass(0);
                mFadeMaterial.SetFloat(mMaterialFadeId, lFade);
                Graphics.DrawMeshNow(mPlaneMesh, this.transform.localToWorldMatrix * lMatrix);

                // Stored for OnGUI, which runs in a separate callback and cannot see the local
                // value.
                mCurrentUIAlpha = lFade;
            }
        }

        void OnGUI()
        {
            if (mFadeSequence && (mClockTexture != null) && mShowClock)
            {
                // Clock alpha stays at or below 0 until the fade reaches 0.75 and becomes 1 at
                // full fade; for example, (0.875 - 0.75) * 4 = 0.5.
                GUI.color = new Color(1f, 1f, 1f, (mCurrentUIAlpha - 0.75f)*4f);
                GUI.DrawTexture(new Rect(Screen.width*0.5f - C_CLOCK_ICON_SIZE*0.5f, Screen.height*0.5f - C_CLOCK_ICON_SIZE*0.5f, C_CLOCK_ICON_SIZE, C_CLOCK_ICON_SIZE), mClockTexture);
                GUI.color = Color.white;
            }
        }
            
        public void triggerFade(float pDuration)
        {
            mFadeDuration = pDuration;
            mFadeSequence = true;
            mSeparatedFade = false;
            mFadingIn = false;
            mTimeMarker = Time.time;
            // Only combined fades longer than 4 s show the clock, and doFading then extends the
            // dark hold.
            mShowClock = (pDuration > 4f);
        }

        public void triggerFadeIn(float pDuration, onFadeInDoneDelegate pDelegate = null)
        {
            mSeparatedFade = true;
            mFadeSequence = true;
            mFadingIn = false;
            mFadeDuration = pDuration;
            mTimeMarker = Time.time;
            
            // Replaces any pending callback, even with null.
            OnFadeInDoneDelegate = pDelegate;
        }

        public void triggerFadeOut(float pDuration)
        {
            // Starts the clearing phase from now but changes neither mFadeSequence nor
            // mSeparatedFade, so it only acts on a separate fade that triggerFadeIn has already
            // started.
            mFadingIn = true;
            mFadeDuration = pDuration;
            mTimeMarker = Time.time;
        }

        public void triggerFadeWithDelegate(float pDuration, onFadeInDoneDelegate pDelegate)
        {
            OnFadeInDoneDelegate = pDelegate;
            mFadeDuration = pDuration;
            mFadeSequence = true;
            mSeparatedFade = false;
            mFadingIn = false;
            mTimeMarker = Time.time;
        }

        public void doFading()
        {
            if (mFadeSequence)
            {
                // With the clock shown, a phase ends at (duration - 2) / divisor + 2 seconds
                // instead of duration / divisor. Example: triggerFade(6) ramps to dark in 3 s, but
                // the phase ends at 4 s, which gives one second of full darkness with the clock.
                if ((Time.time - mTimeMarker >= (mFadeDuration - 2) / (mSeparatedFade ? 1f : 2f) + 2f && mShowClock) || (Time.time - mTimeMarker >= ((mFadeDuration) / (mSeparatedFade ? 1f : 2f)) && !mShowClock))
                {
                    // The end of a clearing phase finishes the whole sequence and resets the
                    // separate-fade flag.
                    if (mFadingIn == true)
                    {
                        mFadeSequence = false;
                        mShowClock = false;
                        if (mSeparatedFade)
                        {
                            mSeparatedFade = !mSeparatedFade;
                        }
                    }
                    // In a combined fade, the end of the darkening phase restarts the timer and
                    // reverses direction, so the screen clears without another call. In a separate
                    // fade nothing changes here, so the screen stays dark and this block runs
                    // again every frame until triggerFadeOut.
                    if (mSeparatedFade == false && mFadeSequence == true)
                    {
                        mTimeMarker = Time.time;
                        mFadingIn = !mFadingIn;
                    }

                    // In a combined fade, this fires at the moment the screen has just become
                    // fully dark.
                    if (OnFadeInDoneDelegate != null)
                    {
                        OnFadeInDoneDelegate();
                        OnFadeInDoneDelegate = null;
                    }
                }
            }
        }

    }
}
