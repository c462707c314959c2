/*
 * Holds only the message ID 12; no payload is built or read here.
 */
namespace Factory.Network {
    public static class NET_MSG_SET_FOCUS {

        /*** MEMBERS ***/
        public static readonly int ID = 12;
    }
}
