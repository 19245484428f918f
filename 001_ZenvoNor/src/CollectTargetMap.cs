using System;
using System.Runtime.Serialization;

namespace ZenvoNor
{
    /// <summary>
    /// 情報収集対象
    /// </summary>
    [Flags]
    [DataContract(Name = "CollectTargetMap", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor")]
    public enum CollectTargetMap
    {
        /// <summary>
        /// 未設定
        /// </summary>
        [EnumMember]
        None = 0x0000,
        /// <summary>
        /// 静的情報
        /// </summary>
        [EnumMember]
        MachineStaticBasic = 0x0001,
        /// <summary>
        /// 動的情報
        /// </summary>
        [EnumMember]
        MachineDynamicBasic = 0x0002,
        /// <summary>
        /// センサ情報
        /// </summary>
        [EnumMember]
        Sdr = 0x0004,
        /// <summary>
        /// 消費電力
        /// </summary>
        [EnumMember]
        CurrentSensor = 0x0008,
        /// <summary>
        /// ソフトウェア情報
        /// </summary>
        [EnumMember]
        Software = 0x0010,
        /// <summary>
        /// ディスク容量
        /// </summary>
        [EnumMember]
        Storage = 0x0020,
        /// <summary>
        /// ネットワーク情報
        /// </summary>
        [EnumMember]
        Network = 0x0040,
        /// <summary>
        /// 空ボード情報
        /// </summary>
        [EnumMember]
        MachineBasicSets = MachineStaticBasic | MachineDynamicBasic | Storage | Network,
        /// <summary>
        /// 情報収集可能なすべて
        /// </summary>
        [EnumMember]
        MachineAllSets = MachineBasicSets | Sdr | CurrentSensor | Software | Storage | Network,
        /// <summary>
        /// 現在と同じシステム編成に所属する情報を収集する。
        /// </summary>
        [EnumMember]
        AllSets = MachineAllSets,
        /// <summary>
        /// 編成状態にかかわらず、全機器の情報を収集する。
        /// </summary>
        [EnumMember]
        All = 0x10000,
    }
}
