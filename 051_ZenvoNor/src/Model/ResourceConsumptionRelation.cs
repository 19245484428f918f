namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// リソース割当と利用要素の関連を表すクラスです。
    /// </summary>
    [DataContract(Name = "ResourceConsumptionRelation", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class ResourceConsumptionRelation : ModelBase
    {
        /// <summary>
        /// リソース割当のIDフィールド
        /// </summary>
        private Guid m_ResourcePoolId;

        /// <summary>
        /// 対象要素のIDフィールド
        /// </summary>
        private Guid m_TargetId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public ResourceConsumptionRelation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId">操作対象のID</param>
        /// <param name="targetId">対象要素のID</param>
        public ResourceConsumptionRelation(Guid elementId, Guid targetId)
        {
            // The constructor routes elementId through ElementId into ResourcePoolId.
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

        /// <summary>
        /// リソース割当のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // ElementId is the resource pool side of the link; TargetId is the element that uses
            // it.
            get { return this.ResourcePoolId; }
            set { this.ResourcePoolId = value; }
        }
        
        /// <summary>
        /// リソース割当のIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ResourcePoolId", Order = 1, IsRequired = true)]
        public Guid ResourcePoolId
        {
            // Link IDs never call AddDiff, so changes to them record no diff.
            get { return this.m_ResourcePoolId; }
            set { this.m_ResourcePoolId = value; }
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
