/*
 * Drives a cut-off piece of a log after cutting. It can add physics, rides along the x axis at
 * conveyor speed while touching named colliders, and destroys itself when its time runs out or it
 * leaves a bounding box. The initialize overloads all lead to the full one, which stores this
 * state and can add a convex mesh collider and rigidbody. Collision callbacks switch the moving
 * flag, trigger callbacks report entry into and exit from a RetakeCircuit, and FixedUpdate applies
 * motion and checks the lifetime rules. Destroy listeners run before the GameObject is destroyed.
 */
using System;
using Factory.Exercise.HeadrigG4;
using UnityEngine;

namespace Factory.Application
{
	public class WFBillonScrapComponent : MonoBehaviour
	{
		/// <summary>
		/// Flags can be combined. BOUNDS destroys the scrap when it leaves mLifeBounds. TIME counts
		/// down mLifeTime from the start, while TIME_AT_START_MOVING counts it down only while the
		/// scrap is moving.
		/// </summary>
		[Flags]
		public enum WFLifeOptions
		{
			LOPT_NONE = 0,
			LOPT_BOUNDS = 1,
			LOPT_TIME = 2,
			LOPT_TIME_AT_START_MOVING = 4
		}

		protected string[] mCollidersNames;

		protected bool mIsMoving;

		protected Vector3 mVelocity;

		protected Bounds mLifeBounds;

		protected float mLifeTime;

		protected WFLifeOptions mLifeOptions;

		protected WFBillon m_ParentBillon;

		protected float m_Length;

		protected float m_Thickness;

		protected WFCutContext m_CutType;

		public Action<WFBillonScrapComponent> OnScrapDestroy;

		public float length
		{
			get
			{
				return m_Length;
			}
			set
			{
				m_Length = value;
			}
		}

		public float thickness
		{
			get
			{
				return m_Thickness;
			}
			set
			{
				m_Thickness = value;
			}
		}

		public float width
		{
			get
			{
				MeshFilter component = GetComponent<MeshFilter>();
				float volume = (component != null) ? component.mesh.GetVolume() : 0f;
				// The mesh volume is scaled by 1e9 and divided by length times thickness. For
				// example, 0.001 with length 1000 and thickness 27 gives about 37.04. With no
				// MeshFilter the result is 0, and a zero length or thickness gives infinity or
				// NaN.
				return volume * 1E+09f / (length * thickness);
			}
		}

		public WFCutContext CutType
		{
			get
			{
				return m_CutType;
			}
			set
			{
				m_CutType = value;
			}
		}

		public bool needRetake => m_CutType == WFCutContext.CC_RETAKE;

		public WFBillon parentBillon => m_ParentBillon;

		public void initialize(string[] pNames, float pConveyorSpeed, Bounds pLifeBounds, float pLifeTimeS)
		{
			initialize(pNames, pConveyorSpeed, pLifeBounds, pLifeTimeS, null, null, WFLifeOptions.LOPT_BOUNDS);
		}

		public void initialize(string[] pNames, float pConveyorSpeed, Bounds pLifeBounds, float pLifeTimeS, Action<WFBillonScrapComponent> onDestroy = null, WFBillon parentBillon = null)
		{
			initialize(pNames, pConveyorSpeed, pLifeBounds, pLifeTimeS, onDestroy, parentBillon, WFLifeOptions.LOPT_BOUNDS);
		}

		public void initialize(string[] pNames, float pConveyorSpeed, Bounds pLifeBounds, float pLifeTimeS, WFLifeOptions pLifeOptions = WFLifeOptions.LOPT_BOUNDS, bool pAddPhysics = true)
		{
			initialize(pNames, pConveyorSpeed, pLifeBounds, pLifeTimeS, null, null, pLifeOptions, pAddPhysics);
		}

