// The password encoder that CreateEmptyVMWithProfile encodes a profile's passwords with (another version's
// instance form of ZenvoNor.Encoding; not in the tree). Written from its caller: Encode only.
namespace ZenvoNor.UniversalConnector
{
    internal sealed class CryptEncoding
    {
        /// <summary>
        /// Encodes the text as ZenvoNor.Encoding does (null stays null).
        /// </summary>
        internal string Encode(string src)
        {
            return ZenvoNor.Encoding.Encode(src);
        }
    }
}
