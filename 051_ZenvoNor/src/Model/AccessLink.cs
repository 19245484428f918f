/*
 * Holds one access link as a serializable model: its own Guid identity, the Guid of a device VLAN,
 * a target string and a description. The three non-identity setters store the value and, unless
 * IgnoreDiffFlag is set, pass the property name, type name and new value to AddDiff. ElementId
 * forwards to Identifier, and neither records a change.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	[DataContract]
	public class AccessLink : ModelBase
    {
        #region << Fields >>
        /// <summary>
        /// Shared by Identifier and ElementId; writes to it are never passed to AddDiff.
        /// </summary>
        private Guid m_Identifier;
        private Guid m_DeviceVlanId;
        private String m_Target;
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
            set { this.Identifier = value; }
        }

        /// <summary>
        /// 識別子（IDはモデル毎に独自に持つ（アクセスリンクID））を取得・設定します。
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// VlanIDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid DeviceVlanId
        {
            get { return m_DeviceVlanId; }
            set
            {
                // Stored first, so the value sticks even when recording is off.
                m_DeviceVlanId = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Guid.Empty is stored and recorded like any other value; no check that a
                    // matching VLAN exists.
                    this.AddDiff("DeviceVlanId", "System.Guid", m_DeviceVlanId);
                }
            }
        }

        /// <summary>
        /// ターゲットを取得または設定します。
        /// </summary>
        [DataMember]
        public String Target
        {
            get { return m_Target; }
            set
            {
                m_Target = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Free text with no format check; null is recorded as given.
                    this.AddDiff("Target", "System.String", m_Target);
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
                    this.AddDiff("Description", "System.String", m_Description);
                }
            }
        }
        #endregion
    }
}
