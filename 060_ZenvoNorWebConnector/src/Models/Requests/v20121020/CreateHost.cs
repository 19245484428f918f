namespace ZenvoNor.WebConnector.Models.Requests.v20121020
{
    using ZenvoNor.WebConnector.Models.Common.v20110902;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateHost", Namespace="ZenvoNor.WebConnector.Models.Requests.v20121020")]
    [System.SerializableAttribute()]
    public partial class CreateHost : ZenvoNor.WebConnector.Models.Requests.v20110902.CreateHostBase
    {
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfile MachineProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile HostProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles NetworkProfilesField;
        
        private string VMNameField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfile MachineProfile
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
        public ZenvoNor.WebConnector.Models.Common.v20110902.HostProfile HostProfile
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
        public ZenvoNor.WebConnector.Models.Common.v20110902.NetworkProfiles NetworkProfiles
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
    }
}
