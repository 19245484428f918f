namespace ZenvoNor.WebConnector.Models.Responses.v20140410
{
    /// <summary>
    /// パッケージ (an element of a Software's Packages list)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "Package", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20140410")]
    public class Package : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
}
