using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.Storage
{
    /// <summary>
    /// iSMCLI SSH client exception
    /// iSMCLIコマンドを送るSSH接続のエラーを通知するexception。
    /// </summary>
    public class iSMCLISSHClientException : iSMCLIException
    {
        #region コンストラクタ

        public iSMCLISSHClientException() : base() { }

        public iSMCLISSHClientException(string message) : base(message) { }

        public iSMCLISSHClientException(string message, Exception inner) : base(message, inner) { }

        protected iSMCLISSHClientException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmd">実行中だったiSMコマンド</param>
        /// <param name="inner">SSHクライアントの例外</param>
        public iSMCLISSHClientException(iSMCLICommand cmd, Exception inner)
            : base(string.Format(Resources.iSMCLI_Error_SSHClient, cmd.CommandBaseString, inner.Message), cmd, inner)
        { }

        #endregion
    }
}
