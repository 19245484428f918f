/*
 * Network scope where Public is zero, so an unassigned value of this type reads as Public.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum WebLogicalNetworkScope : int
    {
        Public = 0x00, // グローバルネットワーク
        Private = 0x01, // プライベートネットワーク

    }
}
