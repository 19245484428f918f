namespace ZenvoNor.UniversalConnector
{
    /// <summary>
    /// 検査の実行結果の情報
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public abstract class OperationContractResult
    {
    }

    /// <summary>
    /// サーバ状態の情報
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CheckMachineStatusResult : OperationContractResult
    {
        /// <summary>
        /// 実行状態。
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ExecuteStatus ExecuteStatus { get; set; }

        /// <summary>
        /// ハードウェアステータス
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public HardwareStatus HardwareStatus { get; set; }

        /// <summary>
        /// メンテナンス状態
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public System.Collections.Generic.Dictionary<MaintenanceOwner, bool> MaintenanceOwner { get; set; }

        /// <summary>
        /// 管理詳細ステータス
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public ManagedSubStatus ManagedSubStatus { get; set; }

        /// <summary>
        /// 劣化状態の解除状態。(検索結果情報)
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool ResetDegradeHardwareStatus { get; set; }

        /// <summary>
        /// 故障状態の解除状態。(検索結果情報)
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public bool ResetFaultHardwareStatus { get; set; }
    }
}
