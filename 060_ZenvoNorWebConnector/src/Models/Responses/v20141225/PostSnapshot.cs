namespace ZenvoNor.WebConnector.Models.Responses.v20141225
{
    using System.Runtime.Serialization;
    using System.CodeDom.Compiler;
    using System.Diagnostics;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResourcePoolCompoundDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20141225")]
    public class ResourcePoolCompoundDetail : ZenvoNor.WebConnector.Models.Responses.v20140410.ResourcePoolCompound
    {

        private ZenvoNor.WebConnector.Models.Common.v20141225.vCPU vCPUField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20141225.vCPU vCPU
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResourcePoolCompound", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20141225")]
    public class ResourcePoolCompound : ZenvoNor.WebConnector.Models.Responses.v20110902.ResourcePoolCompound
    {

        private ZenvoNor.WebConnector.Models.Common.v20141225.vCPU vCPUField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20141225.vCPU vCPU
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "DiskVolume", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20141225")]
    public class DiskVolume : ZenvoNor.WebConnector.Models.Responses.v20130406.DiskVolume
    {

        private ZenvoNor.WebConnector.Models.Base.StringCollection TagsField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Tags
        {
            get
            {
                return this.TagsField;
            }
            set
            {
                this.TagsField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "DiskVolumes", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20141225", ItemName = "DiskVolume")]
    public class DiskVolumes : System.Collections.Generic.List<ZenvoNor.WebConnector.Models.Responses.v20141225.DiskVolume>
    {
    }
}
