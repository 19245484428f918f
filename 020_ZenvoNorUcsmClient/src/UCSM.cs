using System;

namespace ZenvoNor.UcsmClient
{
    /// <summary>
    /// UCSM相関Exception。
    /// </summary>
    public class UcsmException : Exception
    {
        /// <summary>
        /// エラーコードを取得する。
        /// </summary>
        public int? ErrorCode
        {
            // Null unless the instance was built with the message-and-code constructor. The
            // console reports test HasValue before printing the code, so a null value must stay a
            // valid state.
            get { return _errorCode; }
        }
        /// <summary>
        /// Nullable so that "no code supplied" stays distinct from a real code of zero. The other
        /// constructors leave it null.
        /// </summary>
        private int? _errorCode = null;

        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmException() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmException(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmException(string message, int? errorCode) : base(message)
        {
            // This is the only place the code is set. Every subclass forwards its message-and-code
            // constructor here, so each UCSM exception type can carry a code the same way.
            _errorCode = errorCode;
        }
    }

    /// <summary>
    /// Parse Exception
    /// </summary>
    public class UcsmParseException : UcsmException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmParseException() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmParseException(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmParseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmParseException(string message, int? errorCode)
            : base(message, errorCode)
        { }
    }

    /// <summary>
    /// UCSM Query Error Exception
    /// </summary>
    public class UcsmQueryErrorException : UcsmException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmQueryErrorException() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmQueryErrorException(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmQueryErrorException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmQueryErrorException(string message, int? errorCode)
            : base(message, errorCode)
        { }
    }

    /// <summary>
    /// UCSM Respose Exception
    /// </summary>
    public class UcsmInvalidResponseException : UcsmException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmInvalidResponseException() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmInvalidResponseException(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmInvalidResponseException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmInvalidResponseException(string message, int? errorCode)
            : base(message, errorCode)
        { }
    }


    /// <summary>
    /// UCSM Invalid Operation Exception
    /// </summary>
    public class UcsmInvalidOperationException : UcsmException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmInvalidOperationException() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmInvalidOperationException(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmInvalidOperationException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmInvalidOperationException(string message, int? errorCode)
            : base(message, errorCode)
        { }
    }

    /// <summary>
    /// UCSM Operation Timeout Exception
    /// </summary>
    public class UcsmOperationTimeoutException : UcsmException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmOperationTimeoutException() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmOperationTimeoutException(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmOperationTimeoutException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmOperationTimeoutException(string message, int? errorCode)
            : base(message, errorCode)
        { }
    }

    /// <summary>
    /// UCSM Instance Null Exception
    /// </summary>
    public class UcsmInstanceNullException : UcsmException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmInstanceNullException() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmInstanceNullException(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmInstanceNullException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmInstanceNullException(string message, int? errorCode)
            : base(message, errorCode)
        { }
    }

    /// <summary>
    /// UCSM Login Exception
    /// </summary>
    public class UcsmLoginException : UcsmException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmLoginException() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmLoginException(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmLoginException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmLoginException(string message, int? errorCode)
            : base(message, errorCode)
        { }
    }

    /// <summary>
    /// UCSM Connect Exception
    /// </summary>
    public class UcsmConnectException : UcsmException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmConnectException() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmConnectException(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmConnectException(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmConnectException(string message, int? errorCode)
            : base(message, errorCode)
        { }
    }

    /// <summary>
    /// UCSM Operation Failed Exeption
    /// </summary>
    public class UcsmOperationFailedExeption: UcsmException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public UcsmOperationFailedExeption() : base()
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        public UcsmOperationFailedExeption(string message) : base(message)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="innerException">inner exception</param>
        public UcsmOperationFailedExeption(string message, Exception innerException)
            : base(message, innerException)
        { }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="message">エラー文字列</param>
        /// <param name="errorCode">エラーコード</param>
        public UcsmOperationFailedExeption(string message, int? errorCode)
            : base(message, errorCode)
        { }
    }
}
