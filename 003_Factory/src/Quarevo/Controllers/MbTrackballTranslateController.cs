/*
 * Camera with two modes around a focus point. Trackball mode orbits the focus and can pick a new
 * target by raycast, while free mode turns and pans the view. Drag rotation and pan are held in
 * mTempRelativeRotation and mTempRelativeTranslation, which updateCamera adds to the committed
 * anchor rotation and focus position. LateUpdate folds them into the committed values on any frame
 * without drag, zoom or pick input. The focus distance is changed by a two-finger pinch, the zoom
 * button or the scroll wheel, clamped to [mMinDistanceFromFocus, mMaxDistanceFromFocus], and set
 * from the target's bounds by zoomFit and updateMinDistanceFromFocus.
 */
using UnityEngine;

namespace Quarevo.Controllers
{
	public class MbTrackballTranslateController : MonoBehaviour 
	{
		protected Vector3? lastMousePosition = null;

		public enum CameraMode
		{
			eTrackball = 0,
			eFree = 1
		}

		public CameraMode	mCameraMode;

		public float mMinDistanceFromFocus = 0.3f;
		public float mMaxDistanceFromFocus = 10.0f;

		public float	mRotateSpeed = 0.2f;
		public float	mTranslateSpeed = 0.025f;
		public float	mZoomSpeed = 0.1f;

		public KeyCode	mTrackballRotateButton = KeyCode.Mouse0;
		public KeyCode	mTrackballPickTargetButton = KeyCode.Mouse1;

		public KeyCode	mZoomButton = KeyCode.Mouse2;
		public KeyCode	mFreeModeRotateButton = KeyCode.Mouse0;
		public KeyCode	mFreeModeTranslateButton = KeyCode.Mouse1;

		public KeyCode	mResetRotateButton = KeyCode.E;
		public KeyCode	mZoomFitButton = KeyCode.F;

		/// <summary>
		/// Both are yaw (x) and pitch (y) in degrees. The temporary part belongs to the current
		/// drag and is added to the anchor once input stops.
		/// </summary>
		private Vector2 mTempRelativeRotation  = new Vector2(0,0);
		private Vector2 mCameraAnchorRotation = new Vector2(0,0);

		private float		mDistanceFromFocus = 2.0f;

		private Vector3		mCurrentTargetPosition = new Vector3(0,0,0);
		private Vector3		mTempRelativeTranslation = new Vector3(0,0,0);

		public GameObject	mTarget;

		public Camera		mCamInfo;

		public bool mUseTouchZoom = true;
		public float mTouchZoomSpeed = 0.1f;
		/// <summary>
		/// Distance between the two touches in the previous frame, or -1 when the last frame did
		/// not have exactly two touches, which marks the start of a pinch.
		/// </summary>
		private float mLastTouchesDist = -1.0f;

		private void resetRotation()
		{

		}

		/// <summary>
		/// Focus point including any pan not yet committed.
		/// </summary>
		Vector3 getCurrentTargetPosition()
		{
			return mCurrentTargetPosition + mTempRelativeTranslation;
		}

		void findCamera()
		{
			mCamInfo = GetComponent<Camera>();
			if(mCamInfo == null)
			{
				Camera[] cameras = GetComponentsInChildren<Camera>();
				if(cameras.Length > 0)
				{
					mCamInfo = cameras[0];
				}
			}
		}
		
		// Use this for initialization
		void Start () 
		{
			if(mCamInfo == null)
			{
				findCamera();
			}

			// The focus starts at the target's position, or at the camera's own position when
			// there is no target.
			mCurrentTargetPosition = mTarget != null ? mTarget.transform.position : transform.position + new Vector3(0,0,0);
			
			updateCamera();
		}

