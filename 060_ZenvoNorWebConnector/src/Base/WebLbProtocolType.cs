/*
 * Protocol codes limited to TCP and UDP; zero is not a defined member.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebLbProtocolType : int
    {
        TCP = 0x0001,
        UDP = 0x0002,
    }
}
