/*
 * Exception that logs its inner exception when built. BackupOldDB wraps its failures in it, and
 * Main reports it with the ModifyXmlFile code.
 */
using System;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// XML変換に関する例外を拡張する
    /// </summary>
    class XmlConnectException : Exception
    {
        #region public methods

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="methodName">メソッド名</param>
        /// <param name="message">メッセージ</param>
        /// <param name="innerException">InnerException情報</param>
        internal XmlConnectException(string methodName, string message, Exception innerException)
            : base(message, innerException)
        {
            LogWriter.Exception(methodName, innerException);
        }

        #endregion
    }
}
