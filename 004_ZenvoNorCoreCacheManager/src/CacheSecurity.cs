/*
 * Supplies the hashing and encryption helpers used by the file cache. Keys are hashed with SHA-1
 * into lowercase hex for file names, and cache bytes are encrypted or decrypted with AES in CBC
 * mode with PKCS7 padding. Each call builds a fresh algorithm object from the key material held in
 * this class.
 */
using System;
using System.IO;
using System.Text;

using System.Security.Cryptography;

namespace ZenvoNor.Core.CacheManager {
    internal static class CacheSecurity {
        private static readonly Byte[] PrivateKey = new Byte[] {0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};
        private static readonly Byte[] InitializationVector = new Byte[] {0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00,0x00};

        // DigestValue(Hash)
        public static String HexDigest(String str) { return ToHexString(Digest(str)); }
        public static String HexDigest(Byte[] bytes) { return ToHexString(Digest(bytes)); }
        public static Byte[] Digest(String str) { return Digest(ToBytes(str)); }
        public static Byte[] Digest(Byte[] bytes) {
            HashAlgorithm sha = CreateHashAlgorithm();
            return sha.ComputeHash(bytes);
        }

        // Helpers
        public static Byte[] ToBytes(String str) { return System.Text.Encoding.UTF8.GetBytes(str); }
        /// <summary>
        /// BitConverter gives uppercase byte pairs joined by dashes, such as "0A-FF"; lowering the
        /// case and stripping the dashes yields "0aff". A 20-byte SHA-1 digest therefore becomes 40
        /// hex characters.
        /// </summary>
        public static String ToHexString(Byte[] bytes) { return BitConverter.ToString(bytes).ToLower().Replace("-", ""); }

        // EncryptValue(AES)
        public static Byte[] Encrypt(Byte[] bytes) {
            SymmetricAlgorithm aes = CreateSymmetricAlgorithm();
            return Transform(aes.CreateEncryptor(), bytes);
        }
        public static Byte[] Decrypt(Byte[] bytes) {
            SymmetricAlgorithm aes = CreateSymmetricAlgorithm();
            return Transform(aes.CreateDecryptor(), bytes);
        }

        private static Byte[] Transform(ICryptoTransform transformer, Byte[] bytes) {
            using (MemoryStream ms = new MemoryStream()) {
                // The CryptoStream must be disposed before ToArray is called, because disposing
                // writes the final padded block into the memory stream. Reading earlier would
                // leave that block out.
                using (CryptoStream cs = new CryptoStream(ms, transformer, CryptoStreamMode.Write)) {
                    cs.Write(bytes, 0, bytes.Length);
                }
                // A MemoryStream still returns its contents from ToArray after it has been closed.
                ms.Close();
                return ms.ToArray();
            }
        }

        private static SymmetricAlgorithm CreateSymmetricAlgorithm() {
            return new AesCryptoServiceProvider {
                Mode = CipherMode.CBC, IV = InitializationVector, Key = PrivateKey, Padding = PaddingMode.PKCS7
            };
        }
        private static HashAlgorithm CreateHashAlgorithm() {
            return new SHA1Managed();
        }
    }
}
