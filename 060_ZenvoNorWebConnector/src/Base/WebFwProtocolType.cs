/*
 * Protocol codes 1 to 4; All is a code of its own, not the OR of the other three.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebFwProtocolType : int
    {
        TCP = 0x0001,
        UDP = 0x0002,
        ICMP = 0x0003,
        All = 0x0004,
    }
}
