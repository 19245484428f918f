/*
 * Holds a log text and two identifiers for an Indication target. Guid can be set after
 * construction, while Uuid stays Guid.Empty because nothing assigns it after the constructor.
 */
using System;

namespace ZenvoNor.Core
{
    /// <summary>
    /// Indication用のターゲット識別子
    /// </summary>
    class IndicationTargetIdentifier : ITargetIdentifier
    {
        private string     logMessage;
        private Guid       guid;
        private Guid       uuid;
        
        /// <summary>
        /// ターゲット識別子を保存するクラス
        /// </summary>
        /// <param name="logMessage">ログ出力用文字列</param>
        public IndicationTargetIdentifier(string logMessage="")
        {
            this.logMessage = logMessage;
            this.guid = Guid.Empty;
            this.uuid = Guid.Empty;
        }

        /// <summary>
        /// ログ出力用文字列を設定する
        /// </summary>
        public string LogMessage
        {
            get { return logMessage; }
        }

        /// <summary>
        /// CLHG内のデバイスのUUIDを設定する
        /// </summary>
        public Guid Guid
        {
            // Starts as Guid.Empty until a caller sets it.
            get { return guid; }
            set { guid = value; }
        }

        /// <summary>
        /// ターゲットのUUIDを設定する
        /// </summary>
        public Guid Uuid
        {
            // Read-only; always Guid.Empty as set in the constructor.
            get { return uuid; }
        }

        /// <summary>
        /// ログ出力用文字列を取得する
        /// </summary>
        public override string ToString()
        {
            // A null log text, passed explicitly to the constructor, prints as an empty string.
            if(logMessage == null)
            {
                return "";
            }
            return logMessage;
        }

    }
}
