using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Net;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// 装置に定義された静的なルーティングのパスを表すクラスです。
    /// </summary>
    [DataContract(Name = "DeviceRouting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class DeviceRouting : ModelBase
    {
        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public IPAddress DestinationAddress { get; set; }

        [DataMember]
        public IPAddress DestinationMask { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public int Metric { get; set; }

        [DataMember]
        public IPAddress RoutingGateway { get; set; }

        [DataMember]
        public IPAddress SourceAddress { get; set; }
    }
}
