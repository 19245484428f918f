using ZenvoNor;

namespace ZenvoNor.Model {

    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThrough]
    [System.Runtime.Serialization.DataContractAttribute(Name = "LunSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class LunSetting : System.Runtime.Serialization.IExtensibleDataObject {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AllocationUnits { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DeviceName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DiskArrayName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DiskPartitionId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.DiskType DiskType { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.LunStatus LunStatus { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ServerGroupId { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Size { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TagName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TenantName { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UniqueId { get; set; }
    }
}
