using System;
using System.Runtime.Serialization;

namespace ZenvoNor.Model {
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [DataContract(Name = "UsedVlanInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class UsedVlanInfo : IExtensibleDataObject
    {
        public ExtensionDataObject ExtensionData { get; set; }

        [DataMember]
        public string DeviceName { get; set; }

        [DataMember]
        public Guid DevicePortId { get; set; }

        [DataMember]
        public Guid DeviceVlanId { get; set; }

        [DataMember]
        public Guid NetworkDeviceId { get; set; }

        [DataMember]
        public string PortName { get; set; }

        [DataMember]
        public string VlanName { get; set; }
    }

}
