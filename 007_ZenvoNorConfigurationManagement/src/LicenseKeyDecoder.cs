// Stand-in for the licence key decoder, which is not in the tree. It refuses every key: no key
// is decoded, so License.Parse reports each one as invalid (IDM_INVALID_LICENSE) and the licence
// check stays in force.
using System;

namespace ZenvoNor.ConfigurationManagement
{
    /// <summary>
    /// Turns a licence key string into its key bytes; this stand-in accepts none.
    /// </summary>
    internal static class LicenseKeyDecoder
    {
        /// <summary>
        /// Refuses the key.
        /// </summary>
        /// <param name="key">the licence key string</param>
        /// <returns>never returns</returns>
        internal static byte[] Decode(string key)
        {
            throw new FormatException("The licence key cannot be decoded.");
        }
    }
}
