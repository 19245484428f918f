namespace ZenvoNor.WebConnector.Models.Requests.v20140410
{
    using ZenvoNor.WebConnector.Models.Common.v20131013;
    using ZenvoNor.WebConnector.Models.Common.v20140410;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateHost", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410")]
    [System.SerializableAttribute()]
    public partial class CreateHost : ZenvoNor.WebConnector.Models.Requests.v20110902.CreateHostBase
    {
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile MachineProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.HostProfile HostProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfileRequests NetworkProfilesField;
        
        private string VMNameField;
        
        private bool InstallManuallyField;
        
        private string HostSystemField;
        
        private string DatastoreField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile MachineProfile
        {
            get
            {
                return this.MachineProfileField;
            }
            set
            {
                this.MachineProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public ZenvoNor.WebConnector.Models.Common.v20140410.HostProfile HostProfile
        {
            get
            {
                return this.HostProfileField;
            }
            set
            {
                this.HostProfileField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfileRequests NetworkProfiles
        {
            get
            {
                return this.NetworkProfilesField;
            }
            set
            {
                this.NetworkProfilesField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string VMName
        {
            get
            {
                return this.VMNameField;
            }
            set
            {
                this.VMNameField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool InstallManually
        {
            get
            {
                return this.InstallManuallyField;
            }
            set
            {
                this.InstallManuallyField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string HostSystem
        {
            get
            {
                return this.HostSystemField;
            }
            set
            {
                this.HostSystemField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public string Datastore
        {
            get
            {
                return this.DatastoreField;
            }
            set
            {
                this.DatastoreField = value;
            }
        }
    }
}
