namespace ZenvoNor.WebConnector.Models.Responses.ResourcePools.v20141225
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="ResourcePoolCompoundDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.ResourcePools.v2014122" +
        "5")]

    public class ResourcePoolCompoundDetail : ZenvoNor.WebConnector.Models.Responses.ResourcePools.v20140410.ResourcePoolCompound
    {
        private ZenvoNor.WebConnector.Models.Base.v20141225.vCPU vCPUField;

        [DataMember]        
        public ZenvoNor.WebConnector.Models.Base.v20141225.vCPU vCPU
        {
            get 
            {
                return this.vCPUField;
            }
            set 
            {
                this.vCPUField = value;
            }
        }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="ResourcePoolCompound", Namespace="ZenvoNor.WebConnector.Models.Responses.ResourcePools.v2014122" +
        "5")]

    public class ResourcePoolCompound : ZenvoNor.WebConnector.Models.Responses.ResourcePools.ResourcePoolCompound
    {
        private ZenvoNor.WebConnector.Models.Base.v20141225.vCPU vCPUField;

        [DataMember]
        public ZenvoNor.WebConnector.Models.Base.v20141225.vCPU vCPU
        {
            get 
            {
                return this.vCPUField;
            }
            set 
            {
                this.vCPUField = value;
            }
        }
    }

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [CollectionDataContractAttribute(Name="ResourcePoolCompounds", Namespace="ZenvoNor.WebConnector.Models.Responses.ResourcePools.v2014" +
        "1225", ItemName="ResourcePoolCompound")]

    public class ResourcePoolCompounds : System.Collections.Generic.List<ResourcePoolCompound>
    {
    }
}
