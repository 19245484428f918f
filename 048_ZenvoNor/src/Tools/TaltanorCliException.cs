/*
 * An exception that carries a command return code alongside its message. Neither constructor sets
 * the code, so callers assign ErrorCode after construction.
 */
using System;


namespace ZenvoNor.Tools {
    /// <summary>
    /// コマンドの戻りエラーコードを保持する例外です。
    /// </summary>
    internal class TaltanorCliException : ApplicationException {

        /// <summary>
        /// Backs ErrorCode and holds the default value of CommandReturnCode until a caller assigns
        /// it, for example when the exception is thrown without setting the code.
        /// </summary>
        private CommandReturnCode errorCode;

        #region Constructor

        /// <summary>
        /// TaltanorCliException クラスの新しいインスタンスを初期化します。
        /// </summary>
        internal TaltanorCliException(String message) : base(message) {
        }

        /// <summary>
        /// TaltanorCliException クラスの新しいインスタンスを初期化します。
        /// </summary>
        internal TaltanorCliException(String message, Exception innerException) : base(message, innerException) {
        }

        #endregion

        /// <summary>
        /// 戻りエラーコードを取得、設定します。
        /// </summary>
        public CommandReturnCode ErrorCode {
            get {
                return errorCode;
            }
            set {
                errorCode = value;
            }
        }
    }
}
