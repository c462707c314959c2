namespace Quarevo.NetworkLink.TCP
{
    /// <summary>
    /// Method ids of the TCP link's frames, as the client and the server write and read them.
    /// </summary>
    public enum Command : long
    {
        CC_PING = 0,
        CC_PONG = 1,
        CC_DATA = 2
    }
}
