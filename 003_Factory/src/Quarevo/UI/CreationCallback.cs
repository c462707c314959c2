
/*
 * Delegate with no parameters and no return value.
 */
namespace Quarevo.UI
{
  public delegate void CreationCallback();
}
