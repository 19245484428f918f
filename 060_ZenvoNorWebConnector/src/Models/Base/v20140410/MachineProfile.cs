namespace ZenvoNor.WebConnector.Models.Base.v20140410
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="MachineProfile", Namespace="ZenvoNor.WebConnector.Models.Base.v20140410")]
    public class MachineProfile : MachineProfileBase
    {
        
        private ZenvoNor.WebConnector.Models.Base.v20131013.DiskProfiles DisksField;
        
        private CustomProperties PropertiesField;
        
        [DataMember()]
        public ZenvoNor.WebConnector.Models.Base.v20131013.DiskProfiles Disks
        {
            get
            {
                return this.DisksField;
            }
            set
            {
                this.DisksField = value;
            }
        }
        
        [DataMember()]
        public CustomProperties Properties
        {
            get
            {
                return this.PropertiesField;
            }
            set
            {
                this.PropertiesField = value;
            }
        }
    }
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name="CustomProperties", Namespace="ZenvoNor.WebConnector.Models.Base.v20140410", ItemName="CustomProper" +
        "ty")]
    public class CustomProperties : System.Collections.Generic.List<ZenvoNor.WebConnector.Models.Base.v20140410.CustomProperty>
    {
    }
}
