/*
 * Strips a GameObject hierarchy down to transforms, mesh filters, renderers and LOD groups, then
 * prunes branches left with only a Transform. Simplify, run from the context menu, works on the
 * configured object, which Reset defaults to this one. Objects are destroyed with
 * DestroyImmediate, and only while the application is playing.
 */
using UnityEngine;

namespace Quarevo.SDK.Utilities
{
	public class SimplifyGameObject : MonoBehaviour
	{
        #region Public Fields
        [SerializeField]
		private GameObject m_ObjectToSimplify = null;
		[SerializeField, InspectorButton("Simplify")]
		private GameObject m_Simplify;
		#endregion

		#region Public Functions
		public static void SimplifyThisGameObject(GameObject obj)
        {
            if (obj == null)
            {
                return;
            }
            // Inactive children and the root's own components are included, so when the target is
            // this object, this component is removed as well.
            Component[] components = obj.GetComponentsInChildren(typeof(Component), true);

            foreach (var c in components)
            {
                if (!(c is Transform) && !(c is MeshFilter) && !(c is Renderer) && !(c is LODGroup))
                {
                    DestroyThisObject(c);
                    continue;
                }
            }

            RemoveObjectsWithOnlyTransform(obj.transform);
        }

        #endregion

        #region Unity Functions
        void Reset()
		{
			if (m_ObjectToSimplify == null)
			{
				m_ObjectToSimplify = gameObject; // attach script on what you want to simplify
			}
		}
		#endregion

		#region Private Functions
		[ContextMenu("Simplify")]
		void Simplify()
        {
			SimplifyThisGameObject(m_ObjectToSimplify);
        }

		private static void RemoveObjectsWithOnlyTransform(Transform parentTransform)
		{
			bool hasDestroyItsChilds = true;

			// Children are walked from the end because each DestroyImmediate removes one from the
			// list. A leaf holding only its Transform is destroyed at once.
			for (int i = parentTransform.childCount - 1; i >= 0; i--)
			{
				Transform childTransform = parentTransform.GetChild(i);

				if (childTransform.childCount == 0 && childTransform.GetComponents<Component>().Length == 1)
				{
					DestroyThisObject(childTransform.gameObject);
					continue;
				}
				else
				{
					RemoveObjectsWithOnlyTransform(childTransform);

					// The recursive call may have destroyed this child itself, and Unity's null
					// check reports that.
					if (childTransform == null)
					{
						continue;
					}
					if (childTransform.childCount == 0 && childTransform.GetComponents<Component>().Length == 1)
					{
						DestroyThisObject(childTransform.gameObject);
						continue;
					}
					else
					{
						hasDestroyItsChilds = false;
					}
				}
			}

			// The parent is destroyed only when every child went and it holds nothing but a
			// Transform. For example, if one bare child is removed and one with a MeshFilter is
			// kept, the parent stays.
			if (parentTransform.childCount == 0 && parentTransform.GetComponents<Component>().Length == 1 && hasDestroyItsChilds)
			{
				DestroyThisObject(parentTransform.gameObject);
			}
		}

		private static void DestroyThisObject(UnityEngine.Object obj)
		{
			if (obj == null)
            {
				return;
            }

			if (Application.isPlaying)
				DestroyImmediate(obj);
		}
		#endregion
	}
}
