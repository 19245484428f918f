using System;
using System.Linq;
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
        /// 要求の署名を確認し、署名したAPIアカウントでコネクタへログオンする資格情報を設定する
        /// </summary>
        /// <remarks>
        /// The header is "&lt;scheme&gt; &lt;AccessKeyId&gt;:&lt;signature&gt;", the scheme a SignatureVersion
        /// (SharedKeyLite). The string to sign is this tree's own (no file gives it): the HTTP method and
        /// the request's path with its query as received, joined by CRLF, e.g. "GET\r\n/Api/groups".
        /// </remarks>
        public void Authorize()
        {
            var header = AuthorizationHeaderRegex.Match(WcfUtils.GetHttpHeader(System.Net.HttpRequestHeader.Authorization) ?? string.Empty);
            SignatureVersion version;
            if (!header.Success || !Enum.TryParse(header.Groups[1].Value, false, out version) || version != SignatureVersion.SharedKeyLite)
            {
                throw new HttpUnauthorizedException("The request signature cannot be verified.");
            }

            // API accounts keep their access key id plain and their secret encoded (048 apikey commands).
            ZenvoNor.Model.UserAccount account;
            using (var session = ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                account = session.GetDao<Dao.UserAccount>().Enumerate(UserType.User).FirstOrDefault(user =>
                    user.ExtendedParameters != null &&
                    user.ExtendedParameters.ContainsKey(SecretAccessKey) &&
                    user.ExtendedParameters.SafeGetValue(AccessKeyId) == header.Groups[2].Value);
            }
            if (account == null)
            {
                throw new HttpUnauthorizedException("The request signature cannot be verified.");
            }

            var stringToSign = WcfUtils.GetHttpMethod() + CRLF + WcfUtils.GetRequestPathAndQuery();
            var signature = EncodeBase64(EncodeHmacSha256(global::ZenvoNor.Encoding.Decode(account.ExtendedParameters[SecretAccessKey]), stringToSign));
            if (signature != header.Groups[3].Value)
            {
                throw new HttpUnauthorizedException("The request signature cannot be verified.");
            }

            // The connector's LogOn takes the account's own (random) password, stored encoded.
            this.ClientFactory.Credential = new UcCredential(account.Name, global::ZenvoNor.Encoding.Decode(account.Password), WcfUtils.GetClientEndPoint());
        }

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
