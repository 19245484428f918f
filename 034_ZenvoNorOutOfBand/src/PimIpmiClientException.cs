using System;

namespace ZenvoNor.OutOfBand
{
    /// <summary>
    /// PimIpmiClientリブラリの例外を表す基底クラスです。
    /// </summary>
    public class PimIpmiClientException : Exception
    {
        /// <summary>
        /// エラーコード
        /// </summary>
        protected ushort errorCode = 0;

        /// <summary>
        /// エラーコード値を参照
        /// </summary>
        protected ushort ErrorCode { get { return this.errorCode; } }

        /// <summary>
        /// パラメータが与えられない PimIpmiClientExceptionクラスの新しいインスタンスを初期化します。
        /// </summary>
        public PimIpmiClientException() : base() { }

        /// <summary>
        /// メッセージを指定して PimIpmiClientExceptionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの原因を説明するエラー メッセージ。</param>
        public PimIpmiClientException(string message) : base(message) { }

        /// <summary>
        /// エラー メッセージと、この例外の原因となった内部例外への参照を指定して、PimIpmiClientException クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの原因を説明するエラー メッセージ。</param>
        /// <param name="innerException">現在の例外の原因である<see cref="System.Exception"/>。</param>
        public PimIpmiClientException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// エラー メッセージ、この例外の原因となった内部例外への参照及びエラーコードを指定して、PimIpmiClientException クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの原因を説明するエラー メッセージ。</param>
        /// <param name="innerException">現在の例外の原因である<see cref="System.Exception"/>。</param>
        /// <param name="ecode">エラーコード</param>
        public PimIpmiClientException(string message, Exception innerException, UInt16 ecode) : base(message)
        {
            // This is the only constructor that sets the code. Every other constructor, including
            // all of those in the derived analysis, argument and system exceptions, leaves it at
            // its initial value of 0. The derived classes offer no constructor that takes a code,
            // so a nonzero code always comes from an instance of this base class.
            this.errorCode = ecode;
        }

        /// <summary>
        /// エラーコードを文字列化します。
        /// </summary>
        /// <returns>エラーコードの文字列化</returns>
        public string ErrorCodeString()
        {
            // ErrorCode is protected, so this string is the only way code outside the class
            // hierarchy can read the code. It uses uppercase hexadecimal with no "0x" prefix and
            // no zero padding. A ushort gives 1 to 4 digits: 255 becomes "ErrorCode = FF", 4096
            // becomes "ErrorCode = 1000", and 65535 becomes "ErrorCode = FFFF". An instance built
            // without a code prints "ErrorCode = 0", which looks the same as an explicit code of
            // 0.
            return string.Format("{0}{1:X}", "ErrorCode = ", this.ErrorCode);
        }
    }
    
    /// <summary>
    /// PimIpmiClientリブラリの解析中に発生した例外を表します。
    /// </summary>
    public class PimIpmiAnalyzeException : PimIpmiClientException
    {
        /// <summary>
        /// パラメータが与えられない PimIpmiAnalyzeExceptionクラスの新しいインスタンスを初期化します。
        /// </summary>
        public PimIpmiAnalyzeException() : base() { }

        /// <summary>
        /// メッセージを指定して PimIpmiAnalyzeExceptionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの原因を説明するエラー メッセージ。</param>
        public PimIpmiAnalyzeException(string message) : base(message) { }

        /// <summary>
        /// エラー メッセージと、この例外の原因となった内部例外への参照を指定して、PimIpmiAnalyzeException クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの原因を説明するエラー メッセージ。</param>
        /// <param name="innerException">現在の例外の原因である<see cref="System.Exception"/>。</param>
        public PimIpmiAnalyzeException(string message, Exception innerException) : base(message, innerException) { }
    }
    
    /// <summary>
    /// PimIpmiClientリブラリの引数エラー中に発生した例外を表します。
    /// </summary>
    public class PimIpmiArgumentException : PimIpmiClientException
    {
        /// <summary>
        /// パラメータが与えられない PimIpmiArgumentExceptionクラスの新しいインスタンスを初期化します。
        /// </summary>
        public PimIpmiArgumentException() : base() { }

        /// <summary>
        /// メッセージを指定して PimIpmiArgumentExceptionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの原因を説明するエラー メッセージ。</param>
        public PimIpmiArgumentException(string message) : base(message) { }

        /// <summary>
        /// エラー メッセージと、この例外の原因となった内部例外への参照を指定して、PimIpmiArgumentException クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの原因を説明するエラー メッセージ。</param>
        /// <param name="innerException">現在の例外の原因である<see cref="System.Exception"/>。</param>
        public PimIpmiArgumentException(string message, Exception innerException) : base(message, innerException) { }
    }
    
    /// <summary>
    /// PimIpmiClientリブラリのシステムエラー中に発生した例外を表します。
    /// </summary>
    public class PimIpmiSystemException : PimIpmiClientException
    {
        /// <summary>
        /// パラメータが与えられない PimIpmiSystemExceptionクラスの新しいインスタンスを初期化します。
        /// </summary>
        public PimIpmiSystemException() : base() { }

        /// <summary>
        /// メッセージを指定して PimIpmiSystemExceptionクラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの原因を説明するエラー メッセージ。</param>
        public PimIpmiSystemException(string message) : base(message) { }

        /// <summary>
        /// エラー メッセージと、この例外の原因となった内部例外への参照を指定して、PimIpmiSystemException クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="message">エラーの原因を説明するエラー メッセージ。</param>
        /// <param name="innerException">現在の例外の原因である<see cref="System.Exception"/>。</param>
        public PimIpmiSystemException(string message, Exception innerException) : base(message, innerException) { }
    }
}
