/*
 * Result type returned by CouldPerformActionDelegate: YES or one of five refusal reasons.
 */
namespace Factory.Application {
    public enum WFCouldPerformResult {
        YES,
        NO_BUTTON_SENDER_STATE,
        NO_EXERCICE_NOT_READY,
        NO_WRONG_ACTION_FOR_THIS_DEVICE,
        NO_READ_ONLY,
        NO_UNAVAILABLE
    }
}