		public void initialize(string[] pNames, float pConveyorSpeed, Bounds pLifeBounds, float pLifeTimeS, Action<WFBillonScrapComponent> onDestroy = null, WFBillon parentBillon = null, WFLifeOptions pLifeOptions = WFLifeOptions.LOPT_BOUNDS, bool pAddPhysics = true)
		{
			mCollidersNames = pNames;
			mVelocity = new Vector3(pConveyorSpeed, 0f, 0f);
			mLifeBounds = pLifeBounds;
			mLifeTime = pLifeTimeS;
			mLifeOptions = pLifeOptions;
			m_ParentBillon = parentBillon;
			if (onDestroy != null)
			{
				// Appends the handler to any already registered, so each extra initialize call
				// adds another listener.
				OnScrapDestroy = (Action<WFBillonScrapComponent>)Delegate.Combine(OnScrapDestroy, onDestroy);
			}
			if (pAddPhysics)
			{
				// The mesh collider is made convex because Unity needs convex mesh colliders on a
				// non-kinematic rigidbody.
				base.gameObject.AddComponent<MeshCollider>().convex = true;
				Rigidbody rigidbody = base.gameObject.AddComponent<Rigidbody>();
				rigidbody.interpolation = RigidbodyInterpolation.Interpolate;
				rigidbody.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
				rigidbody.angularDrag = 0f;
			}
		}

		/// <summary>
		/// The scrap starts moving only when it touches a collider whose GameObject name is in
		/// mCollidersNames. With a null list it never moves.
		/// </summary>
		private void OnCollisionEnter(Collision pCollision)
		{
			if (!mIsMoving && mCollidersNames != null)
			{
				string name = pCollision.collider.transform.gameObject.name;
				for (int i = 0; i < mCollidersNames.Length; i++)
				{
					if (name == mCollidersNames[i])
					{
						mIsMoving = true;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Leaving any listed collider stops movement, even if another listed collider is still
		/// touched.
		/// </summary>
		private void OnCollisionExit(Collision pCollision)
		{
			if (mIsMoving && mCollidersNames != null)
			{
				string name = pCollision.collider.transform.gameObject.name;
				for (int i = 0; i < mCollidersNames.Length; i++)
				{
					if (name == mCollidersNames[i])
					{
						mIsMoving = false;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Looks up the RetakeCircuit on the other collider or its parents and passes it both the
		/// scrap and the collider involved.
		/// </summary>
		private void OnTriggerExit(Collider other)
		{
			RetakeCircuit componentInParent = other.GetComponentInParent<RetakeCircuit>();
			if ((bool)componentInParent)
			{
				componentInParent.ScrapExit(this, other);
			}
		}

		private void OnTriggerEnter(Collider other)
		{
			RetakeCircuit componentInParent = other.GetComponentInParent<RetakeCircuit>();
			if ((bool)componentInParent)
			{
				componentInParent.ScrapEnter(this, other);
			}
		}

		private void DestroyScrap()
		{
			// Listeners are called before Destroy, while the object and its parentBillon can still
			// be read.
			OnScrapDestroy?.Invoke(this);
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private void FixedUpdate()
		{
			if (mIsMoving)
			{
				// Moves only along x, at the speed given to initialize, per physics step.
				base.transform.position += mVelocity * Time.deltaTime;
			}
			bool flag = false;
			// Once mLifeTime drops to 0 or below, this block stops running, so the countdown ends
			// there.
			if (((mLifeOptions & WFLifeOptions.LOPT_TIME) == WFLifeOptions.LOPT_TIME && mLifeTime > 0f) || ((mLifeOptions & WFLifeOptions.LOPT_TIME_AT_START_MOVING) == WFLifeOptions.LOPT_TIME_AT_START_MOVING && mLifeTime > 0f && mIsMoving))
			{
				mLifeTime -= Time.deltaTime;
				if (mLifeTime <= 0f)
				{
					flag = true;
				}
			}
			// Both corners of the renderer bounds must stay inside mLifeBounds. If either corner
			// leaves the box, the scrap is destroyed.
			if ((mLifeOptions & WFLifeOptions.LOPT_BOUNDS) == WFLifeOptions.LOPT_BOUNDS && (!mLifeBounds.Contains(GetComponent<Renderer>().bounds.min) || !mLifeBounds.Contains(GetComponent<Renderer>().bounds.max)))
			{
				flag = true;
			}
			if (flag)
			{
				DestroyScrap();
			}
		}
	}
}
