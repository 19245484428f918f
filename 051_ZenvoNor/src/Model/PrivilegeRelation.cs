namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// 権限とロールの関連を表すクラスです。
    /// </summary>
    [DataContract(Name = "PrivilegeRelation", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class PrivilegeRelation : ModelBase
    {
        /// <summary>
        /// 権限のIDフィールド
        /// </summary>
        private Guid m_PrivilegeId;

        /// <summary>
        /// ロールのIDフィールド
        /// </summary>
        private Guid m_RoleId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public PrivilegeRelation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId">操作対象のID</param>
        /// <param name="roleId">ロールのID</param>
        public PrivilegeRelation(Guid elementId, Guid roleId)
        {
            // The constructor routes elementId through ElementId into PrivilegeId.
            this.ElementId = elementId;
            this.RoleId = roleId;
        }

        /// <summary>
        /// 権限のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // ElementId is the privilege side of the privilege–role link.
            get { return this.PrivilegeId; }
            set { this.PrivilegeId = value; }
        }
        
        /// <summary>
        /// 権限のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "PrivilegeId", Order = 1, IsRequired = true)]
        public Guid PrivilegeId
        {
            // Link IDs never call AddDiff, so changes to them record no diff.
            get { return this.m_PrivilegeId; }
            set { this.m_PrivilegeId = value; }
        }
        
        /// <summary>
        /// ロールのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "RoleId", Order = 2, IsRequired = true)]
        public Guid RoleId
        {
            get { return this.m_RoleId; }
            set { this.m_RoleId = value; }
        }
    }
}
