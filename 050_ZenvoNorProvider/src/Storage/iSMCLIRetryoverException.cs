using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.Storage
{
    /// <summary>
    /// iSMCLI Retryover exception
    /// iSMCLIのリトライオーバーを通知するexception。
    /// </summary>
    public class iSMCLIRetryoverException : iSMCLIException
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public iSMCLIRetryoverException() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        public iSMCLIRetryoverException(string message) : base(message) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="inner">内部例外</param>
        public iSMCLIRetryoverException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// コンストラクタ
        /// <param name="info">シリアライズされたデータ</param>
        /// <param name="context">コンテキスト</param>
        /// </summary>
        protected iSMCLIRetryoverException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmd">引数に実行したiSMコマンド</param>
        public iSMCLIRetryoverException(iSMCLICommand cmd)
            : base(string.Format(Resources.iSMCLI_Error_Retryover, cmd.CommandBaseString), cmd)
        { }

        #endregion
    }
}
