using System;

namespace Caltetix.SystemMonitor.Performance
{
    /// <summary>
    /// 設定エラーの例外です。
    /// </summary>
    [Serializable]
    public class DataAnalyzerFactoryException : Exception
    {
        /// <summary>
        /// 新しいインスタンスを生成します。
        /// </summary>
        /// <param name="message">メッセージを指定してください。</param>
        public DataAnalyzerFactoryException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// 設定エラーの例外です。
    /// </summary>
    [Serializable]
    public class DataAnalyzerException : Exception
    {
        /// <summary>
        /// The error kind travels with the exception, so a handler can branch on it rather than
        /// parse the message.
        /// </summary>
        public DataAnalyzerErrorType Type;

        /// <summary>
        /// メッセージ指定なしの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="type">エラーの種類を指定してください。</param>
        public DataAnalyzerException(DataAnalyzerErrorType type)
            : base()
        {
            // No message is given, so the base class supplies its default text and Type is the
            // only detail.
            Type = type;
        }

        /// <summary>
        /// 新しいインスタンスを生成します。
        /// </summary>
        /// <param name="message">メッセージを指定してください。</param>
        public DataAnalyzerException(string message, DataAnalyzerErrorType type)
            : base(message)
        {
            Type = type;
        }
    }

    /// <summary>
    /// エラーを無視する例外です。
    /// </summary>
    public class IgnoreErrorException : Exception
    {
        /// <summary>
        /// メッセージ指定なしで新しいインスタンスを生成します。
        /// </summary>
        public IgnoreErrorException()
            : base()
        {
        }
    }

    /// <summary>
    /// アクセスプロバイダでエラーが起きた場合の例外です。
    /// </summary>
    [Serializable]
    public class AccessProviderException : Exception
    {
        /// <summary>
        /// 新しいインスタンスを生成します。
        /// </summary>
        /// <param name="message">メッセージを指定してください。</param>
        public AccessProviderException(string message)
            : base(message)
        {
        }
    }

    /// <summary>
    /// パラメータ変換の簿エラーです。
    /// </summary>
    [Serializable]
    public class ParameterConvertException : Exception
    {
        /// <summary>
        /// The kind of conversion failure, set by both constructors so a handler can tell the cases
        /// apart without the message text.
        /// </summary>
        public ParameterConvertErrorType Type;

        /// <summary>
        /// メッセージ指定なしの新しいインスタンスを生成します。
        /// </summary>
        /// <param name="type">エラーの種類を指定してください。</param>
        public ParameterConvertException(ParameterConvertErrorType type)
            : base()
        {
            Type = type;
        }

        /// <summary>
        /// 新しいインスタンスを生成します。
        /// </summary>
        /// <param name="message">メッセージを指定してください。</param>
        public ParameterConvertException(string message, ParameterConvertErrorType type)
            : base(message)
        {
            Type = type;
        }
    }
}
