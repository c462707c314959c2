using System;
using UnityEngine;

namespace Quarevo.Rendering
{
	/// <summary>
	/// Building, finding, attaching and destroying game objects, and settings applied to a whole
	/// hierarchy (layer, shader, renderers, colour).
	/// </summary>
	public static class MbGameObjectTools
	{
		/// <summary>
		/// A new empty object, attached to the parent when one is given.
		/// </summary>
		public static GameObject BuildGameObject(string pName, GameObject pParent = null, MbAttachOptions pOptions = MbAttachOptions.AO_NONE)
		{
			GameObject lObject = new GameObject(pName);
			if (pParent != null) AttachLocally(pParent, lObject, pOptions);
			return lObject;
		}

		/// <summary>
		/// A new empty object at that local position (and rotation) under the parent.
		/// </summary>
		public static GameObject BuildGameObject(string pName, GameObject pParent, Vector3 pLocalPosition, MbAttachOptions pOptions)
		{
			return BuildGameObject(pName, pParent, pLocalPosition, Quaternion.identity, pOptions);
		}

		public static GameObject BuildGameObject(string pName, GameObject pParent, Vector3 pLocalPosition, Quaternion pLocalRotation, MbAttachOptions pOptions)
		{
			GameObject lObject = BuildGameObject(pName, pParent, pOptions);
			lObject.transform.localPosition = pLocalPosition;
			lObject.transform.localRotation = pLocalRotation;
			return lObject;
		}

		/// <summary>
		/// The first object of that name in the hierarchy under pRoot, pRoot included, inactive
		/// ones too (depth first); null when there is none.
		/// </summary>
		public static GameObject FindByName(string pName, GameObject pRoot)
		{
			if (pRoot == null) return null;
			if (pRoot.name == pName) return pRoot;
			foreach (Transform lChild in pRoot.transform)
			{
				GameObject lFound = FindByName(pName, lChild.gameObject);
				if (lFound != null) return lFound;
			}
			return null;
		}

		/// <summary>
		/// Puts the child under the parent where it is in the world. Unless the layer is preserved,
		/// the child's hierarchy takes the parent's layer.
		/// </summary>
		public static void Attach(GameObject pParent, GameObject pChild, MbAttachOptions pOptions)
		{
			pChild.transform.SetParent(pParent != null ? pParent.transform : null, true);
			if (pParent != null && (pOptions & MbAttachOptions.AO_PRESERVE_LAYER) == 0) SetLayer(pParent.layer, pChild);
		}

		/// <summary>
		/// Puts the child under the parent keeping its local position, rotation and scale.
		/// </summary>
		public static void AttachLocally(GameObject pParent, GameObject pChild, MbAttachOptions pOptions)
		{
			pChild.transform.SetParent(pParent != null ? pParent.transform : null, false);
			if (pParent != null && (pOptions & MbAttachOptions.AO_PRESERVE_LAYER) == 0) SetLayer(pParent.layer, pChild);
		}

		/// <summary>
		/// Destroys the object at the end of the frame and clears the reference.
		/// </summary>
		public static void Destroy<T>(ref T pObject) where T : UnityEngine.Object
		{
			if (pObject != null) UnityEngine.Object.Destroy(pObject);
			pObject = null;
		}

		/// <summary>
		/// Destroys the object now and clears the reference.
		/// </summary>
		public static void DestroyImmediate<T>(ref T pObject) where T : UnityEngine.Object
		{
			if (pObject != null) UnityEngine.Object.DestroyImmediate(pObject);
			pObject = null;
		}

		/// <summary>
		/// Sets the layer of the object and of its whole hierarchy.
		/// </summary>
		public static void SetLayer(int pLayer, GameObject pObject)
		{
			if (pObject == null) return;
			foreach (Transform lTransform in pObject.GetComponentsInChildren<Transform>(true)) lTransform.gameObject.layer = pLayer;
		}

		/// <summary>
		/// Calls pAction on every component of that type in the hierarchy, inactive ones included.
		/// </summary>
		public static void ApplyToComponent<T>(Action<T> pAction, GameObject pRoot)
		{
			foreach (T lComponent in pRoot.GetComponentsInChildren<T>(true)) pAction(lComponent);
		}

