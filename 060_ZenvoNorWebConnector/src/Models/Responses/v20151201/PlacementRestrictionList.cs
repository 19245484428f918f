namespace ZenvoNor.WebConnector.Models.Responses.v20151201
{
    /// <summary>
    /// Response body of the PlacementRestriction enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "PlacementRestrictionList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20151201")]
    public class PlacementRestrictionList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public PlacementRestrictions PlacementRestrictions { get; set; }
    }
}
