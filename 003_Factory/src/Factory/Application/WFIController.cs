/*
 * Receives one action together with a float value and the sender that produced it.
 */
namespace Factory.Application{
    public interface WFIController {

        void onEvent(WFAction pAction, float pValue, WFEventSender pSender);
    }
}
