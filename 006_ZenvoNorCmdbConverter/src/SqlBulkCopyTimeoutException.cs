/*
 * Exception for bulk copy timeouts. Building it logs the inner exception under the given method
 * name, and Main returns the SqlBulkCopyTimeout code for it.
 */
using System;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// SqlBulkCopyのタイムアウトへの対応
    /// </summary>
    class SqlBulkCopyTimeoutException : Exception
    {
        #region public methods

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">InnerException情報</param>
        internal SqlBulkCopyTimeoutException(string methodName, string message, Exception innerException)
            : base(message, innerException)
        {
            LogWriter.Exception(methodName, innerException);
        }

        #endregion
    }
}
