using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Provider.NetvisorPro {
    /// <summary>
    /// Netvisor Pro例外クラス。
    /// </summary>
    public class NetvisorProException : Exception {

        /// <summary>
        /// ErrorCodeのプロパティ。
        /// </summary>
        private int errorCode;

        /// <summary>
        /// ErrorTypeのプロパティ。
        /// </summary>
        private NetvisorProErrorType errorType;


        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public NetvisorProException() {
        }


        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="errorType">ErrorType。</param>
        /// <param name="errorCode">ErrorCode。</param>
        /// <param name="message">ErrorMessage。</param>
        public NetvisorProException(NetvisorProErrorType errorType, int errorCode, string message)
            : base(message)
        {
            // Both values are stored only here. The serialization constructor does not restore
            // them, so after deserialization ErrorType and ErrorCode hold their defaults.
            this.errorType = errorType;
            this.errorCode = errorCode;
        }


        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="errorType">ErrorType。</param>
        /// <param name="errorCode">ErrorCode。</param>
        /// <param name="message">ErrorMessage。</param>
        /// <param name="innerException">InnerException。</param>
        public NetvisorProException(NetvisorProErrorType errorType, int errorCode, string message, Exception innerException)
            : base(message, innerException)
        {
            // This overload matches the one above and also keeps the inner exception as the cause,
            // so the original failure stays reachable.
            this.errorType = errorType;
            this.errorCode = errorCode;
        }


        /// <summary>
        /// コンストラクタ。
        /// シリアル化用。
        /// </summary>
        /// <param name="info">シリアル化アクセッサ。</param>
        /// <param name="context">ストリームコンテキスト。</param>
        protected NetvisorProException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }


        /// <summary>
        /// ErrorType。
        /// </summary>
        public NetvisorProErrorType ErrorType {
            // This is read-only. It is fixed when the exception is constructed and cannot be
            // changed afterwards.
            get { return this.errorType;  }
        }


        /// <summary>
        /// ErrorCode。
        /// </summary>
        public int ErrorCode {
            // This is only the number the caller passed in. This class does not check its range or
            // meaning.
            get { return this.errorCode; }
        }
    }
}
