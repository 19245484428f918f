using System;

namespace ZenvoNor.Encrypt
{
    /// <summary>
    /// The encoding type enumertion.
    /// </summary>
    public enum EncodingType
    {
        /// <summary>
        /// Default encoder
        /// </summary>
        DefaultEncoder = 0x01,

    }

    /// <summary>
    /// IEncoding
    /// Encript base class.
    /// </summary>
    public interface IEncoding
    {
        /// <summary>
        /// Returns type of the encoding.
        /// </summary>
        EncodingType Type { get; }
        /// <summary>
        /// Encord source string.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        string Encode(string src);

        /// <summary>
        /// Decords target string.
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        string Decode(string src);
    }
}
