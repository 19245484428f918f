using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// 仮想ネットワーククラスです。
    /// </summary>
    [DataContract(Name = "VirtualTenantNetwork", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class VirtualTenantNetwork : ModelBase
    {
        [DataMember]
        public Manager DestinationManager { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
