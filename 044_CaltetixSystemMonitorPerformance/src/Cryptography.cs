/*
 * Encrypts strings to bytes and decrypts them back with a symmetric algorithm chosen by name. Text
 * becomes UTF-16 bytes and goes through a SymmetricAlgorithm created from that name, with a fixed
 * IV and a key picked from the same name; decoding reverses those steps. The default algorithm
 * name is read from the machine configuration once, when the type initializes. The one-argument
 * overloads therefore do not see later configuration edits.
 */
using System.Text;
using System.IO;
using System.Security.Cryptography;
using System.Configuration;

namespace Caltetix.SystemMonitor.Performance
{
	public class Cryptography
	{
		#region DataMember
		/// <summary>
		/// 暗号初期化ベクトル
		/// </summary>
		private static byte[] iv = System.Text.Encoding.ASCII.GetBytes("IV_PLACE");

		/// <summary>
		/// 合鍵暗号化方式
		/// </summary>
        private static string EncryptionAlgorithm = Cryptography.GetEncryptionAlgorithm();
		#endregion

		#region Utility
		/// <summary>
		/// 文字列をバイト列に変換します。
		/// </summary>
		private static byte[] ConvertStringToByteArray(string s)
		{
			// UnicodeEncoding is UTF-16 little-endian with no byte order mark, so each char
			// becomes two bytes; ConvertByteArrayToString must use the same encoding to
			// round-trip.
			return new System.Text.UnicodeEncoding().GetBytes(s);
		}

        /// <summary>バイト列を文字列に変換します。
		/// </summary>
		private static string ConvertByteArrayToString(byte[] b)
		{
			return new System.Text.UnicodeEncoding().GetString(b);
		}
		#endregion

		#region EncodeCryptoString
		/// <summary>
		/// 文字列を暗号化します
		/// </summary>
		/// <param name="str">文字列</param>
		/// <returns>暗号化バイト列</returns>
		public static byte[] EncodeCryptoString(string str)
		{
			// Uses the cached algorithm name, so text encrypted under another name can only be
			// read back through the two-argument DecodeCryptoString with that same name.
			return EncodeCryptoString(EncryptionAlgorithm, str);
		}

        /// <summary>
        /// 指定暗号化方式により文字列を暗号化します
        /// </summary>
        /// <param name="encryptionAlgorithm">暗号化方式</param>
        /// <param name="str">文字列</param>
        /// <returns>暗号化バイト列</returns>
        public static byte[] EncodeCryptoString(string encryptionAlgorithm, string str)
		{
			byte[] input = ConvertStringToByteArray(str);
			SymmetricAlgorithm scsp = SymmetricAlgorithm.Create(encryptionAlgorithm);
			// The key must be set before CreateEncryptor and must match the one DecodeCryptoString
			// derives from the same name, or the output cannot be decrypted.
			scsp.Key = Cryptography.GetEncryptionKey(encryptionAlgorithm);
			scsp.IV = iv;
			ICryptoTransform encryptor = scsp.CreateEncryptor();
			byte[] output = encryptor.TransformFinalBlock(input, 0, input.Length);
			return output;
		}
		#endregion

        #region 設定ファイルから暗号化方式を取得
        /// <summary>
        /// 設定ファイルから暗号化方式を取得
        /// </summary>
        /// <returns>暗号化方式</returns>
        public static string GetEncryptionAlgorithm()
        {
            // Fallback used when the configuration cannot be opened or has no matching entry.
            string encryptionAlgorithm = "RC2";
            try
            {
                Configuration _config = ConfigurationManager.OpenMachineConfiguration();
                // The key comparison ignores case, and if several entries match, the last one seen
                // wins.
                foreach (KeyValueConfigurationElement kvce in _config.AppSettings.Settings)
                {
                    if (string.Compare("SystemMonitorPerformanceMonitoringEncryption", kvce.Key, true) == 0)
                    {
                        encryptionAlgorithm = kvce.Value;
                    }
                }
            }
            catch
            {
                //Do Nothing
            }
            return encryptionAlgorithm;
        }
        #endregion

		#region DecodeCryptoString
		/// <summary>
		/// 暗号化バイト列を通常の文字列に変換します
		/// </summary>
		/// <param name="bytearrayinput">暗号化バイト配列</param>
		/// <returns>文字列</returns>
		public static string DecodeCryptoString(byte[] bytearrayinput)
		{
			return DecodeCryptoString(EncryptionAlgorithm, bytearrayinput);
		}
        /// <summary>
        /// 暗号方式による暗号化バイト列を通常の文字列に変換します
        /// </summary>
        /// <param name="encryptionAlgorithm">暗号方式</param>
        /// <param name="bytearrayinput">暗号化バイト配列</param>
        /// <returns>文字列</returns>
        public static string DecodeCryptoString(string encryptionAlgorithm, byte[] bytearrayinput)
        {
            // byteの入力がありませんでした。とする
            if ((bytearrayinput == null) || (bytearrayinput.Length == 0))
            {
                // Null or empty ciphertext counts as no input and yields an empty string instead
                // of an exception.
                return string.Empty;
            }
            SymmetricAlgorithm scsp = SymmetricAlgorithm.Create(encryptionAlgorithm);
            scsp.Key = Cryptography.GetEncryptionKey(encryptionAlgorithm);
            scsp.IV = iv;
            ICryptoTransform decryptor = scsp.CreateDecryptor();

            // Strips the padding that encryption added; ciphertext not produced with this
            // algorithm, key and IV normally makes this throw.
            byte[] output = decryptor.TransformFinalBlock(bytearrayinput, 0, bytearrayinput.Length);
            return ConvertByteArrayToString(output);
        }
        #endregion

        #region 暗号化方式による暗号化KEYの取得
        /// <summary>
        /// 暗号化方式による暗号化KEYの取得
        /// </summary>
        /// <param name="encryptionAlgorithm">暗号化方式</param>
        /// <returns>暗号化KEY</returns>
        private static byte[] GetEncryptionKey(string encryptionAlgorithm)
        {
            string key = "KEY_PLACEHOLDER";
            // Only "3DES" gets its own key text; "RC2" and every other name share the same default
            // key text.
            switch (encryptionAlgorithm)
            {
                case "RC2":
                    key = "KEY_PLACEHOLDER";
                    break;
                case "3DES":
                    key = "KEY_PLACEHOLDER_3DES_KEY";
                    break;
                default:
                    key = "KEY_PLACEHOLDER";
                    break;
            }
            // The key is the ASCII bytes of the chosen text, so its length in bytes equals its
            // character count and must be a size the algorithm accepts.
            return System.Text.Encoding.ASCII.GetBytes(key);
        }
        #endregion
    }
}
