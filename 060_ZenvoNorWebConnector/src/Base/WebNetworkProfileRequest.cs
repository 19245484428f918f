/*
 * Network profile request kinds that use the same Add, Delete and Modify codes as disk profile
 * requests, but have no Disconnect member.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebNetworkProfileRequest : int
    {
        None   = 0x0000,
        Add    = 0x0001,
        Delete = 0x0002,
        Modify = 0x0003,
    }
}
