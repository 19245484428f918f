/*
 * Reports an iSMCLI exit status as an exception and turns the status into readable text. The
 * constructor taking a command and a status stores the status and passes an empty message to the
 * base. Message then falls through to text built on demand from the command's base string and
 * ExitStatusMessage. ExitStatusMessage picks a resource format by status code, and for status 1
 * also by the command's concrete type, and fills the code into it.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.Storage
{
    /// <summary>
    /// iSMCLI Exit Status exception
    /// iSMCLIの終了ステータスがエラーであることを通知するexception。
    /// </summary>
    public class iSMCLIExitStatusException : iSMCLIException
    {
        /// <summary>
        /// iSMCLI Exit Status
        /// iSMCLIコマンド実行時に返却された終了ステータス。
        /// </summary>
        public int ExitStatus { get; protected set; }

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public iSMCLIExitStatusException() : base() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        public iSMCLIExitStatusException(string message) : base(message) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="message">エラーメッセージ</param>
        /// <param name="inner">内部例外</param>
        public iSMCLIExitStatusException(string message, Exception inner) : base(message, inner) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="info">シリアライズされたデータ</param>
        /// <param name="context">コンテキスト</param>
        protected iSMCLIExitStatusException(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="cmd">サブクラスによって実行されたiSMコマンド</param>
        /// <param name="exitStatus">終了ステータス</param>
        public iSMCLIExitStatusException(iSMCLICommand cmd, int exitStatus)
            : base(string.Empty, cmd)
        {
            // Kept for ExitStatusMessage; the empty base message passed above is what makes
            // Message build its text from this value.
            ExitStatus = exitStatus;
        }

        #endregion

        /// <summary>
        /// 終了ステータスメッセージ
        /// </summary>
        public string ExitStatusMessage
        {
            get
            {
                string message = string.Empty;
                // Each branch formats its resource with ExitStatus as the only argument; codes 2
                // and 4 use iSMioc texts, and 131, 132, 153, 160 and 161 use common texts.
                switch (ExitStatus)
                {
                    case 1:
                        #region 終了ステータス「1」

                        // Status 1 is worded per command: an iSMview or iSMcfgSetseize command
                        // gets the iSMview text, and any other command, including a null Command,
                        // gets the iSMioc text.
                        if (Command is iSMview || Command is iSMcfgSetseize)
                        {
                            message = string.Format(Resources.iSMCLI_iSMview_ExitStatus_1, ExitStatus);
                        }
                        else
                        {
                            message = string.Format(Resources.iSMCLI_iSMioc_ExitStatus_1, ExitStatus);
                        }
                        #endregion
                        break;
                    case 2:
                        #region 終了ステータス「2」

                        message = string.Format(Resources.iSMCLI_iSMioc_ExitStatus_2, ExitStatus);
                        #endregion
                        break;
                    case 4:
                        #region 終了ステータス「4」

                        message = string.Format(Resources.iSMCLI_iSMioc_ExitStatus_4, ExitStatus);
                        #endregion
                        break;
                    case 131:
                        #region 終了ステータス「131」

                        message = string.Format(Resources.iSMCLI_Common_ExitStatus_131, ExitStatus);
                        #endregion
                        break;
                    case 132:
                        #region 終了ステータス「132」

                        message = string.Format(Resources.iSMCLI_Common_ExitStatus_132, ExitStatus);
                        #endregion
                        break;
                    case 153:
                        #region 終了ステータス「153」

                        message = string.Format(Resources.iSMCLI_Common_ExitStatus_153, ExitStatus);
                        #endregion
                        break;
                    case 160:
                        #region 終了ステータス「160」

                        message = string.Format(Resources.iSMCLI_Common_ExitStatus_160, ExitStatus);
                        #endregion
                        break;
                    case 161:
                        #region 終了ステータス「161」

                        message = string.Format(Resources.iSMCLI_Common_ExitStatus_161, ExitStatus);
                        #endregion
                        break;
                    default:
                        #region その他の終了ステータス

                        // Any code not listed, for example 3 or -1, falls back to the iSMioc
                        // status-99 text, still formatted with the actual code.
                        message = string.Format(Resources.iSMCLI_iSMioc_ExitStatus_99, ExitStatus);
                        #endregion
                        break;
                }
                return message;
            }
        }

        /// <summary>
        /// iSMCLI Exit Status exception Message.
        /// </summary>
        public override string Message
        {
            get
            {
                // An explicit message from the message-taking constructors wins over the generated
                // one.
                if (!string.IsNullOrEmpty(base.Message))
                {
                    return base.Message;
                }

                // Without a command there is no base string to report, so the result is empty
                // rather than a partial text.
                if (Command == null)
                {
                    return string.Empty;
                }
                // Example: a command that ended with status 4 yields the exit-status format filled
                // with the command's base string and the iSMioc status-4 text.
                return string.Format(Resources.iSMCLI_Error_ExitStatus, Command.CommandBaseString, ExitStatusMessage);
            }
        }
    }
}
