using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// リソース配置制約の詳細情報です。
    /// </summary>
    [DataContract(Name = "PlacementRestrictionDetail", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class PlacementRestrictionDetail : ModelBase
    {
        [DataMember]
        public RestrictionFlag Flag { get; set; }

        [DataMember]
        public Guid GroupId { get; set; }

        [DataMember]
        public string GroupName { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public string SourceHostName { get; set; }

        [DataMember]
        public Guid SourceId { get; set; }

        [DataMember]
        public string TargetHostName { get; set; }

        [DataMember]
        public Guid TargetId { get; set; }

        [DataMember]
        public RestrictionType Type { get; set; }
    }
}
