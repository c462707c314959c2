/*
 * An empty MonoBehaviour with no fields or methods, so attaching it adds no behavior.
 */
using UnityEngine;

namespace Quarevo.SDK.Utilities
{
	public class CheckObbFile : MonoBehaviour
	{
	}
}
