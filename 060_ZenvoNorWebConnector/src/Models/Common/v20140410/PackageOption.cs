namespace ZenvoNor.WebConnector.Models.Common.v20140410
{
    /// <summary>
    /// パッケージオプション (a package and the command option it is deployed with)
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "PackageOption", Namespace = "ZenvoNor.WebConnector.Models.Common.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PackageOption : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Package { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string Option { get; set; }
    }
}
