/*
 * Models a role as a data contract with identifier, name, role type and optional description. The
 * Name, RoleType and Description setters assign their fields, then call AddDiff with the property
 * name, type string and value unless IgnoreDiffFlag is true. ElementId aliases Identifier, which
 * records no diff.
 */
namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// ロールを表すクラスです。
    /// </summary>
    [DataContract(Name = "Role", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class Role : ModelBase
    {
        /// <summary>
        /// ロールのIDフィールド
        /// </summary>
        private Guid m_Identifier;

        /// <summary>
        /// ロール名称フィールド
        /// </summary>
        private string m_Name;

        /// <summary>
        /// ロール種別フィールド
        /// </summary>
        private RoleType m_RoleType;

        /// <summary>
        /// ロール記述フィールド
        /// </summary>
        private string m_Description;

        /// <summary>
        /// ロールのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // Delegates to Identifier so that ModelBase code using ElementId sees the role's Guid.
            get { return this.Identifier; }
            set { this.Identifier = value; }
        }
        
        /// <summary>
        /// ロールのIDプロパティを取得、または設定します。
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
        /// ロール名称プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Name", Order = 1, IsRequired = true)]
        public string Name
        {
            get { return this.m_Name; }
            set
            {
                this.m_Name = value;
                // Assignment happens first, so the name updates even when AddDiff is skipped.
                if (!IgnoreDiffFlag)
                {
                    AddDiff("Name", typeof(String).FullName, this.m_Name);
                }

            }
        }
        
        /// <summary>
        /// ロール種別プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "RoleType", Order = 2, IsRequired = true)]
        public RoleType RoleType
        {
            get { return this.m_RoleType; }
            set
            {
                this.m_RoleType = value;
                if (!IgnoreDiffFlag)
                {
                    // Here the property and its enum type share the name RoleType, so the literal
                    // serves as both.
                    AddDiff("RoleType", "RoleType", this.m_RoleType);
                }

            }
        }
        
        /// <summary>
        /// ロール記述プロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "Description", Order = 3, IsRequired = false)]
        public string Description
        {
            get { return this.m_Description; }
            set
            {
                this.m_Description = value;
                if (!IgnoreDiffFlag)
                {
                    // Description is IsRequired = false. When it is missing from input it stays
                    // null, and null values are passed to AddDiff as they are.
                    AddDiff("Description", typeof(String).FullName, this.m_Description);
                }

            }
        }
    }
}
