/*
 * Provision modes (none, recycling or standard), numbered 0 to 2 in order.
 */
namespace Factory.Exercise.Canter.ProvisionController
{
  public enum WFProvisionState
  {
    PS_NONE,
    PS_RECYCLING,
    PS_STANDARD
  }
}
