#pragma warning disable 1591

namespace ZenvoNor.WebConnector.Models.Requests.Groups.v20130406 {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="UpdateOrCreateGroup", Namespace="ZenvoNor.WebConnector.Models.Requests.Groups.v20130406" +
        "")]
    public class UpdateOrCreateGroup : ZenvoNor.WebConnector.Models.Requests.Groups.v20120304.UpdateOrCreateGroup {
        
        private string TypeField;
        
        private string MachineTypeField;
        
        private string TenantIDField;
        
        private string ResourcePoolField;
        
        private string OptimizedStartupField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string MachineType {
            get {
                return this.MachineTypeField;
            }
            set {
                this.MachineTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string TenantID {
            get {
                return this.TenantIDField;
            }
            set {
                this.TenantIDField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string ResourcePool {
            get {
                return this.ResourcePoolField;
            }
            set {
                this.ResourcePoolField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string OptimizedStartup {
            get {
                return this.OptimizedStartupField;
            }
            set {
                this.OptimizedStartupField = value;
            }
        }
    }
}

#pragma warning restore 1591
