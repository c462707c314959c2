/*
 * Orbit camera that keeps this object mDistance away from a target GameObject, or from the world
 * origin when there is none, and reads input in LateUpdate. The scroll wheel and the zoom button
 * change mDistance within [mMinDistance, mMaxDistance], and the zoom-fit key sets it from the
 * target's renderer bounds. The rotate button turns the view by yaw and pitch offsets that
 * updateCamera applies. The main mouse button instead orbits by Euler angles accumulated in
 * mViewEuler. lastMousePosition holds the previous frame's cursor while a drag button is held and
 * is cleared when none is, so the first frame of a drag only records the position.
 */
using UnityEngine;

namespace Quarevo.Controllers
{
	public class MbTargetController : MonoBehaviour
	{


		public float mMinDistance = 0.3f;
		public float mMaxDistance = 10.0f;

		public KeyCode mMouseButton = KeyCode.Mouse0;

		/// <summary>
		/// Radius of the virtual trackball in the FigureOutAxisAngleRotation helpers. A world-space
		/// cursor move of twice this length or more gives a 180-degree rotation.
		/// </summary>
		private float mVirtualTrackballDistance = 0.2f;

		/// <summary>
		/// Both are yaw (x) and pitch (y) in degrees, and updateCamera applies their sum. The
		/// anchor takes the local value when a rotate drag starts and when no button is held.
		/// </summary>
		private Vector2 mCameraLocalRotation  = new Vector2(0,0);
		private Vector2 mCameraAnchorRotation = new Vector2(0,0);

		public float		mDistance = 3.0f;

		public float		mZoomSpeed = 0.1f;
		public KeyCode		mZoomButton = KeyCode.Mouse1;
		public KeyCode		mZoomFitButton = KeyCode.Z;

		public KeyCode		mRotateButton = KeyCode.Mouse2;
		public float		mRotateSpeed = 0.2f;

		public KeyCode		mResetRotateButton = KeyCode.E;

		public Vector3		mCurrentTargetPoint = new Vector3(0,0,0);

		/// <summary>
		/// Cursor position from the previous frame while a drag button is held, and null otherwise.
		/// </summary>
		protected Vector3? lastMousePosition = null;

		public GameObject	mTarget;

		public Camera		mCamInfo;

		/// <summary>
		/// Pitch (x) and yaw (y) in degrees for the main-button orbit. UpdateEulerAngles adds to it
		/// and the reset key zeroes it.
		/// </summary>
		private Vector3 mViewEuler = new Vector3(0,0,0);
		public Vector3 mRotateScale = new Vector3(0.02f, 0.02f, 0.02f);

		private void resetRotation()
		{
			mViewEuler = new Vector3(0,0,0);
		}


		/// <summary>
		/// Falls back to the world origin, so without a target the camera orbits the origin.
		/// </summary>
		Vector3 getCurrentTargetPosition()
		{
			if(mTarget != null) 
			{
				return mTarget.transform.position;
			}

			return new Vector3(0,0,0);
		}

        /// <summary>
        /// Prefers a Camera on this object, then the first Camera returned by
        /// GetComponentsInChildren. If neither exists, mCamInfo stays null.
        /// </summary>
        void findCamera()
        {
            mCamInfo = GetComponent<Camera>();
            if (mCamInfo == null)
            {
                Camera[] cameras = GetComponentsInChildren<Camera>();
                if (cameras.Length > 0)
                {
                    mCamInfo = cameras[0];
                }
            }
        }


		// Use this for initialization
		void Start ()
		{
            if (mCamInfo == null)
            {
                findCamera();
            }

            updateCamera();
		}

