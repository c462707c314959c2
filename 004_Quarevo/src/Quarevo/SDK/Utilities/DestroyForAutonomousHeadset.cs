/*
 * A MonoBehaviour with an empty Awake, so attaching it changes nothing.
 */
using UnityEngine;

namespace Quarevo.SDK.Utilities
{
	public class DestroyForAutonomousHeadset : MonoBehaviour
	{
		#region Unity Functions
		private void Awake()
		{
		}
		#endregion
	}
}
