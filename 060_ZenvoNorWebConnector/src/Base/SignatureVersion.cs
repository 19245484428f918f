/*
 * Signature scheme codes, with zero as Unknown and one as SharedKeyLite.
 */
namespace ZenvoNor.WebConnector.Base
{
    internal enum SignatureVersion : int
    {
        Unknown = 0x00,
        SharedKeyLite = 0x01
    }
}