		/// <summary>
		/// Moves the camera along its current line to the target so that it sits mDistance away and
		/// faces the target. It then yaws about the world down axis and pitches about its own right
		/// axis, turning about its own position. Example: with the camera at (0,0,-6), the target
		/// at the origin and mDistance 3, the camera goes to (0,0,-3) before rotating. If the
		/// camera is exactly on the target, normalized gives zero and the camera lands on the
		/// target.
		/// </summary>
		private void updateCamera()
		{
			transform.position = (transform.position - getCurrentTargetPosition()).normalized * mDistance + getCurrentTargetPosition();

			transform.LookAt(getCurrentTargetPosition());

            transform.RotateAround(transform.position, new Vector3(0, -1, 0), mCameraAnchorRotation.x + mCameraLocalRotation.x);
            transform.RotateAround(transform.position, transform.right, mCameraAnchorRotation.y + mCameraLocalRotation.y);
		}

		private Bounds calcTargetBounds()
		{
			if(mTarget == null)
			{
				// An empty Bounds centred on the origin.
				return new Bounds();
			}

			// The box starts as a zero-size point at the target, so the result always contains the
			// target position.
			Bounds bound = new Bounds(mTarget.transform.position, Vector3.zero);
			
			Renderer r = mTarget.GetComponent<Renderer>();
			if(r != null)
			{
				bound.Encapsulate(r.bounds);
			}

			// GetComponentsInChildren also returns the target's own Renderer, so those bounds are
			// encapsulated a second time without changing the box.
			Renderer[] childs = mTarget.GetComponentsInChildren<Renderer>();
			foreach(Renderer child in childs)
			{
				bound.Encapsulate(child.bounds);
			}

			return bound;
		}

		/// <summary>
		/// Returns the largest distance from the world origin to any of the eight corners of the
		/// target bounds, plus the camera's near clip plane. It returns mMinDistance when there is
		/// no target or the target has no MeshRenderer. Example: bounds from (-1,-1,-1) to (1,1,1)
		/// with a near plane of 0.3 give sqrt(3)+0.3, about 2.03.
		/// </summary>
		private float calcBestDistanceFromTarget()
		{
			if(mTarget == null || mTarget.GetComponent<MeshRenderer>() == null)
			{
				return mMinDistance;
			}

			Bounds bound = calcTargetBounds();

			float bestDist = 0;
			float dist = 0;
			dist = Vector3.Distance(new Vector3(bound.min.x, bound.min.y, bound.min.z), new Vector3(0,0,0));
			if(dist > bestDist)
				bestDist = dist;
			
			dist = Vector3.Distance(new Vector3(bound.max.x, bound.min.y, bound.min.z), new Vector3(0,0,0));
			if(dist > bestDist)
				bestDist = dist;
			
			dist = Vector3.Distance(new Vector3(bound.min.x, bound.max.y, bound.min.z), new Vector3(0,0,0));
			if(dist > bestDist)
				bestDist = dist;
			
			dist = Vector3.Distance(new Vector3(bound.max.x, bound.max.y, bound.min.z), new Vector3(0,0,0));
			if(dist > bestDist)
				bestDist = dist;
			
			dist = Vector3.Distance(new Vector3(bound.min.x, bound.min.y, bound.max.z), new Vector3(0,0,0));
			if(dist > bestDist)
				bestDist = dist;
			
			dist = Vector3.Distance(new Vector3(bound.max.x, bound.min.y, bound.max.z), new Vector3(0,0,0));
			if(dist > bestDist)
				bestDist = dist;
			
			dist = Vector3.Distance(new Vector3(bound.min.x, bound.max.y, bound.max.z), new Vector3(0,0,0));
			if(dist > bestDist)
				bestDist = dist;
			
			dist = Vector3.Distance(new Vector3(bound.max.x, bound.max.y, bound.max.z), new Vector3(0,0,0));
			if(dist > bestDist)
				bestDist = dist;
			
			return bestDist + mCamInfo.nearClipPlane;
		}

