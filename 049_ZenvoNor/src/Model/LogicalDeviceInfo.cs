using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// 論理装置の概要情報のクラスです。
    /// </summary>
    [DataContract(Name = "LogicalDeviceInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class LogicalDeviceInfo : ModelBase
    {
        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid ParentId { get; set; }
    }
}
