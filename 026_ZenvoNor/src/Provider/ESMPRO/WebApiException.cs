using System;

namespace ZenvoNor.Provider.ESMPRO
{
    /// <summary>
    /// API実行時例外クラス
    /// </summary>
    public class WebApiException : Exception
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        public string ErrorCode { get; private set; }

        /// <summary>
        /// API実行時例外クラスコンストラクタ
        /// </summary>
        /// <param name="code">エラーコード</param>
        /// <param name="message">エラーメッセージ</param>
        public WebApiException(int code, string message)
            : base(message ?? string.Empty)
        {
            // The numeric code is stored as a string; a null message becomes empty.
            ErrorCode = code.ToString();
        }
    }
}
