/*
 * Exception for conversion failures that logs its inner exception under the given method name as
 * soon as it is built, so every wrap adds a log entry. Main maps it to OneceMoreRestore.
 */
using System;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// DBアクセスに関する例外を拡張する([内部処理エラー]への対応)
    /// </summary>
    class DbConverterException : Exception
    {
        #region public methods

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">InnerException情報</param>
        internal DbConverterException(string methodName, string message, Exception innerException)
            : base(message, innerException)
        {
            LogWriter.Exception(methodName, innerException);
        }

        #endregion
    }
}
