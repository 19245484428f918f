namespace ZenvoNor.WebConnector.Models.Responses.Groups.v20130406
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="GroupDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.Groups.v20130406")]
    public class GroupDetail : ZenvoNor.WebConnector.Models.Responses.Groups.v20120304.GroupDetail
    {
        
        private string TypeField;
        
        private string MachineTypeField;
        
        private string TenantIDField;
        
        private string ResourcePoolField;
        
        private string OptimizedStartupField;
        
        [DataMember()]
        public string Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }
        
        [DataMember(Order=1)]
        public string MachineType
        {
            get
            {
                return this.MachineTypeField;
            }
            set
            {
                this.MachineTypeField = value;
            }
        }
        
        [DataMember(Order=2)]
        public string TenantID
        {
            get
            {
                return this.TenantIDField;
            }
            set
            {
                this.TenantIDField = value;
            }
        }
        
        [DataMember(Order=3)]
        public string ResourcePool
        {
            get
            {
                return this.ResourcePoolField;
            }
            set
            {
                this.ResourcePoolField = value;
            }
        }
        
        [DataMember(Order=4)]
        public string OptimizedStartup
        {
            get
            {
                return this.OptimizedStartupField;
            }
            set
            {
                this.OptimizedStartupField = value;
            }
        }
    }
}
