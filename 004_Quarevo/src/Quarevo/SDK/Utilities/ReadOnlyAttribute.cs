using UnityEngine;

namespace Quarevo.SDK.Utilities
{
	/// <summary>
	/// Tag a field with this attribute to mark it as read only in the inspector.
	/// </summary>
	public class ReadOnlyAttribute : PropertyAttribute
	{ }
}
