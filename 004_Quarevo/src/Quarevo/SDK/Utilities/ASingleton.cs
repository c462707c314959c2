using UnityEngine;

namespace Quarevo.SDK.Utilities
{
	/// <summary>
	/// Singleton pattern MonoBehaviour.
	/// </summary>
	public abstract class ASingleton<T> : MonoBehaviour where T : ASingleton<T>
	{
		private static T _instance;

		/// <summary>
		/// Singleton pattern instance reference.
		/// </summary>
		public static T Instance
		{
			get
			{
				return _instance;
			}
		}

		public static T instance
		{
			get
			{
				return Instance;
			}
		}

		/// <summary>
		/// Ensures only one instance exists via the singleton pattern and sets
		/// the Instance reference. Calls subclass <see cref="AwakeSpecific"/>.
		/// </summary>
		protected void Awake()
		{
			if (_instance != null)
			{
				Debug.LogWarning("Second instance of " + typeof(T) + " created. Automatic self-destruct triggered.");
				// Only the duplicate component is destroyed. Its GameObject stays.
				Destroy(this);
				return;
			}
			_instance = this as T;

			AwakeSpecific();
		}

		/// <summary>
		/// Finishes any necessary clean-up, namely removal of the current
		/// static singleton instance. Calls subclass <see cref="OnDestroySpecific"/>.
		/// </summary>
		protected void OnDestroy()
		{
			// The destroyed duplicate must not clear the live instance.
			if (_instance == this)
			{
				_instance = null;
				OnDestroySpecific();
			}
		}

		/// <summary>
		/// Awake method specific to the derived MonoBehaviour.
		/// </summary>
		protected virtual void AwakeSpecific() { }

		/// <summary>
		/// OnDestroy method specific to the derived MonoBehaviour.
		/// </summary>
		protected virtual void OnDestroySpecific() { }
    }
}