		/// <summary>
		/// Converts yaw and pitch in degrees to the unit vector (sin yaw·cos pitch, sin pitch, cos
		/// yaw·cos pitch). With true it includes the drag in progress. Example: yaw 90 and pitch 0
		/// give (1,0,0).
		/// </summary>
		private Vector3 getViewDir(bool pIncludeNonFinishedRotation)
		{
			Vector3 viewDir;

			if(pIncludeNonFinishedRotation)
			{
				viewDir = new Vector3(Mathf.Sin((mCameraAnchorRotation.x + mTempRelativeRotation.x) * Mathf.PI/180f) * Mathf.Cos((mCameraAnchorRotation.y + mTempRelativeRotation.y) * Mathf.PI/180f) , Mathf.Sin((mCameraAnchorRotation.y + mTempRelativeRotation.y) * Mathf.PI/180f) ,Mathf.Cos((mCameraAnchorRotation.x + mTempRelativeRotation.x) * Mathf.PI/180f) * Mathf.Cos((mCameraAnchorRotation.y + mTempRelativeRotation.y) * Mathf.PI/180f)).normalized;
			}else{ 
				viewDir = new Vector3(Mathf.Sin(mCameraAnchorRotation.x * Mathf.PI/180f) * Mathf.Cos(mCameraAnchorRotation.y * Mathf.PI/180f) , Mathf.Sin(mCameraAnchorRotation.y * Mathf.PI/180f) ,Mathf.Cos(mCameraAnchorRotation.x * Mathf.PI/180f) * Mathf.Cos(mCameraAnchorRotation.y * Mathf.PI/180f)).normalized;
			}

			return viewDir;
		}

		/// <summary>
		/// Rebuilds the transform from scratch: it moves to the focus, yaws about world down and
		/// pitches about its own right axis by the negated total angles, then backs off
		/// mDistanceFromFocus along its local back axis. Because the previous transform is not
		/// used, several calls in one frame give the same result.
		/// </summary>
		private void updateCamera()
		{
			transform.position = new Vector3(0,0,0);
			transform.rotation = Quaternion.identity;

			transform.Translate(getCurrentTargetPosition());
			
			
			transform.RotateAround(transform.position, new Vector3(0, -1, 0), -mCameraAnchorRotation.x - mTempRelativeRotation.x);
			transform.RotateAround(transform.position, transform.right, -mCameraAnchorRotation.y - mTempRelativeRotation.y);
			
			transform.Translate(new Vector3(0,0,-mDistanceFromFocus));
		}

		/// <summary>
		/// Sets only the committed angles; the camera moves at the next updateCamera.
		/// </summary>
		public void setRotation(float pPhi, float pTheta)
		{
			mCameraAnchorRotation = new Vector2(pPhi, pTheta);
		}
		
