/*
 * Orbit camera that looks at one entry of mTargets and moves to the next with mChangeTargetKey,
 * wrapping to the first after the last. The scroll wheel changes mDistance in steps of mZoomStep.
 * Dragging with the chosen mouse button rotates the camera around the target with a virtual
 * trackball projected through Camera.main. After each change the camera is moved along its line to
 * the target and re-aimed with LookAt.
 */
using UnityEngine;

namespace Quarevo.Controllers
{
	public class MbTrackballController : MonoBehaviour 
	{
		public float	mDistance = 3.0f;
		public float	mVirtualTrackballDistance = 0.2f;

		/// <summary>
		/// These values are passed to Input.GetMouseButton as the button index.
		/// </summary>
		public enum MouseButton
		{
			Left = 0,
			Right = 1,
			Middle = 2,
			None = 3
		}

		public MouseButton	mMouseButton;

		public KeyCode	mChangeTargetKey = KeyCode.Space;
		public GameObject[]	mTargets;
		private int mTargetIndex;

		public float	mZoomStep = 0.2f;

		private Vector3? lastMousePosition = null;

		// Get Current Target
		Vector3 getCurrentTargetPosition()
		{
			// With no targets, the world origin is used.
			if(mTargets.Length > 0) 
			{
				return mTargets[mTargetIndex].transform.position;
			}
			return new Vector3();
		}

		int getTargetsCount()
		{
			return mTargets.Length;
		}

		// Use this for initialization
		void Start () 
		{
			updateCamera();
		}



		private void updateCamera()
		{
			transform.position = (transform.position - getCurrentTargetPosition()).normalized * mDistance + getCurrentTargetPosition();
			transform.LookAt(getCurrentTargetPosition());
		}

		// Update is called once per frame
		void LateUpdate () 
		{

			if(Input.GetKeyDown(mChangeTargetKey))
			{
				if(mTargetIndex < getTargetsCount() - 1)
				{
					mTargetIndex += 1;
				}else{
					mTargetIndex = 0;
				}

				updateCamera();
			}
			if(Input.GetAxis("Mouse ScrollWheel")>0)
			{
				// Zooming in past zero sets the distance to mVirtualTrackballDistance instead.
				// Example with the defaults: 0.1 minus a step of 0.2 gives 0.2.
				mDistance -= mZoomStep;
				if(mDistance < 0.0f)
				{
					mDistance = mVirtualTrackballDistance;
				}
				updateCamera();
				
			}else if(Input.GetAxis("Mouse ScrollWheel")<0)
			{
				mDistance += mZoomStep;
				updateCamera();
			}

			if(Input.GetMouseButton((int) mMouseButton))
			{
				Vector3 mousePosition = Input.mousePosition;
				if(lastMousePosition != null) 
				{
					Vector3 cameraPos = transform.position;
					Vector3 curTargetPos = getCurrentTargetPosition();
					Quaternion rotation = FigureOutAxisAngleRotation((Vector3) lastMousePosition, mousePosition);
					
					
					// The camera's offset from the target, scaled to mDistance and rotated by the
					// trackball rotation, gives the new position.
					Vector3 dir = (curTargetPos - cameraPos).normalized * -mDistance;
					transform.position = rotation * dir + curTargetPos;
					transform.LookAt(curTargetPos);
				}

				lastMousePosition = mousePosition;
			}
			else
			{
				lastMousePosition = null;
			}
		}



		/// <summary>
		/// Returns identity when the cursor has not moved in x and y. Otherwise the angle is
		/// 2·asin(d/(2r)) about the cross product of the two near-plane world points, with the
		/// ratio clamped so that a move of 2r or more gives 180 degrees.
		/// </summary>
		private Quaternion FigureOutAxisAngleRotation(Vector3 lastMousePosn, Vector3 mousePosn)
		{
		    if(lastMousePosn.x == mousePosn.x && lastMousePosn.y == mousePosn.y)
			{
		        return Quaternion.identity;
			}
		
			Vector3 offset = new Vector3(0,0 ,Camera.main.nearClipPlane);
		    Vector3 lastwsPosn = Camera.main.ScreenToWorldPoint(lastMousePosn + offset);
			Vector3 wsPosn = Camera.main.ScreenToWorldPoint(mousePosn + offset);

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
	}
	
}
