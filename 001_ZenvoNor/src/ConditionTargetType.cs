using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 抽出条件項目
    /// </summary>
    [DataContract(Name = "ConditionTargetType", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum ConditionTargetType
    {
        /// <summary>
        /// 無し
        /// </summary>
        [EnumMember]
        None = 0,
        /// <summary>
        /// マシン名
        /// </summary>
        [EnumMember]
        MachineName = 1,
        /// <summary>
        /// モデル名
        /// </summary>
        [EnumMember]
        ModelName = 2,
        /// <summary>
        /// マシンタグ
        /// </summary>
        [EnumMember]
        MachineTag = 3,
        /// <summary>
        /// 置場所
        /// </summary>
        [EnumMember]
        Location = 4,
        /// <summary>
        /// 資産番号
        /// </summary>
        [EnumMember]
        AssetNo = 5,
        /// <summary>
        /// 部署
        /// </summary>
        [EnumMember]
        Department = 6,
        /// <summary>
        /// 管理者
        /// </summary>
        [EnumMember]
        Administrator = 7,
        /// <summary>
        /// 機器種別
        /// </summary>
        [EnumMember]
        MachineType = 8,
        /// <summary>
        /// 機器説明
        /// </summary>
        [EnumMember]
        MachineDescription = 11,
        /// <summary>
        /// マシンUUID
        /// </summary>
        [EnumMember]
        MachineUuid = 12,
        /// <summary>
        /// CPU
        /// </summary>
        [EnumMember]
        CpuName = 101,
        /// <summary>
        /// CPUクロック
        /// </summary>
        [EnumMember]
        CpuClock = 103,
        /// <summary>
        /// メモリ
        /// </summary>
        [EnumMember]
        MemorySize = 104,
        /// <summary>
        /// CPUスレッド
        /// </summary>
        [EnumMember]
        CpuThread = 105,
        /// <summary>
        /// CPUソケット
        /// </summary>
        [EnumMember]
        CpuSocket = 106,
        /// <summary>
        /// 電源
        /// </summary>
        [EnumMember]
        PowerStatus = 201,
        /// <summary>
        /// 稼動
        /// </summary>
        [EnumMember]
        RunningStatus = 202,
        /// <summary>
        /// ＯＳ状態
        /// </summary>
        [EnumMember]
        OperatingSystemStatus = 203,
        /// <summary>
        /// ハードウェア状態
        /// </summary>
        [EnumMember]
        HardwareStatus = 204,
        /// <summary>
        /// 実行状態
        /// </summary>
        [EnumMember]
        ExecuteStatus = 205,
        /// <summary>
        /// 超過状態
        /// </summary>
        [EnumMember]
        PolicyStatus = 206,
        /// <summary>
        /// 予防保守状態
        /// </summary>
        [EnumMember]
        MaintenanceStatus = 207,
        /// <summary>
        /// 現在温度状態
        /// </summary>
        [EnumMember]
        SensorCurrentStatus = 208,
        /// <summary>
        /// OOB接続先
        /// </summary>
        [EnumMember]
        OobAddress = 301,
        /// <summary>
        /// OOBユーザ名
        /// </summary>
        [EnumMember]
        OobUser = 302,
        /// <summary>
        /// IPMI
        /// </summary>
        [EnumMember]
        IpmiStatus = 303,
        /// <summary>
        /// ネットワーク名
        /// </summary>
        [EnumMember]
        NetworkName = 304,
        /// <summary>
        /// ベンダー名
        /// </summary>
        [EnumMember]
        Vendor = 305,
        /// <summary>
        /// ベンダーID
        /// </summary>
        [EnumMember]
        VendorId = 306,
        /// <summary>
        /// データセンタ名
        /// </summary>
        [EnumMember]
        DataCenterName = 402,
        /// <summary>
        /// VM作成方式
        /// </summary>
        [EnumMember]
        VmCreatingMethod = 420,
        /// <summary>
        /// VM仮装ディスク割り当て
        /// </summary>
        [EnumMember]
        VmDiskUsage = 421,
        /// <summary>
        /// VM 仮想ディスク形式
        /// </summary>
        [EnumMember]
        VmDiskType = 422,
        /// <summary>
        /// VM 使用量
        /// </summary>
        [EnumMember]
        VmDataStoreUsed = 423,
        /// <summary>
        /// VMシステムディスク
        /// </summary>
        [EnumMember]
        VmSystemDiskUsed = 424,
        /// <summary>
        /// VM拡張ディスク
        /// </summary>
        [EnumMember]
        VmExtendedDiskUsed = 425,
        /// <summary>
        /// VM差分ディスク
        /// </summary>
        [EnumMember]
        VmDifferencingDiskUsed = 426,
        /// <summary>
        /// OS名
        /// </summary>
        [EnumMember]
        HostName = 501,
        /// <summary>
        /// OSタグ
        /// </summary>
        [EnumMember]
        HostTag = 502,
        /// <summary>
        /// OS IPアドレス
        /// </summary>
        [EnumMember]
        OsName = 503,
        /// <summary>
        /// IPアドレス
        /// </summary>
        [EnumMember]
        DefinedIpAddress = 506,
        /// <summary>
        /// 関連付けられた運用グループ名
        /// </summary>
        [EnumMember]
        RelatedOperationGroupName = 510,
        /// <summary>
        /// 運用グループ（GroupPool機能設定利用）
        /// </summary>
        [EnumMember]
        GroupPoolSetting = 511,
        /// <summary>
        /// 作動メッセージ
        /// </summary>
        [EnumMember]
        EventType = 601,
        /// <summary>
        /// 状態
        /// </summary>
        [EnumMember]
        JobStatus = 602,
        /// <summary>
        /// 種別
        /// </summary>
        [EnumMember]
        ProviderType = 603,
        /// <summary>
        /// 確認済み
        /// </summary>
        [EnumMember]
        Confirmed = 604,
        /// <summary>
        /// 受付日時
        /// </summary>
        [EnumMember]
        AcceptDate = 605,
        /// <summary>
        /// 最低ジョブ番号
        /// </summary>
        [EnumMember]
        JobNumber = 606,
        /// <summary>
        /// システム編成グループ
        /// </summary>
        [EnumMember]
        PhysicalGroupId = 701,
        /// <summary>
        /// システム編成グループ（ノードグループ）
        /// </summary>
        [EnumMember]
        PhysicalGroupType = 702,
        /// <summary>
        /// システム編成グループ（モデルグループ）
        /// </summary>
        [EnumMember]
        ServerGroupId = 703,
        /// <summary>
        /// コース決定時のパラメータ（×システム編成グループ）
        /// </summary>
        [EnumMember]
        ParentPhysicalGroupId = 801,
        /// <summary>
        /// コース決定時のパラメータ（×モデルグループ）
        /// </summary>
        [EnumMember]
        ParentServerGroupId = 802,
        /// <summary>
        /// OS上のVMリスト（×システム編成グループ）
        /// </summary>
        [EnumMember]
        ParentManagerIdGetVmsId = 803,
        /// <summary>
        /// データセンタ上のVMリスト（×モデルグループ）
        /// </summary>
        [EnumMember]
        ParentDataCenterIdGetVmsId = 804,
        /// <summary>
        /// リソース名（システム編成グループ）
        /// </summary>
        [EnumMember]
        FixedParentPhysicalGroupId = 805,
        /// <summary>
        /// リソース名（モデルグループ）
        /// </summary>
        [EnumMember]
        FixedParentServerGroupId = 806,
        /// <summary>
        /// 稼働開始まで何日
        /// </summary>
        [EnumMember]
        DaysToServiceStart = 901,
        /// <summary>
        /// 稼働終了まで何日
        /// </summary>
        [EnumMember]
        DaysFromServiceEnd = 902,
        /// <summary>
        /// Service開始
        /// </summary>
        [EnumMember]
        ServiceStartDate = 903,
        /// <summary>
        /// Service終了
        /// </summary>
        [EnumMember]
        ServiceEndDate = 904,
        /// <summary>
        /// 申請ユーザ
        /// </summary>
        [EnumMember]
        DemandUser = 905,
        /// <summary>
        /// 稼働開始までN日前（実行中でない場合）
        /// </summary>
        [EnumMember]
        DaysToServiceStart_NotRunning = 906,
        /// <summary>
        /// 稼働終了 N日前（実行中の場）
        /// </summary>
        [EnumMember]
        DaysToServiceEnd_Running = 907,
        /// <summary>
        /// 稼働終了N日前
        /// </summary>
        [EnumMember]
        DaysToServiceEnd = 908,
        /// <summary>
        /// 管理状態
        /// </summary>
        [EnumMember]
        ManagedStatus = 10001,
        /// <summary>
        /// 管理対象の宛先
        /// </summary>
        [EnumMember]
        ManagerType = 10002,
        /// <summary>
        /// データセンタID
        /// </summary>
        [EnumMember]
        DataCenterId = 10004,
        /// <summary>
        /// マシンID
        /// </summary>
        [EnumMember]
        MachineId = 10006,
        /// <summary>
        /// 管理ツールID
        /// </summary>
        [EnumMember]
        ManagerId = 10007,
    }
}
