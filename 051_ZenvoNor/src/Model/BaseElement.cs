/*
 * Defines a serializable base for resource allocation entries and a profile subtype that adds a
 * list of custom properties. Most descriptive properties follow one pattern: the setter stores the
 * value and then, unless IgnoreDiffFlag is set, passes the property name, the type's full name
 * (for example "System.String") and the new value to AddDiff inherited from ModelBase. The
 * identity and profile-link properties store their values without reporting anything. ElementId
 * reads and writes the same field as Identifier, so code using the ModelBase identity and code
 * using Identifier always see one value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// リソース割り当てを便宜的に分類するためのポート、NIC、HBA別クラスの基底クラス
    /// </summary>
    [DataContractAttribute(Namespace = ModelBase.NameSpace)]
    public class ResourceAllocationBase : ModelBase
    {
        #region Private変数

        /// <summary>
        /// Backing field for both Identifier and the ElementId override; no diff entry is recorded
        /// when it changes through either of them.
        /// </summary>
        private Guid m_Identifier;

        private Guid m_ParentId;

        private string m_Name;

        private ResourceType m_ResourceType;

        private string m_ResourceSubType;

        private string m_AllocationUnits;

        private string m_Address;

        private int m_VirtualQuantity;

        private int m_Weight;

        private int m_Limit;

        private int m_Reservation;

        private string m_Description;

        /// <summary>
        /// The five fields from here down back the profile-related properties, whose setters do not
        /// call AddDiff.
        /// </summary>
        private ProfileSource m_Source;

        private string m_SourceName;

        private ProfileRequest m_Request;

        private Guid m_TargetGuid;

        private string m_DeviceName;
        #endregion

        #region DataMemberプロパティ

        /// <summary>
        /// ElementIdの拡張(このプロパティはIdentifierのAlias)
        /// </summary>
        [DataMember]
        public override Guid ElementId
        {
            // Forwarding to Identifier keeps a single stored id; assigning ElementId is exactly
            // the same as assigning Identifier and, like it, records no diff.
            get { return Identifier; }
            set { Identifier = value; }
        }

        /// <summary>
        /// ポート、NIC、HBAのIdentifierを保持するプロパティ
        /// </summary>
        [DataMember]
        public Guid Identifier
        {
            get { return m_Identifier; }
            set { m_Identifier = value; }
        }

        /// <summary>
        /// 親IDのID
        /// </summary>
        [DataMember]
        public Guid ParentId
        {
            get { return m_ParentId; }
            set
            {
                m_ParentId = value;

                // AddDiff is called after the field is written, so it receives the new value;
                // nothing compares against the old value, so assigning the same value twice
                // produces two calls.
                if (IgnoreDiffFlag == false)
                {
                    AddDiff("ParentId", typeof(Guid).ToString(), m_ParentId);
                }
            }
        }

        /// <summary>
        /// 名称
        /// </summary>
        [DataMember]
        public string Name
        {
            get { return m_Name; }
            set
            {
                m_Name = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Name", typeof(string).ToString(), m_Name);
                }
            }
        }

        /// <summary>
        /// リソースタイプ
        /// </summary>
        [DataMember]
        public ResourceType ResourceType
        {
            get { return m_ResourceType; }
            set
            {
                m_ResourceType = value;

                if (IgnoreDiffFlag == false)
                {
                    // The type string here is the enum's own type name rather than an integer type
                    // name, and the value is passed as the boxed enum.
                    AddDiff("ResourceType", typeof(ResourceType).ToString(), m_ResourceType);
                }
            }
        }

        /// <summary>
        /// リソースサブタイプ
        /// </summary>
        [DataMember]
        public string ResourceSubType
        {
            get { return m_ResourceSubType; }
            set
            {
                m_ResourceSubType = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("ResourceSubType", typeof(string).ToString(), m_ResourceSubType);
                }
            }
        }

        /// <summary>
        /// 割り当て単位
        /// </summary>
        [DataMember]
        public string AllocationUnits
        {
            get { return m_AllocationUnits; }
            set
            {
                m_AllocationUnits = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("AllocationUnits", typeof(string).ToString(), m_AllocationUnits);
                }
            }
        }

        /// <summary>
        /// アドレス
        /// </summary>
        [DataMember]
        public string Address
        {
            get { return m_Address; }
            set
            {
                m_Address = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Address", typeof(string).ToString(), m_Address);
                }
            }
        }

        /// <summary>
        /// 仮想量
        /// </summary>
        [DataMember]
        public int VirtualQuantity
        {
            get { return m_VirtualQuantity; }
            set
            {
                m_VirtualQuantity = value;

                if (IgnoreDiffFlag == false)
                {
                    // VirtualQuantity, Weight, Limit and Reservation are plain ints with no range
                    // check here; a negative number, or a Limit below Reservation, is stored and
                    // diffed as given.
                    AddDiff("VirtualQuantity", typeof(int).ToString(), m_VirtualQuantity);
                }
            }
        }

        /// <summary>
        /// 重み
        /// </summary>
        [DataMember]
        public int Weight
        {
            get { return m_Weight; }
            set
            {
                m_Weight = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Weight", typeof(int).ToString(), m_Weight);
                }
            }
        }

        /// <summary>
        /// 上限値
        /// </summary>
        [DataMember]
        public int Limit
        {
            get { return m_Limit; }
            set
            {
                m_Limit = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Limit", typeof(int).ToString(), m_Limit);
                }
            }
        }

        /// <summary>
        /// 保証値
        /// </summary>
        [DataMember]
        public int Reservation
        {
            get { return m_Reservation; }
            set
            {
                m_Reservation = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Reservation", typeof(int).ToString(), m_Reservation);
                }
            }
        }

        /// <summary>
        /// 説明
        /// </summary>
        [DataMember]
        public string Description
        {
            get { return m_Description; }
            set
            {
                m_Description = value;

                if (IgnoreDiffFlag == false)
                {
                    AddDiff("Description", typeof(string).ToString(), m_Description);
                }
            }
        }

        /// <summary>
        /// プロファイルソース
        /// </summary>
        [DataMember]
        public ProfileSource Source
        {
            // Source through DeviceName assign their fields directly, so changes made while
            // IgnoreDiffFlag is false still produce no diff entry.
            get { return m_Source; }
            set { m_Source = value; }
        }

        /// <summary>
        /// プロファイルソース名
        /// </summary>
        [DataMember]
        public string SourceName
        {
            get { return m_SourceName; }
            set { m_SourceName = value; }
        }

        /// <summary>
        /// プロファイル要求
        /// </summary>
        [DataMember]
        public ProfileRequest Request
        {
            get { return m_Request; }
            set { m_Request = value; }
        }

        /// <summary>
        /// ターゲットGUID
        /// </summary>
        [DataMember]
        public Guid TargetGuid
        {
            get { return m_TargetGuid; }
            set { m_TargetGuid = value; }
        }

        /// <summary>
        /// ターゲットデバイス名
        /// </summary>
        [DataMember]
        public string DeviceName
        {
            get { return m_DeviceName; }
            set { m_DeviceName = value; }
        }
        #endregion
    }



    /// <summary>
    /// 他リソースの設定情報を持つプロファイルクラス
    /// </summary>
    public class CustomSettingProfile : ResourceAllocationBase
    {
        #region DataMemberプロパティ

        /// <summary>
        /// リソース割り当て情報
        /// </summary>
        [DataMember]
        public IList<CustomProperty> Properties
        {
            // Lazy creation means Properties never returns null: after a caller assigns null, the
            // next read installs a fresh empty list and returns it.
            get
            {
                if (m_Properties == null)
                {
                    m_Properties = new List<CustomProperty>();
                }
                return m_Properties;
            }
            // The assigned list is stored by reference, so later changes the caller makes to that
            // same list are visible through Properties.
            set { m_Properties = value; }
        }

        /// <summary>
        /// Initialized here and re-created by the getter when null; adding or removing items in
        /// this list is not reported to AddDiff.
        /// </summary>
        private IList<CustomProperty> m_Properties = new List<CustomProperty>();
        #endregion

    }
}
