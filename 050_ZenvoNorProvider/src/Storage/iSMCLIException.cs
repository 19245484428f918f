using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.Storage
{
    /// <summary>
    /// iSMCLI exception
    /// iSMCLIコマンドの実行で起きたエラーを通知するexceptionの基底クラス。
    /// </summary>
    [Serializable]
    public class iSMCLIException : Exception
    {
        /// <summary>
        /// エラーを起こしたiSMコマンド（コマンドなしで作られた場合は null）
        /// </summary>
        public iSMCLICommand Command { get; private set; }

        #region コンストラクタ

        public iSMCLIException() : base() { }

        public iSMCLIException(string message) : base(message) { }

        public iSMCLIException(string message, Exception inner) : base(message, inner) { }

        protected iSMCLIException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <param name="message">エラーメッセージ</param>
        /// <param name="cmd">実行されたiSMコマンド</param>
        public iSMCLIException(string message, iSMCLICommand cmd) : base(message)
        {
            Command = cmd;
        }

        /// <param name="message">エラーメッセージ</param>
        /// <param name="cmd">実行されたiSMコマンド</param>
        /// <param name="inner">内部例外</param>
        public iSMCLIException(string message, iSMCLICommand cmd, Exception inner) : base(message, inner)
        {
            Command = cmd;
        }

        #endregion
    }
}
