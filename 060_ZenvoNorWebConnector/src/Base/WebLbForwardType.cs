/*
 * Forwarding modes DSR or NAT, with None as the zero default.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebLbForwardType : int
    {
        None = 0,
        DSR  = 1,
        NAT  = 2,
    }
}
