/*
 * Exception for Sysprep file errors. Only the message-only constructor writes a log entry.
 */
using System;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// Sysprepファイル回りの例外クラス
    /// </summary>
    public class SysprepFileException : Exception
    {
        public SysprepFileException() { } 

        /// <summary>
        /// 指定したメッセージで初期化するコンストラクタ
        /// </summary>
        /// <param name="message"></param>
        public SysprepFileException(string message) : base(message) 
        {
            // Logging happens when the object is constructed, so an instance that is created but
            // never thrown is still logged.
            DpmProviderLog.Error(Utility.GetMethodName(), message);
        }

        public SysprepFileException(string message, Exception innerException) : base(message, innerException) { } 
    }
}
