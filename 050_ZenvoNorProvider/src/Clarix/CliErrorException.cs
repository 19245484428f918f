using System;
using System.Runtime.Serialization;
using ZenvoNor;

namespace ZenvoNor.Provider.Clarix
{
    /// <summary>
    /// CLIエラー例外 クラス
    /// </summary>
    public class CliErrorException : Exception, ISerializable
    {
        /// <summary>
        /// エラーIDを取得するプロパティ。
        /// </summary>
        public int ErrId
        {
            get
            {
                return errId;
            }
        }
        int errId;

        /// <summary>
        /// CLI実行結果を取得するプロパティ。
        /// </summary>
        public string Output
        {
            get
            {
                return output;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="errId">エラーID</param>
        /// <param name="output">CLI実行結果</param>
        public CliErrorException(int errId, string output)
        {
            // Built without a message, so Message falls back to the Exception default text;
            // callers should read ErrId and Output instead.
            this.errId = errId;
            this.output = output;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="msg">msg</param>
        public CliErrorException(string msg) : base(msg)
        {
        }
        /// <summary>
        /// Stays null when the message-only constructor is used, and ErrId is then 0, which
        /// AddDiskArray treats as a CLI timeout.
        /// </summary>
        string output;

    }
}
