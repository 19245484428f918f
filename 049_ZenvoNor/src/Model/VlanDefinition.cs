using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Runtime.Serialization;

namespace ZenvoNor.Model
{
    /// <summary>
    /// VLAN定義クラスです。
    /// </summary>
    [DataContract(Name = "VlanDefinition", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public partial class VlanDefinition : ModelBase
    {
        [DataMember]
        public Guid Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid NetworkId { get; set; }

        [DataMember]
        public NetworkType PortGroupType { get; set; }

        [DataMember]
        public int PrimaryId { get; set; }

        [DataMember]
        public PrivateVlanType PrivateType { get; set; }

        [DataMember]
        public int SecondaryId { get; set; }

        [DataMember]
        public string SwitchName { get; set; }

        [DataMember]
        public NetworkDeviceType SwitchType { get; set; }

        [DataMember]
        public VlanType Type { get; set; }

        [DataMember]
        public int VlanHighId { get; set; }

        [DataMember]
        public int VlanLowId { get; set; }
    }
}
