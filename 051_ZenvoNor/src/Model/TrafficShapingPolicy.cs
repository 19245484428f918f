/*
 * Describes one bandwidth-shaping setting as a serializable data contract: the target resource ID,
 * the traffic direction, average and peak bandwidth, burst size and the band-control method. As in
 * ServiceProfile, each tracked setter writes its backing field and then, when the inherited
 * IgnoreDiffFlag is false, hands the property name, a type-name string and the new value to
 * AddDiff. Identifier, ElementId and the auto-implemented BandControl record no diff. The obsolete
 * DeviceVlanId is only an alias that routes through TargetId.
 */
using System;
using System.Numerics;
using System.Xml.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// 帯域制御設定を表すクラス
    /// シェイピングポリシの適用目的により、有効な属性が異なる
    /// 「物理ネットワークアダプタの使用帯域制限」
    /// 「物理ネットワークアダプタの最大リンクスピード制限」
    /// 「IPアドレスの受信帯域制限上限」
    /// 「IPアドレスの送信帯域制限上限」
    /// 「IPアドレスの受信帯域制限予約」
    /// 「IPアドレスの送信帯域制限予約」
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class TrafficShapingPolicy : ModelBase
    {
        #region private members
        /// <summary>
        /// 帯域制御設定識別子
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// シェイピング対象システムリソース識別子
        /// </summary>
        private Guid m_TargetId;

        /// <summary>
        /// 制御するトラフィック方向
        /// </summary>
        private TrafficShapingType m_Type;

        /// <summary>
        /// 平均帯域
        /// </summary>
        private Int64 m_AverageBandwidth;

        /// <summary>
        /// 最大帯域
        /// </summary>
        private Int64 m_PeakBandwidth;

        /// <summary>
        /// 最大許容バースト容量
        /// </summary>
        private Int64 m_BurstSize;
        #endregion

        #region プロパティ
        /// <summary>
        /// このプロパティは親クラスIModelElementインターフェイスを実装するためのものなので、
        /// 意味を持たない。
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public override Guid ElementId
        {
            // ElementId reads through Identifier, so the two can never differ.
            get { return this.Identifier; }
            // Setting ElementId is untracked because Identifier's setter never calls AddDiff.
            set { this.Identifier = value; }
        }

        /// <summary>
        /// 帯域制御設定識別子
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid Identifier
        {
            set { this.m_Identifier = value; }
            get { return this.m_Identifier; }
        }

        /// <summary>
        /// シェイピング対象システムリソース識別子
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Guid TargetId
        {
            set
            {
                // The value is stored before the flag check, so suppression only skips the diff,
                // never the assignment.
                this.m_TargetId = value;

                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("TargetId", "System.Guid", this.m_TargetId);
                }
            }

            get { return this.m_TargetId; }
        }

        /// <summary>
        /// 制御するトラフィック方向
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public TrafficShapingType Type
        {
            set
            {
                // Any value of the enum type is accepted; nothing here checks it against the
                // bandwidth fields that a given direction uses.
                this.m_Type = value;

                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Type", "TrafficShapingType", this.m_Type);
                }
            }

            get { return this.m_Type; }
        }

        /// <summary>
        /// 平均帯域
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 AverageBandwidth
        {
            set
            {
                // No range check is done: zero, negative values, or values above PeakBandwidth are
                // all stored and recorded as given.
                this.m_AverageBandwidth = value;
                
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("AverageBandwidth", "System.Int64", this.m_AverageBandwidth);
                }
            }

            get { return this.m_AverageBandwidth; }
        }

        /// <summary>
        /// 最大帯域
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 PeakBandwidth
        {
            set 
            { 
                // Peak is not compared with AverageBandwidth here, so a peak of 100 with an
                // average of 500 is accepted.
                this.m_PeakBandwidth = value;

                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("PeakBandwidth", "System.Int64", this.m_PeakBandwidth);
                }
            }

            get { return this.m_PeakBandwidth; }
        }

        /// <summary>
        /// 最大許容バースト容量
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public Int64 BurstSize
        {
            set 
            { 
                // BurstSize is a plain Int64 with no unit conversion; the stored number is exactly
                // what AddDiff receives.
                this.m_BurstSize = value;

                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("BurstSize", "System.Int64", this.m_BurstSize);
                }
            }

            get { return this.m_BurstSize; }
        }

        /// <summary>
        /// このメンバはSSC3.4で廃止します。TargetIdを使用してください。
        /// </summary>
        [Obsolete("このメンバはSSC3.4で廃止します。TargetIdを使用してください")]
        [System.Runtime.Serialization.DataMember]
        public Guid DeviceVlanId
        {
            // The obsolete alias writes through TargetId. Setting DeviceVlanId to a Guid stores it
            // in m_TargetId and, when diffs are enabled, records it under the name TargetId rather
            // than DeviceVlanId.
            set { this.TargetId = value; }
            // Reading the alias returns TargetId, so both members always report the same value.
            get { return this.TargetId; }
        }

        /// <summary>
        /// 帯域制御方式タイプ
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        public BandControlType BandControl { get; set; }
        #endregion
    }

    /// <summary>
    /// 帯域制御設定情報のリストを表すコレクションクラス
    /// </summary>
    [System.Runtime.Serialization.CollectionDataContract]
    public class TrafficShapingPolicyCollection : ModelCollection<TrafficShapingPolicy> { }
}
