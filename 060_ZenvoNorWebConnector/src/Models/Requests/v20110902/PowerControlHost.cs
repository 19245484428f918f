namespace ZenvoNor.WebConnector.Models.Requests.v20110902
{
    /// <summary>
    /// Job実行要求データ構造(Host電源操作: startup, shutdown, reboot, suspend, power off)
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "PowerControlHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.v20110902")]
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PowerControlHost : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Hosts { get; set; }
    }
}
