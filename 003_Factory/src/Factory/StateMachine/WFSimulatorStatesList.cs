/*
 * Simulator states (none, init, waiting, simulating), numbered 0 to 3.
 */
namespace Factory.StateMachine
{
  public enum WFSimulatorStatesList
  {
    SL_NONE,
    SL_INIT,
    SL_WAIT_SIM,
    SL_SIM
  }
}
