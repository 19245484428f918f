using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// リソース配置制約を刻んだルールです。
    ///	示されたルールは文脈が変わらない限り保持されます。
    ///	すなわち、新しく入力されたルールと重複している(または文脈が変わった)場合は新しく入力されたルールが優先されます。
    /// </summary>
    [DataContract(Name = "PlacementRestriction", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class PlacementRestriction : ModelBase
    {
        [DataMember]
        public RestrictionFlag Flag { get; set; }

        [DataMember]
        public Guid GroupId { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public int Priority { get; set; }

        [DataMember]
        public Guid SourceId { get; set; }

        [DataMember]
        public Guid TargetId { get; set; }

        [DataMember]
        public RestrictionType Type { get; set; }
    }
}
