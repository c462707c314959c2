/*
 * Invokes the serialized release-environment event during Awake, and DestroyObj passes any given
 * object to Destroy.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Quarevo.SDK.Utilities
{
	public class DevBehaviour : MonoBehaviour
	{
		[SerializeField]
		private UnityEvent _onDebugEnvironmentDetected;

		[SerializeField]
		private UnityEvent _onReleaseEnvironmentDetected;

		private void Awake()
		{
			_onReleaseEnvironmentDetected?.Invoke();
		}

		public void DestroyObj(UnityEngine.Object target)
		{
			Destroy(target);
		}
	}
}
