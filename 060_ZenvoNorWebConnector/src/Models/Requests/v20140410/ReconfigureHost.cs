namespace ZenvoNor.WebConnector.Models.Requests.v20140410
{
    using ZenvoNor.WebConnector.Models.Common.v20131013;
    using ZenvoNor.WebConnector.Models.Common.v20140410;
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="ReconfigureHost", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410")]
    [System.SerializableAttribute()]
    public partial class ReconfigureHost : ZenvoNor.WebConnector.Models.Requests.v20110902.ReconfigureHostBase
    {
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.MachineProfile MachineProfileField;
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.NetworkProfileRequests NetworkProfilesField;
        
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
        
        [System.Runtime.Serialization.DataMemberAttribute()]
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
    }
}
