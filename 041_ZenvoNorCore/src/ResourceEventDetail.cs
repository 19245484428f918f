using System;

using ZenvoNor;

namespace ZenvoNor.Core
{
    /// <summary>
    /// リソースイベント情報
    /// </summary>
    public class ResourceEventDetail
    {
        /// <summary>
        /// ID
        /// </summary>
        private String id;

        /// <summary>
        /// ID
        /// </summary>
        public String Id
        {
            get { return id; }
            set { id = value; }
        }

        /// <summary>
        /// アラートタイプ
        /// </summary>
        private AlertType alertType;

        /// <summary>
        /// アラートタイプ
        /// </summary>
        public AlertType AlertType
        {
            get { return alertType; }
            set { alertType = value; }
        }

        /// <summary>
        /// 重要度
        /// </summary>
        private Severity severity;

        /// <summary>
        /// 重要度
        /// </summary>
        public Severity Severity
        {
            get { return severity; }
            set { severity = value; }
        }

        /// <summary>
        /// 時間
        /// </summary>
        private DateTime time;

        /// <summary>
        /// 時間
        /// </summary>
        public DateTime Time
        {
            // Stored exactly as given. Whether the value is UTC or local time is not set here, so
            // callers must agree on it.
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// システム名
        /// </summary>
        private String systemName;

        /// <summary>
        /// システム名
        /// </summary>
        public String SystemName
        {
            get { return systemName; }
            set { systemName = value; }
        }

        /// <summary>
        /// プロバイダ名
        /// </summary>
        private String providerName;

        /// <summary>
        /// プロバイダ名
        /// </summary>
        public String ProviderName
        {
            get { return providerName; }
            set { providerName = value; }
        }

        /// <summary>
        /// オーナー名
        /// </summary>
        private String owningName;

        /// <summary>
        /// オーナー名
        /// </summary>
        public String OwningName
        {
            get { return owningName; }
            set { owningName = value; }
        }

        /// <summary>
        /// 結果
        /// </summary>
        private Resulted resulted;

        /// <summary>
        /// 結果
        /// </summary>
        public Resulted Resulted
        {
            // Defaults to Unknown (0), like AlertType and Severity, when no value is set.
            get { return resulted; }
            set { resulted = value; }
        }

        /// <summary>
        /// メッセージ
        /// </summary>
        private String messages;

        /// <summary>
        /// メッセージ
        /// </summary>
        public String Messages
        {
            // This is free text with no length or null checks here. Any limit is left to whoever
            // stores or displays it.
            get { return messages; }
            set { messages = value; }
        }


        /// <summary>
        /// クラスタ名
        /// </summary>
        private String clusterName;

        /// <summary>
        /// クラスタ名
        /// </summary>
        public String ClusterName
        {
            get { return clusterName; }
            set { clusterName = value; }
        }
    }
}
