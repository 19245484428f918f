namespace ZenvoNor.WebConnector.Models.Common.v20140410
{
    /// <summary>
    /// カスタムプロパティ (one name/value pair of a machine profile's custom settings)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "CustomProperty", Namespace = "ZenvoNor.WebConnector.Models.Common.v20140410")]
    public class CustomProperty : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string Value { get; set; }
    }
}