		// Update is called once per frame
		void LateUpdate () 
		{

			// Set by any active input this frame. If it is still false at the end, the drag state
			// is committed and cleared.
			bool zoom = false;

			if(mUseTouchZoom)
			{
				if (Input.touches.Length == 2)
				{
					Vector2 touchZero = Input.GetTouch(0).position;
					Vector2 touchOne = Input.GetTouch(1).position;
					
					float curDist = Vector2.Distance(touchZero, touchOne);
					// The first frame of a pinch only records the distance. After that, spreading
					// the fingers increases the distance by the pixel change times mZoomSpeed.
					if (mLastTouchesDist != -1.0f)
					{
						//Zoom it.
						mDistanceFromFocus += ((curDist - mLastTouchesDist) * mZoomSpeed);
						if(mDistanceFromFocus < mMinDistanceFromFocus)
							mDistanceFromFocus = mMinDistanceFromFocus;
						
						if(mDistanceFromFocus > mMaxDistanceFromFocus)
							mDistanceFromFocus = mMaxDistanceFromFocus;
						
						updateCamera();
					}
					mLastTouchesDist = curDist;
					
				}	
				else
				{
					mLastTouchesDist = -1.0f;
				}
			}

			if(Input.GetKeyDown(mResetRotateButton))
			{
				mTempRelativeRotation = new Vector2(0,0);
				mCameraAnchorRotation = new Vector2(0,0);
				updateCamera();
				zoom = true;
			}

			// zoomFit sets the distance directly, without applying the min/max clamp.
			if(Input.GetKeyDown(mZoomFitButton) && mTarget != null)
			{
				zoomFit();
				updateCamera();
			}

			// The zoom, rotate and pan drags all share lastMousePosition.
			if(Input.GetKey(mZoomButton))
			{
				Vector3 mousePosition = Input.mousePosition;
				if(lastMousePosition != null) 
				{
					float deltaY = (mousePosition.y - ((Vector3) lastMousePosition).y) * mZoomSpeed;
					mDistanceFromFocus += deltaY;

					if(mDistanceFromFocus < mMinDistanceFromFocus)
						mDistanceFromFocus = mMinDistanceFromFocus;
					
					if(mDistanceFromFocus > mMaxDistanceFromFocus)
						mDistanceFromFocus = mMaxDistanceFromFocus;
					updateCamera();
				} 

				zoom = true;
				lastMousePosition = mousePosition;
			}

			// Mouse scroll wheel zoom
			if(Input.GetAxis("Mouse ScrollWheel")<0)
			{
				if(mDistanceFromFocus + (mZoomSpeed * 5) > mMaxDistanceFromFocus )
				{
					mDistanceFromFocus = mMaxDistanceFromFocus;
				}else{
					mDistanceFromFocus += (mZoomSpeed * 5);
				}
				updateCamera();
				zoom = true;
			}else if(Input.GetAxis("Mouse ScrollWheel")>0)
			{
				if(mDistanceFromFocus - (mZoomSpeed * 5) < mMinDistanceFromFocus )
				{
					mDistanceFromFocus = mMinDistanceFromFocus;
				}else{
					mDistanceFromFocus -= (mZoomSpeed * 5);
				}
				updateCamera();
				zoom = true;
			}

			if(mCameraMode == CameraMode.eTrackball)
			{
				// Skipped while any touch is present, so a pinch does not also rotate.
				if(Input.GetKey(mTrackballRotateButton) && Input.touches.Length == 0)
				{
					Vector3 mousePosition = Input.mousePosition;
					if(lastMousePosition != null) 
					{
						float newX = (mousePosition.x - ((Vector3) lastMousePosition).x) * mRotateSpeed;
						float newY = (mousePosition.y - ((Vector3) lastMousePosition).y) * mRotateSpeed;

						// hasFlipped detects a pitch past vertical in either sign, and while it
						// holds, horizontal drag is inverted. Examples: pitch 100 gives 1.06 and
						// is flipped; pitch -100 gives -0.056, which is >= -1, so it is flipped;
						// pitch 0 gives 0.5 and is not flipped.
						float feeta = (mCameraAnchorRotation.y + 90f) / 180f;
						bool hasFlipped = (feeta >= 0 && (feeta) % 2 > 1) || (feeta < 0 && (feeta) % 2 >= -1);

						mTempRelativeRotation.x += newX * (hasFlipped ? -1f : 1f);
						mTempRelativeRotation.y += newY;

						updateCamera();
					} 

					lastMousePosition = mousePosition;
					updateCamera();
					zoom = true;
				}

				if(Input.GetKey(mTrackballPickTargetButton))
				{
					RaycastHit targetHit;
					// Casts a ray from the camera through the cursor's point on the near plane. On
					// a hit, the focus moves to the hit object's transform position, not to the
					// hit point.
					bool hitResult = Physics.Raycast(new Ray(mCamInfo.transform.position, (mCamInfo.ScreenToWorldPoint(Input.mousePosition + new Vector3(0, 0 ,mCamInfo.nearClipPlane)) - mCamInfo.transform.position).normalized), out targetHit);

					if(hitResult)
					{
						mTarget = targetHit.transform.gameObject;
						mCurrentTargetPosition = targetHit.transform.position;
					}
					updateCamera();
					zoom = true;
				}
			}

			if(mCameraMode == CameraMode.eFree)
			{
				if(Input.GetKey(mFreeModeRotateButton))
				{
					Vector3 mousePosition = Input.mousePosition;
					if(lastMousePosition != null) 
					{
					
						float newX = (mousePosition.x - ((Vector3) lastMousePosition).x) * mRotateSpeed;
						float newY = (mousePosition.y - ((Vector3) lastMousePosition).y) * mRotateSpeed;

						mTempRelativeRotation.x -=  newX;
						mTempRelativeRotation.y -=  newY;

						// Simplifies to (getViewDir(true) - getViewDir(false)) ×
						// mDistanceFromFocus, so the focus shifts by the change in view direction
						// scaled to the focus distance.
						mTempRelativeTranslation = -(mCurrentTargetPosition - getViewDir(true) * mDistanceFromFocus - (mCurrentTargetPosition - getViewDir(false) * mDistanceFromFocus));
						
						updateCamera();
					}
					
					lastMousePosition = mousePosition;

					zoom = true;
				}

				if(Input.GetKey(mFreeModeTranslateButton))
				{
					Vector3 mousePosition = Input.mousePosition;
					if(lastMousePosition != null) 
					{
						float newX = (mousePosition.x - ((Vector3) lastMousePosition).x) * mTranslateSpeed;
						float newY = (mousePosition.y - ((Vector3) lastMousePosition).y) * mTranslateSpeed;


						// Horizontal drag pans along the cross product of the committed view
						// direction and the camera's up axis. Vertical drag pans along the up
						// axis, opposite to the cursor. Both are scaled by mTranslateSpeed.
						Vector3 newShiftX = Vector3.Cross(getViewDir(false), transform.up) * newX;
						Vector3 newShiftY = transform.up * (-newY);

						mTempRelativeTranslation += newShiftX;
						mTempRelativeTranslation += newShiftY;

						updateCamera();
					}
 
					lastMousePosition = mousePosition;
					zoom = true;
				}
			}

			// Commits the temporary rotation and pan to the anchor values, so the next drag starts
			// from the current view.
			if(!zoom)
			{
				lastMousePosition = null;
				mCameraAnchorRotation += mTempRelativeRotation;
				mTempRelativeRotation = new Vector2(0,0);

				mCurrentTargetPosition += mTempRelativeTranslation;
				mTempRelativeTranslation = new Vector3(0, 0, 0);
				
			}

			if(Input.GetKey(KeyCode.Escape))
				MbUtilities.ExitImmediately(true);
		}

