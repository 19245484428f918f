/*
 * Models a privilege as a data contract with its identifier, a parent privilege Guid, a name, a
 * keyword, a description and an integer order number. Each setter other than the identifier's
 * stores its value and, when IgnoreDiffFlag is false, passes the property name, a type string and
 * the value to AddDiff. ElementId is an alias for Identifier, and neither records a diff.
 */
namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 権限を表すクラスです。
    /// </summary>
    [DataContract(Name = "Privilege", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class Privilege : ModelBase
    {
        /// <summary>
        /// 権限のIDフィールド
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// 親権限のIDフィールド
        /// </summary>
        private Guid m_ParentId;

        /// <summary>
        /// 権限名称フィールド
        /// </summary>
        private string m_Name;

        /// <summary>
        /// 権限キーフィールド
        /// </summary>
        private string m_Keyword;

        /// <summary>
        /// 権限記述フィールド
        /// </summary>
        private string m_Description;

        /// <summary>
        /// 権限順序フィールド
        /// </summary>
        private int m_OrderNo;

        /// <summary>
        /// 権限のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // Setting ElementId writes m_Identifier through Identifier, with no AddDiff call on
            // the way.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }
        
        /// <summary>
        /// 権限のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Identifier", Order = 0, IsRequired = true)]
        public Guid Identifier
        {
            get { return this.m_Identifier; }
            set
            {
                this.m_Identifier = value;
            }
        }
        
        /// <summary>
        /// 親権限のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ParentId", Order = 1, IsRequired = true)]
        public Guid ParentId
        {
            get { return this.m_ParentId; }
            set
            {
                this.m_ParentId = value;
                if (!IgnoreDiffFlag)
                {
                    // ParentId is a non-nullable Guid, so it always holds some value, Guid.Empty
                    // by default. It is reported to AddDiff like any other Guid.
                    AddDiff("ParentId", typeof(Guid).FullName, this.m_ParentId);
                }

            }
        }
        
        /// <summary>
        /// 権限名称プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Name", Order = 2, IsRequired = true)]
        public string Name
        {
            get { return this.m_Name; }
            set
            {
                this.m_Name = value;
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Name", typeof(String).FullName, this.m_Name);
                }

            }
        }
        
        /// <summary>
        /// 権限キープロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Keyword", Order = 3, IsRequired = true)]
        public string Keyword
        {
            get { return this.m_Keyword; }
            set
            {
                this.m_Keyword = value;
                if (!IgnoreDiffFlag)
                {
                    // Keyword is a plain string; this class checks neither its uniqueness nor its
                    // format.
                    AddDiff("Keyword", typeof(String).FullName, this.m_Keyword);
                }

            }
        }
        
        /// <summary>
        /// 権限記述プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Description", Order = 4, IsRequired = true)]
        public string Description
        {
            get { return this.m_Description; }
            set
            {
                this.m_Description = value;
                if (!IgnoreDiffFlag)
                {
                    // Unlike Network and Role, Description here is IsRequired = true, so
                    // serialized data must carry it.
                    AddDiff("Description", typeof(String).FullName, this.m_Description);
                }

            }
        }
        
        /// <summary>
        /// 権限順序プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "OrderNo", Order = 5, IsRequired = true)]
        public int OrderNo
        {
            get { return this.m_OrderNo; }
            set
            {
                this.m_OrderNo = value;
                if (!IgnoreDiffFlag)
                {
                    // OrderNo is an int stored as given, and its type string "System.Int32" comes
                    // from typeof(Int32).FullName.
                    AddDiff("OrderNo", typeof(Int32).FullName, this.m_OrderNo);
                }

            }
        }
    }
}