		// Update is called once per frame
		void LateUpdate ()
		{
			// The fitted distance is clamped to [mMinDistance, mMaxDistance] before the camera is
			// rebuilt.
			if(Input.GetKeyDown(mZoomFitButton) && mTarget != null)
			{
				mDistance = calcBestDistanceFromTarget();

				if(mDistance < mMinDistance)
					mDistance = mMinDistance;

				if(mDistance > mMaxDistance)
					mDistance = mMaxDistance;

				updateCamera();
			}

			if(Input.GetKeyDown(mResetRotateButton))
			{
				mViewEuler = new Vector3(0,0,0);
				mCameraLocalRotation = new Vector2(0,0);
				mCameraAnchorRotation = new Vector2(0,0);
				updateCamera();
			}

            // Each frame with positive scroll moves five times mZoomSpeed closer and stops at
            // mMinDistance. Example: mDistance 3 with speed 0.1 becomes 2.5.
            if (Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                if (mDistance - (mZoomSpeed * 5) < mMinDistance)
                {
                    mDistance = mMinDistance;
                }
                else
                {
                    mDistance -= (mZoomSpeed * 5);
                }
                updateCamera();
            }
            else if (Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                if (mDistance + (mZoomSpeed * 5) > mMaxDistance)
                {
                    mDistance = mMaxDistance;
                }
                else
                {
                    mDistance += (mZoomSpeed * 5);
                }
                updateCamera();
            }

            // Only one drag mode runs per frame, checked in this order: rotate button, zoom
            // button, main button.
            if (Input.GetKey(mRotateButton))
			{
				Vector3 mousePosition = Input.mousePosition;
				if(lastMousePosition != null) 
				{
					// The offset is this frame's cursor delta times mRotateSpeed, and it replaces
					// the previous local rotation rather than adding to it. Example: a 10-pixel
					// move right at 0.2 gives 2 degrees.
					float newX = (mousePosition.x - ((Vector3) lastMousePosition).x) * mRotateSpeed;
					float newY = (mousePosition.y - ((Vector3) lastMousePosition).y) * mRotateSpeed;

					mCameraLocalRotation.x = newX;
					mCameraLocalRotation.y = newY;
					updateCamera();
				} 
				else
				{
					mCameraAnchorRotation = mCameraLocalRotation;
				}
				
				lastMousePosition = mousePosition;
			}
			else if(Input.GetKey(mZoomButton))
			{
				Vector3 mousePosition = Input.mousePosition;
				if(lastMousePosition != null) 
				{
					// Dragging upward increases the distance by the y delta times mZoomSpeed,
					// clamped to the allowed range.
					float deltaY = (mousePosition.y - ((Vector3) lastMousePosition).y) * mZoomSpeed;
					mDistance += deltaY;
					
					if(mDistance < mMinDistance)
						mDistance = mMinDistance;
					
					if(mDistance > mMaxDistance)
						mDistance = mMaxDistance;

					updateCamera();
				} 

				lastMousePosition = mousePosition;
			}
			else if(Input.GetKey(mMouseButton))
			{
				Vector3 mousePosition = Input.mousePosition;
				if(lastMousePosition != null) 
				{
					Vector3 curTargetPos = getCurrentTargetPosition();
					// This branch sets rotation and position directly from mViewEuler instead of
					// calling updateCamera. It places the camera mDistance behind the target along
					// the rotated forward axis.
					UpdateEulerAngles((Vector3) lastMousePosition, mousePosition);

					Quaternion rotation = Quaternion.Euler(mViewEuler);

					transform.rotation = rotation;
					transform.position = curTargetPos + rotation * new Vector3(0, 0, -mDistance);


				}

				lastMousePosition = mousePosition;
			}
			else
			{
				// With no drag button held, the cursor is forgotten and the last local rotation
				// becomes the anchor.
				lastMousePosition = null;
				mCameraAnchorRotation = mCameraLocalRotation;
			}
		}

		private void UpdateEulerAngles(Vector3 pLastMousePosition, Vector3 pMousePosition)
		{
			// hasFlipped marks a pitch past vertical, and while it holds, horizontal motion is
			// inverted. Example: pitch 100 gives (190/180) % 2 = 1.06, which is flipped, while
			// pitch 80 gives 0.94, which is not.
			bool hasFlipped = ((mViewEuler[0] + 90f) / 180f) % 2 > 1;

			// Moving the cursor up lowers the pitch and moving it right raises the yaw, both
			// scaled by mRotateSpeed.
			mViewEuler[0] += (pLastMousePosition.y - pMousePosition.y) * mRotateSpeed;
			mViewEuler[1] += ((pMousePosition.x - pLastMousePosition.x) * mRotateSpeed) * (hasFlipped ? -1f : 1f);
		}


