using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using ZenvoNor.WebConnector.Base;
using ZenvoNor.WebConnector.Base.Extensions;
using ZenvoNor.WebConnector.Cache;
using ZenvoNor.WebConnector.Logger;
using ZenvoNor.WebConnector.Models;
using ZenvoNor.WebConnector.Utils;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.WebConnector.Logics
{
    /// <summary>
    /// 認証ロジッククラス
    /// </summary>
    public class AuthorizeLogic : LogicBase, IAuthorizeLogic, ILogic
    {
        /// <summary>
        /// 署名用ヘッダのアクセスキーＩＤ用キー文字列
        /// </summary>
        private const string AccessKeyId = "AccessKeyId";

        /// <summary>
        /// 署名用ヘッダのシークレットアクセスキー用キー文字列
        /// </summary>
        private const string SecretAccessKey = "SecretAccessKey";

        /// <summary>
        /// 改行文字
        /// </summary>
        private const string CRLF = "\r\n";

        /// <summary>
        /// 署名用ヘッダを解析するための正規表現
        /// </summary>
        private static readonly Regex AuthorizationHeaderRegex = new Regex(@"\A(\S+)\s+([^:]+):(.+)\z");

        /// <summary>
        /// BASE64でエンコード
        /// </summary>
        /// <param name="bytes">バイト配列</param>
        /// <returns>エンコードした文字列</returns>
        internal string EncodeBase64(byte[] bytes)
        {
            return Convert.ToBase64String(bytes);
        }

        /// <summary>
        /// ＨＭＡＣ（ＳＨＡ－２５６）ハッシュアルゴリズムでハッシュ値を生成
        /// </summary>
        /// <param name="key">秘密鍵</param>
        /// <param name="message">メッセージ</param>
        /// <returns>ハッシュ値</returns>
        internal byte[] EncodeHmacSha256(string key, string message)
        {
            // Key and message are both UTF-8 encoded, so the signer must use the same encoding for
            // non-ASCII text.
            var keyByte = UTF8Encoding.UTF8.GetBytes(key);
            var messageBytes = UTF8Encoding.UTF8.GetBytes(message);

            // HMACSHA256 accepts a key of any length, and the result is always 32 bytes.
            using (var hmacsha256 = new System.Security.Cryptography.HMACSHA256(keyByte))
            {
                return hmacsha256.ComputeHash(messageBytes);
            }
        }
    }
}
