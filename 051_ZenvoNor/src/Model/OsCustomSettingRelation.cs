namespace ZenvoNor.Model
{
    using System;
    using System.Linq.Expressions;
    using System.Runtime.Serialization;

    /// <summary>
    /// OSカスタマイズと仮想マシン要素の関連を表すクラスです。
    /// </summary>
    [DataContract(Name = "OsCustomSettingRelation", Namespace = SystemProvisioningModel.DataContractNamespace)]
    public class OsCustomSettingRelation : ModelBase
    {
        /// <summary>
        /// OSカスタマイズのIDフィールド
        /// </summary>
        private Guid m_OsCustomSettingId;

        /// <summary>
        /// 対象要素のIDフィールド
        /// </summary>
        private Guid m_TargetId;

        /// <summary>
        /// An empty relation, filled from a row by the relation table adapters.
        /// </summary>
        public OsCustomSettingRelation() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="elementId">操作対象のID</param>
        /// <param name="targetId">対象要素のID</param>
        public OsCustomSettingRelation(Guid elementId, Guid targetId)
        {
            // The constructor assigns through the properties, so ElementId goes into
            // OsCustomSettingId.
            this.ElementId = elementId;
            this.TargetId = targetId;
        }

        /// <summary>
        /// OSカスタマイズのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "ElementId", Order = 0, IsRequired = true)]
        public override Guid ElementId
        {
            // ElementId is the OS customization side of the link; TargetId is the other side.
            get { return this.OsCustomSettingId; }
            set { this.OsCustomSettingId = value; }
        }
        
        /// <summary>
        /// OSカスタマイズのIDプロパティを取得、または設定します。
        /// </summary>
        [DataMember(Name = "OsCustomSettingId", Order = 1, IsRequired = true)]
        public Guid OsCustomSettingId
        {
            // Relation IDs never call AddDiff, so changing a link records no diff.
            get { return this.m_OsCustomSettingId; }
            set { this.m_OsCustomSettingId = value; }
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
