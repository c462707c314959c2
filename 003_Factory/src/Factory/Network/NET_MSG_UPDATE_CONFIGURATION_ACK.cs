/*
 * Holds only the message ID 10; no payload is built or read here.
 */
namespace Factory.Network {
    public static class NET_MSG_UPDATE_CONFIGURATION_ACK {

        /*** MEMBERS ***/
        public static readonly int ID = 10;
    }
}
