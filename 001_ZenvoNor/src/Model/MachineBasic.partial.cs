namespace ZenvoNor.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [DataContract(Name = "MachineBasic", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    public class MachineBasic : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private DateTime BootTimeField;
        
        private string FullyQualifiedDomainNameField;
        
        private string NameField;
        
        private OperatingSystemStatus OperatingSystemStatusField;
        
        private PowerStatus PowerStatusField;
        
        private TimeSpan UptimeField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public DateTime BootTime
        {
            get { return this.BootTimeField; }
            set { this.BootTimeField = value; }
        }
        
        [DataMember]
        public string FullyQualifiedDomainName
        {
            get { return this.FullyQualifiedDomainNameField; }
            set { this.FullyQualifiedDomainNameField = value; }
        }
        
        [DataMember]
        public string Name
        {
            get { return this.NameField; }
            set { this.NameField = value; }
        }
        
        [DataMember]
        public OperatingSystemStatus OperatingSystemStatus
        {
            get { return this.OperatingSystemStatusField; }
            set { this.OperatingSystemStatusField = value; }
        }
        
        [DataMember]
        public PowerStatus PowerStatus
        {
            get { return this.PowerStatusField; }
            set { this.PowerStatusField = value; }
        }
        
        [DataMember]
        public TimeSpan Uptime
        {
            get { return this.UptimeField; }
            set { this.UptimeField = value; }
        }
    }
}
