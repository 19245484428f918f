/*
 * Holds one link aggregation as a serializable model: its Guid identity, a name, an IP address, a
 * MAC address string and a description. Setters for the last four store the value and then, unless
 * IgnoreDiffFlag is set, pass the property name, a type name and the value to AddDiff. ElementId
 * forwards to Identifier, and neither reports changes.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	[DataContract]
	public class LinkAggregation : ModelBase
    {
        #region << Fields >>
        /// <summary>
        /// Shared by Identifier and ElementId; its changes never reach AddDiff.
        /// </summary>
        private Guid m_Identifier;
        private String m_Name;
        /// <summary>
        /// The explicit null equals the reference default; being an initializer, it is not
        /// recorded.
        /// </summary>
        private System.Net.IPAddress m_IpAddress = null;
        private String m_MacAddress;
        private String m_Description;

        #endregion
        #region << Properties >>
        /// <summary>
        /// 一般的なID（モデル毎の独自IDではなく共通のID）を取得・設定します。
        /// このプロパティはデータベースへの登録では使用されません。
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            get { return this.Identifier; }
            // Writing ElementId writes Identifier, so the two can never differ.
            set { this.Identifier = value; }
        }

        /// <summary>
        /// リンクアグリゲーションIDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// 名前を取得または設定します。
        /// </summary>
        [DataMember]
        public String Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Name", "System.String", m_Name);
                }
            }
        }

        /// <summary>
        /// IPアドレスを取得または設定します。
        /// </summary>
        [DataMember]
        public System.Net.IPAddress IpAddress
        {
            get { return m_IpAddress; }
            set
            {
                // Stored before the flag check, so the address is kept even when recording is off.
                m_IpAddress = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Null is accepted and passed to AddDiff unchanged; no address family check is
                    // made.
                    this.AddDiff("IpAddress", "System.Net.IPAddress", m_IpAddress);
                }
            }
        }

        /// <summary>
        /// MACアドレスを取得または設定します。
        /// </summary>
        [DataMember]
        public String MacAddress
        {
            get { return m_MacAddress; }
            set
            {
                m_MacAddress = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Kept as a plain string with no format check, unlike IpAddress, which holds a
                    // parsed IPAddress object.
                    this.AddDiff("MacAddress", "System.String", m_MacAddress);
                }
            }
        }

        /// <summary>
        /// 説明を取得または設定します。
        /// </summary>
        [DataMember]
        public String Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;
                if (!this.IgnoreDiffFlag)
                {
                    // The same store-then-record order as the other setters; repeated equal values
                    // are recorded again.
                    this.AddDiff("Description", "System.String", m_Description);
                }
            }
        }
        #endregion
    }
}
