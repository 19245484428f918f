using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// マシンの設定情報のクラスです。
    /// </summary>
    [DataContract(Name = "MachineSettings", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class MachineSettings : ModelBase
    {
        [DataMember]
        public string Administrator { get; set; }

        [DataMember]
        public string AssetNo { get; set; }

        [DataMember]
        public string Department { get; set; }

        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public Guid MachineId { get; set; }

        [DataMember]
        public int ManufacturerId { get; set; }

        [DataMember]
        public string NetworkName { get; set; }

        [DataMember]
        public int ProductId { get; set; }

        [DataMember]
        public ManufacturerId VendorId { get; set; }
    }
}
