namespace ZenvoNor.WebConnector.Models.Common.v20110902
{
    /// <summary>
    /// インストール済みソフトウェア (the operating system found installed on a host, in host details)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "InstalledSoftware", Namespace = "ZenvoNor.WebConnector.Models.Common.v20110902")]
    public class InstalledSoftware : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }
    }
}
