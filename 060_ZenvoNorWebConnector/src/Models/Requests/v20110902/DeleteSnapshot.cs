namespace ZenvoNor.WebConnector.Models.Requests.v20110902
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeleteSnapshot", Namespace="ZenvoNor.WebConnector.Models.Requests.v20110902")]
    [System.SerializableAttribute()]
    public partial class DeleteSnapshot : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string HostField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection SnapshotsField;
        
        private bool DeleteAllField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Host
        {
            get
            {
                return this.HostField;
            }
            set
            {
                this.HostField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Snapshots
        {
            get
            {
                return this.SnapshotsField;
            }
            set
            {
                this.SnapshotsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool DeleteAll
        {
            get
            {
                return this.DeleteAllField;
            }
            set
            {
                this.DeleteAllField = value;
            }
        }
    }
}