		/// <summary>
		/// Virtual trackball: both cursor positions are projected onto the near clip plane in world
		/// space. The axis is their cross product and the angle is 2·asin(d/(2r)) in degrees, where
		/// d is the distance between the projected points and r is mVirtualTrackballDistance. When
		/// x and y are unchanged, identity is returned.
		/// </summary>
		private Quaternion FigureOutAxisAngleRotation(Vector3 lastMousePosn, Vector3 mousePosn)
		{
		    if(lastMousePosn.x == mousePosn.x && lastMousePosn.y == mousePosn.y)
			{
		        return Quaternion.identity;
			}
		
			Vector3 offset = new Vector3(0,0,mCamInfo.nearClipPlane);
		    Vector3 lastwsPosn = mCamInfo.ScreenToWorldPoint(lastMousePosn + offset);
			Vector3 wsPosn = mCamInfo.ScreenToWorldPoint(mousePosn + offset);

			Vector3 rotationAxis = Vector3.Cross(wsPosn, lastwsPosn);
			
			Vector3 delta = wsPosn - lastwsPosn;
			float feeta =  delta.magnitude / (2.0f * mVirtualTrackballDistance); // clamp t to -1 <= t <= 1

			if(feeta > 1f)
			{
				feeta = 1f;
			}

			if(feeta < -1f)
			{
				feeta = -1f;
			}


			Quaternion q = Quaternion.AngleAxis(2.0f * Mathf.Asin(feeta) * 180.0f/Mathf.PI, rotationAxis);

			return q;
		}


		/// <summary>
		/// Splits the motion into a yaw about world up, from the x/z change, and a pitch about
		/// world right, from the y/z change. Each uses the same asin mapping and takes its sign
		/// from the screen-space direction. In q0 * q1 the pitch is applied first.
		/// </summary>
		private Quaternion FigureOutAxisAngleRotation2(Vector3 lastMousePosn, Vector3 mousePosn)
		{
		    if(lastMousePosn.x == mousePosn.x && lastMousePosn.y == mousePosn.y)
			{
		        return Quaternion.identity;
			}

			Vector3 offset = new Vector3(0,0,mCamInfo.nearClipPlane);
		    Vector3 lastwsPosn = mCamInfo.ScreenToWorldPoint(lastMousePosn + offset);
			Vector3 wsPosn = mCamInfo.ScreenToWorldPoint(mousePosn + offset);
			
			Vector3 deltaY = new Vector3(0, wsPosn.y- lastwsPosn.y, wsPosn.z - lastwsPosn.z);
			Vector3 deltaX = new Vector3(wsPosn.x - lastwsPosn.x, 0, wsPosn.z - lastwsPosn.z);

			float feetaX =  deltaX.magnitude / (2.0f * mVirtualTrackballDistance); // clamp t to -1 <= t <= 1

			if(feetaX > 1f)
			{
				feetaX = 1f;
			}
			if(feetaX < -1f)
			{
				feetaX = -1f;
			}

			float feetaY =  deltaY.magnitude / (2.0f * mVirtualTrackballDistance); // clamp t to -1 <= t <= 1
			
			if(feetaY > 1f)
			{
				feetaY = 1f;
			}
			
			if(feetaY < -1f)
			{
				feetaY = -1f;
			}
		    Quaternion q0 = Quaternion.AngleAxis(2.0f * Mathf.Asin(feetaX) * 180.0f/Mathf.PI * Mathf.Sign(mousePosn.x - lastMousePosn.x), new Vector3(0,1,0));
			Quaternion q1 = Quaternion.AngleAxis(2.0f * Mathf.Asin(feetaY) * 180.0f/Mathf.PI * Mathf.Sign(lastMousePosn.y - mousePosn.y), new Vector3(1,0,0));
			
			return q0 * q1;
		}
	}
}
