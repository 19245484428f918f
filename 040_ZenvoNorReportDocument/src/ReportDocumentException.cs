using System;
using System.Runtime.Serialization;

namespace ZenvoNor.ReportDocument
{
    /// <summary>
    /// ReportDocument例外クラスです。
    /// </summary>
    [Serializable]
    public class ReportDocumentException : Exception
    {
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public ReportDocumentException()
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="message">例外の原因となったメッセージ</param>
        public ReportDocumentException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="message">例外の原因となったメッセージ</param>
        /// <param name="innerException">現在の例外の原因となった例外</param>
        public ReportDocumentException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// コンストラクタです。
        /// </summary>
        /// <param name="info">シリアライズされたオブジェクト データを保持している SerializationInfo</param>
        /// <param name="context">シリアライズされたオブジェクトの発生元または発生先を含む StreamingContext</param>
        protected ReportDocumentException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
