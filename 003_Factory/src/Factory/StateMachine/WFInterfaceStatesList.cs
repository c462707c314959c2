/*
 * Interface state identifiers, numbered from SL_NONE = 0 to SL_SHOW_OFF = 16; inserting or moving
 * a member shifts the value of every member after it.
 */
namespace Factory.StateMachine
{
  public enum WFInterfaceStatesList
  {
    SL_NONE,
    SL_INIT,
    SL_SELECT_CLASS,
    SL_SELECT_USER,
    SL_LOGIN_ADMIN,
    SL_ADMIN_HOME,
    SL_SELECT_STATION,
    SL_SELECT_EXERCISE,
    SL_ENTER_SIMULATION,
    SL_SIMULATION,
    SL_SEND_RESULTS,
    SL_RESULTS_FAILED,
    SL_RESULTS_SUCCESS,
    SL_TRAINING_PATH,
    SL_CURSUS,
    SL_CURSUS_END,
    SL_SHOW_OFF
  }
}
