namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    /// <summary>
    /// Response body of the ResourcePool enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResourcePoolList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902")]
    public class ResourcePoolList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ResourcePoolCompounds ResourcePools { get; set; }
    }
}
