namespace ZenvoNor.WebConnector.Models.Common.v20140410 
{
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="MachineProfile", Namespace="ZenvoNor.WebConnector.Models.Common.v20140410")]
    	public class MachineProfile : ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfileBase {
        
        private ZenvoNor.WebConnector.Models.Common.v20131013.DiskProfiles DisksField;
        
        private CustomProperties PropertiesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20131013.DiskProfiles Disks {
            get {
                return this.DisksField;
            }
            set {
                this.DisksField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CustomProperties Properties {
            get {
                return this.PropertiesField;
            }
            set {
                this.PropertiesField = value;
            }
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name="CustomProperties", Namespace="ZenvoNor.WebConnector.Models.Common.v20140410", ItemName="CustomProperty")]
    public class CustomProperties : System.Collections.Generic.List<CustomProperty> {
    }
}
