/*
 * Holds one volume group as a serializable model: identity, name, group type, RAID type, product
 * name, a shared flag and a description. Each setter other than ElementId and Identifier stores
 * its value and then, unless IgnoreDiffFlag is set, passes the property name, a type name and the
 * value to AddDiff. ElementId forwards to Identifier, and neither reports changes.
 */
using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
	[DataContract]
	public class VolumeGroup : ModelBase
    {
        #region << Fileds >>
        /// <summary>
        /// Shared by Identifier and ElementId; its changes never reach AddDiff.
        /// </summary>
        private Guid m_Identifier;
        private String m_Name;
        private VolumeGroupType m_Type;
        private RaidType m_RaidType;
        private String m_ProductName;
        /// <summary>
        /// The false initializer bypasses the setter, so the default is not recorded.
        /// </summary>
        private bool m_SharedFlag = false;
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
        /// ディスクボリュームグループIDを取得または設定します。
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// ボリュームグループ名を取得または設定します。
        /// </summary>
        [DataMember]
        public String Name
        {
            get { return m_Name; }
            set
            {
                // Stored before the flag check, so the name is kept even when recording is off.
                m_Name = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("Name", "System.String", m_Name);
                }
            }
        }

        /// <summary>
        /// ボリュームグループの種類を取得または設定します。
        /// </summary>
        [DataMember]
        public VolumeGroupType Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Recorded under "Type" with the bare enum name VolumeGroupType; renaming the
                    // enum does not update this string.
                    this.AddDiff("Type", "VolumeGroupType", m_Type);
                }
            }
        }

        /// <summary>
        /// RAID種別を取得または設定します。
        /// </summary>
        [DataMember]
        public RaidType RaidType
        {
            get { return m_RaidType; }
            set
            {
                m_RaidType = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Property and enum share the name RaidType, so both string arguments match;
                    // nothing here checks it against Type.
                    this.AddDiff("RaidType", "RaidType", m_RaidType);
                }
            }
        }

        /// <summary>
        /// 製品名を取得または設定します。
        /// </summary>
        [DataMember]
        public String ProductName
        {
            get { return m_ProductName; }
            set
            {
                m_ProductName = value;
                if (!this.IgnoreDiffFlag)
                {
                    this.AddDiff("ProductName", "System.String", m_ProductName);
                }
            }
        }

        /// <summary>
        /// 共有フラグを取得または設定します。
        /// </summary>
        [DataMember]
        public bool SharedFlag
        {
            get { return m_SharedFlag; }
            set
            {
                m_SharedFlag = value;
                if (!this.IgnoreDiffFlag)
                {
                    // Example: setting SharedFlag to true with IgnoreDiffFlag false calls
                    // AddDiff("SharedFlag", "System.Boolean", true); setting it to true again
                    // repeats the call.
                    this.AddDiff("SharedFlag", "System.Boolean", m_SharedFlag);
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
                    // A property added to this class is only recorded if its setter makes its own
                    // AddDiff call with matching name and type strings.
                    this.AddDiff("Description", "System.String", m_Description);
                }
            }
        }

        #endregion
    }
}
