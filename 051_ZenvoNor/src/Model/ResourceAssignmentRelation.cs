namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// リソース割当と所有要素の関連を表すクラスです。
    /// </summary>
    [DataContract(Name = "ResourceAssignmentRelation", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class ResourceAssignmentRelation : ModelBase
    {
        /// <summary>
        /// リソース割当のIDフィールド
        /// </summary>
        private Guid m_OwnerId;

        /// <summary>
        /// 対象要素のIDフィールド
        /// </summary>
        private Guid m_TargetId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public ResourceAssignmentRelation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId">操作対象のID</param>
        /// <param name="targetId">対象要素のID</param>
        public ResourceAssignmentRelation(Guid elementId, Guid targetId)
        {
            // The constructor routes elementId through ElementId into OwnerId.
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

        /// <summary>
        /// リソース割当のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // ElementId is the owner side of the link; TargetId is the element that is owned.
            get { return this.OwnerId; }
            set { this.OwnerId = value; }
        }
        
        /// <summary>
        /// リソース割当のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "OwnerId", Order = 1, IsRequired = true)]
        public Guid OwnerId
        {
            // Link IDs never call AddDiff, so changes to them record no diff.
            get { return this.m_OwnerId; }
            set { this.m_OwnerId = value; }
        }
        
        /// <summary>
        /// 対象要素のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "TargetId", Order = 2, IsRequired = true)]
        public Guid TargetId
        {
            get { return this.m_TargetId; }
            set { this.m_TargetId = value; }
        }
    }
}
