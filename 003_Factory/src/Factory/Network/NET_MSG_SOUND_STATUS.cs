/*
 * Message 1 carries one volume integer under the key "DATA". BuildData returns a single pair, not
 * a list, and ExtractData reads it back as an int.
 */
using Quarevo.NetworkLink;
using System.Collections.Generic;

namespace Factory.Network
{
    public static class NET_MSG_SOUND_STATUS
    {
        public static readonly int ID = 1;

        public static KeyValuePair<string, object> BuildData(int pVolume)
        {
            return new KeyValuePair<string, object>("DATA", pVolume);
        }

        public static int ExtractData(MbNetworkMessage pMessage)
        {
            return pMessage.getDataAsInt("DATA");
        }
    }

}
