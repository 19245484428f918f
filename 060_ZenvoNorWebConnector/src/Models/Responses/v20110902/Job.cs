namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    /// <summary>
    /// Jobクラス
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "Job", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902")]
    public class Job : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        /// <summary>
        /// バックグラウンドジョブのIDを取得または設定します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id { get; set; }

        /// <summary>
        /// ジョブの完了状態を取得または設定します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool Completed { get; set; }

        /// <summary>
        /// ジョブの失敗状態を取得または設定します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public bool Failed { get; set; }

        /// <summary>
        /// ジョブの開始時刻を取得または設定します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string StartTime { get; set; }

        /// <summary>
        /// ジョブの終了時刻を取得または設定します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string EndTime { get; set; }

        /// <summary>
        /// ジョブのエラーメッセージを取得または設定します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
        public string Error { get; set; }

        /// <summary>
        /// ジョブのサマリー情報を取得または設定します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string Summary { get; set; }

        /// <summary>
        /// ジョブの進捗状況を取得または設定します。
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 7)]
        public int Progress { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 8)]
        public Common.v20110902.HostDesignator Host { get; set; }
    }
}
