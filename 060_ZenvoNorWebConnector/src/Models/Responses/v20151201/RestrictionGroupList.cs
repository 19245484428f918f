namespace ZenvoNor.WebConnector.Models.Responses.v20151201
{
    /// <summary>
    /// Response body of the RestrictionGroup enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "RestrictionGroupList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20151201")]
    public class RestrictionGroupList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public RestrictionGroups RestrictionGroups { get; set; }
    }
}