		public void updateMinDistanceFromFocus()
		{
			// The minimum distance becomes the bounds' half-diagonal plus twice the near clip
			// plane, and the current distance is pushed out to it if it is smaller. Example:
			// extents (1,1,1) with a near plane of 0.3 give about 2.33.
			Bounds bounds = Quarevo.Rendering.MbGameObjectTools.GetBounds( mTarget );
			float radius = bounds.extents.magnitude;

			mMinDistanceFromFocus = radius + mCamInfo.nearClipPlane * 2;
			
			if(mDistanceFromFocus < mMinDistanceFromFocus)
				mDistanceFromFocus = mMinDistanceFromFocus;
		}

		/// <summary>
		/// Gets an object bounds and zoom fit their dimension into the default main camera
		/// </summary>
		public void zoomFit()
		{
			Bounds bounds = Quarevo.Rendering.MbGameObjectTools.GetBounds( mTarget );
			float radius = bounds.extents.magnitude;
			
			// fieldOfView is vertical, and the code divides it by the aspect on wide screens and
			// multiplies by it otherwise, taking the smaller angle. Example: 60 degrees at aspect
			// 1.78 gives about 0.59 rad, so a radius of 1 yields 1/tan(0.294), about 3.3.
			float fov = mCamInfo.fieldOfView * Mathf.Deg2Rad;
			if(mCamInfo.aspect > 1.0f)
			{
				fov /= mCamInfo.aspect;
			}else{
				fov *= mCamInfo.aspect;
			}
			
			float dist = radius / Mathf.Tan(fov/2);
			mDistanceFromFocus = dist;
		}

	}
}
