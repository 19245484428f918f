using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// リソース配置制約のグループ機能を提供するクラスです。
    /// </summary>
    [DataContract(Name = "RestrictionGroup", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class RestrictionGroup : ModelBase
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid ParentGroupId { get; set; }

        [DataMember]
        public RestrictionGroupType Type { get; set; }
    }
}
