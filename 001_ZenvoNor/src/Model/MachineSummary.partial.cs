namespace ZenvoNor.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Net;
    using System.Runtime.Serialization;
    
    
    [DataContract(Name = "MachineSummary", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class MachineSummary : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private IPAddress[] IPAddressesField;
        
        private MachineBasic MachineBasicField;
        
        private HardwareResource MemoryField;
        
        private PhysicalProcessor PhysicalCpuField;
        
        private QuickStats QuickStatsField;
        
        private Storage[] StoragesField;
        
        private HardwareResource VirtualCpuField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public IPAddress[] IPAddresses
        {
            get { return this.IPAddressesField; }
            set { this.IPAddressesField = value; }
        }
        
        [DataMember]
        public MachineBasic MachineBasic
        {
            get { return this.MachineBasicField; }
            set { this.MachineBasicField = value; }
        }
        
        [DataMember]
        public HardwareResource Memory
        {
            get { return this.MemoryField; }
            set { this.MemoryField = value; }
        }
        
        [DataMember]
        public PhysicalProcessor PhysicalCpu
        {
            get { return this.PhysicalCpuField; }
            set { this.PhysicalCpuField = value; }
        }
        
        [DataMember]
        public QuickStats QuickStats
        {
            get { return this.QuickStatsField; }
            set { this.QuickStatsField = value; }
        }
        
        [DataMember]
        public Storage[] Storages
        {
            get { return this.StoragesField; }
            set { this.StoragesField = value; }
        }
        
        [DataMember]
        public HardwareResource VirtualCpu
        {
            get { return this.VirtualCpuField; }
            set { this.VirtualCpuField = value; }
        }
    }
}
