namespace ZenvoNor.WebConnector.Models.Responses.ResourcePools.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="ResourcePoolCompound", Namespace="ZenvoNor.WebConnector.Models.Responses.ResourcePools.v20121020")]

    public class ResourcePoolCompound : ZenvoNor.WebConnector.Models.Responses.ResourcePools.ResourcePoolCompound
    {
        private ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020.HostSystemSimples HostSystemsField;

        private ZenvoNor.WebConnector.Models.Base.v20121020.Datastores DatastoresField;

        private ZenvoNor.WebConnector.Models.Base.v20121020.LUNs2 LUNsField;

        private ZenvoNor.WebConnector.Models.Base.v20121020.PortGroups2 PortGroupsField;

        [DataMember]
        public ZenvoNor.WebConnector.Models.Responses.HostSystems.v20121020.HostSystemSimples HostSystems
        {
            get 
            {
                return this.HostSystemsField;
            }
            set 
            {
                this.HostSystemsField = value;
            }
        }

        [DataMember(Order=1)]
        public ZenvoNor.WebConnector.Models.Base.v20121020.Datastores Datastores
        {
            get 
            {
                return this.DatastoresField;
            }
            set 
            {
                this.DatastoresField = value;
            }
        }

        [DataMember(Order=2)]
        public ZenvoNor.WebConnector.Models.Base.v20121020.LUNs2 LUNs
        {
            get 
            {
                return this.LUNsField;
            }
            set 
            {
                this.LUNsField = value;
            }
        }

        [DataMember(Order=3)]
        public ZenvoNor.WebConnector.Models.Base.v20121020.PortGroups2 PortGroups
        {
            get 
            {
                return this.PortGroupsField;
            }
            set 
            {
                this.PortGroupsField = value;
            }
        }
    }
}
