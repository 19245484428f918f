using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.Storage
{
    /// <summary>
    /// iSMCLI Analysis exception
    /// iSMCLIの結果解析時のエラーを通知するexception。
    /// </summary>
    public class iSMCLIAnalysisException : iSMCLIException
    {
        /// <summary>
        /// iSMCLIから受け取ったrawデータ
        /// </summary>
        public string RawData
        {
            // This is read through the command each time instead of being stored here, and is
            // empty when the exception was built without a command. The constructors that take a
            // command read cmd.CommandBaseString, so they need a non-null cmd.
            get { return Command != null ? Command.RawData : string.Empty; }
        }

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public iSMCLIAnalysisException() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        public iSMCLIAnalysisException(string message) : base(message) { }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="inner">内部例外</param>
        public iSMCLIAnalysisException(string message, Exception inner) : base(message, inner) { }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="info">シリアライズされたデータ</param>
        /// <param name="context">コンテキスト</param>
        protected iSMCLIAnalysisException(SerializationInfo info, StreamingContext context) : base(info, context) { }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmd">サブクラスによって実行されたiSMコマンド</param>
        public iSMCLIAnalysisException(iSMCLICommand cmd)
            : base(string.Format(Resources.iSMCLI_Error_Analysis, cmd.CommandBaseString), cmd)
        { }
        
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmd">サブクラスによって実行されたiSMコマンド</param>
        /// <param name="inner">内部例外</param>
        public iSMCLIAnalysisException(iSMCLICommand cmd, Exception inner)
            : base(string.Format(Resources.iSMCLI_Error_Analysis, cmd.CommandBaseString), cmd, inner)
        { }

        #endregion
    }
}
