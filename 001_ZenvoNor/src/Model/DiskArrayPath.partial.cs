namespace ZenvoNor.Model
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    
    [DataContract(Name = "DiskArrayPath", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    [DebuggerStepThrough]
    [GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    public class DiskArrayPath : IExtensibleDataObject
    {
        private ExtensionDataObject extensionDataField;
        
        private string AddressField;
        
        private Guid ControllerIdField;
        
        private string ControllerNameField;
        
        private Guid DiskArrayIdField;
        
        private string DiskArrayNameField;
        
        private string LocationField;
        
        private Guid MachineIdField;
        
        private string MachineNameField;
        
        private Guid PartsIdField;
        
        public ExtensionDataObject ExtensionData
        {
            get { return this.extensionDataField; }
            set { this.extensionDataField = value; }
        }
        
        [DataMember]
        public string Address
        {
            get { return this.AddressField; }
            set { this.AddressField = value; }
        }
        
        [DataMember]
        public Guid ControllerId
        {
            get { return this.ControllerIdField; }
            set { this.ControllerIdField = value; }
        }
        
        [DataMember]
        public string ControllerName
        {
            get { return this.ControllerNameField; }
            set { this.ControllerNameField = value; }
        }
        
        [DataMember]
        public Guid DiskArrayId
        {
            get { return this.DiskArrayIdField; }
            set { this.DiskArrayIdField = value; }
        }
        
        [DataMember]
        public string DiskArrayName
        {
            get { return this.DiskArrayNameField; }
            set { this.DiskArrayNameField = value; }
        }
        
        [DataMember]
        public string Location
        {
            get { return this.LocationField; }
            set { this.LocationField = value; }
        }
        
        [DataMember]
        public Guid MachineId
        {
            get { return this.MachineIdField; }
            set { this.MachineIdField = value; }
        }
        
        [DataMember]
        public string MachineName
        {
            get { return this.MachineNameField; }
            set { this.MachineNameField = value; }
        }
        
        [DataMember]
        public Guid PartsId
        {
            get { return this.PartsIdField; }
            set { this.PartsIdField = value; }
        }
    }
}
