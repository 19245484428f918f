/*
 * Holds aggregated LUN size and capacity figures for one LUN tag as a serializable data contract.
 * The properties are independent fields with no arithmetic between them. Any relation among total,
 * used, reserved and consumed capacity is kept by whoever fills the object.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// ストレージ・LUN容量情報を表すモデルクラスを定義します。
    /// </summary>
    [DataContract()]
    public class LunSummary
    {
        // メンバー変数を宣言します。
        private Int64 m_LunSize;
        private String m_LunTag;
        private Int32 m_LunCount;
        private Int32 m_Capacity;
        private Int32 m_CurrentlyConsumed;
        private Int32 m_Used;
        private Int32 m_Reserved;

        /// <summary>
        /// LUNサイズ合計を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int64 LunSize
        {
            // LunSize is 64-bit while the count and capacity figures are 32-bit, so a summed size
            // can go beyond the Int32 range without overflowing here.
            get { return this.m_LunSize; }
            set { this.m_LunSize = value; }
        }

        /// <summary>
        /// LUN管理タグを取得、設定します。
        /// </summary>
        [DataMember()]
        public String LunTag
        {
            get { return this.m_LunTag; }
            set { this.m_LunTag = value; }
        }

        /// <summary>
        /// LUN個数を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int32 LunCount
        {
            get { return this.m_LunCount; }
            set { this.m_LunCount = value; }
        }

        /// <summary>
        /// 総容量を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int32 Capacity
        {
            get { return this.m_Capacity; }
            set { this.m_Capacity = value; }
        }

        /// <summary>
        /// 本日消費済容量を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int32 CurrentlyConsumed
        {
            get { return this.m_CurrentlyConsumed; }
            set { this.m_CurrentlyConsumed = value; }
        }

        /// <summary>
        /// 消費済容量を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int32 Used
        {
            get { return this.m_Used; }
            set { this.m_Used = value; }
        }        

        /// <summary>
        /// 予約済み容量 [GB]を取得、設定します。
        /// </summary>
        [DataMember()]
        public Int32 Reserved
        {
            // Only Reserved states a unit (gigabytes) in its summary; the other capacity figures
            // name none, so check how they are filled before comparing them with it.
            get { return this.m_Reserved; }
            set { this.m_Reserved = value; }
        }
    }
}