		public static void ApplyToComponent(Action<Component> pAction, GameObject pRoot)
		{
			ApplyToComponent<Component>(pAction, pRoot);
		}

		/// <summary>
		/// Every material of the hierarchy's renderers takes the shader of that name.
		/// </summary>
		public static void SetShader(GameObject pObject, string pShaderName)
		{
			Shader lShader = Shader.Find(pShaderName);
			ApplyToComponent<Renderer>(lRenderer => { foreach (Material lMaterial in lRenderer.materials) lMaterial.shader = lShader; }, pObject);
		}

		public static void SetRendererEnabled(GameObject pObject, bool pEnabled)
		{
			ApplyToComponent<Renderer>(lRenderer => lRenderer.enabled = pEnabled, pObject);
		}

		/// <summary>
		/// Sets the alpha of the main colour of every material of the hierarchy.
		/// </summary>
		public static void SetMainColorAlpha(float pAlpha, GameObject pObject)
		{
			ApplyToComponent<Renderer>(lRenderer =>
			{
				foreach (Material lMaterial in lRenderer.materials)
				{
					Color lColor = lMaterial.color;
					lColor.a = pAlpha;
					lMaterial.color = lColor;
				}
			}, pObject);
		}

		/// <summary>
		/// Makes the object's rigidbody (added when missing) kinematic and gravity-free, so only
		/// the code moves it.
		/// </summary>
		public static void SetKinematicRigidbody(GameObject pObject)
		{
			Rigidbody lBody = pObject.GetComponent<Rigidbody>() ?? pObject.AddComponent<Rigidbody>();
			lBody.isKinematic = true;
			lBody.useGravity = false;
		}

		/// <summary>
		/// The world bounds of the hierarchy's renderers; a box of no size at the object's position
		/// when it has none.
		/// </summary>
		public static Bounds GetBounds(GameObject pObject)
		{
			Bounds lBounds = new Bounds(pObject.transform.position, Vector3.zero);
			bool lFirst = true;
			foreach (Renderer lRenderer in pObject.GetComponentsInChildren<Renderer>())
			{
				if (lFirst) lBounds = lRenderer.bounds;
				else lBounds.Encapsulate(lRenderer.bounds);
				lFirst = false;
			}
			return lBounds;
		}

		/// <summary>
		/// The bounds of the hierarchy's renderers in the object's own space.
		/// </summary>
		public static Bounds GetLocalBounds(GameObject pObject)
		{
			Bounds lWorld = GetBounds(pObject);
			Bounds lLocal = new Bounds(pObject.transform.InverseTransformPoint(lWorld.center), Vector3.zero);
			for (int i = 0; i < 8; ++i)
			{
				Vector3 lCorner = lWorld.center + Vector3.Scale(lWorld.extents, new Vector3((i & 1) == 0 ? -1 : 1, (i & 2) == 0 ? -1 : 1, (i & 4) == 0 ? -1 : 1));
				lLocal.Encapsulate(pObject.transform.InverseTransformPoint(lCorner));
			}
			return lLocal;
		}

		public static GameObject CreatePerspectiveCamera(string pName, float pFieldOfView, float pNear, float pFar, Color pBackgroundColor)
		{
			Camera lCamera = CreateCamera(pName, pNear, pFar, pBackgroundColor);
			lCamera.fieldOfView = pFieldOfView;
			return lCamera.gameObject;
		}

		public static GameObject CreateOrthographicCamera(string pName, float pSize, float pNear, float pFar, Color pBackgroundColor)
		{
			Camera lCamera = CreateCamera(pName, pNear, pFar, pBackgroundColor);
			lCamera.orthographic = true;
			lCamera.orthographicSize = pSize;
			return lCamera.gameObject;
		}

		private static Camera CreateCamera(string pName, float pNear, float pFar, Color pBackgroundColor)
		{
			Camera lCamera = new GameObject(pName).AddComponent<Camera>();
			lCamera.nearClipPlane = pNear;
			lCamera.farClipPlane = pFar;
			lCamera.clearFlags = CameraClearFlags.SolidColor;
			lCamera.backgroundColor = pBackgroundColor;
			return lCamera;
		}
	}
}
