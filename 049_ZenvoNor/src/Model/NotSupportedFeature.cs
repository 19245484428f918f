using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// サポート対象外の機能に関する情報です。
    /// </summary>
    [DataContract(Name = "NotSupportedFeature", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class NotSupportedFeature : ModelBase
    {
        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string MachineName { get; set; }

        [DataMember]
        public TALTANORSupportFeatures NotSupportValue { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }
    }
}
