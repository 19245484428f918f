namespace ZenvoNor.WebConnector.Models.Common.v20141225
{
    /// <summary>
    /// vCPU 割り当て設定 (how a root resource pool allocates vCPUs: the allocation type and its value)
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "vCPU", Namespace = "ZenvoNor.WebConnector.Models.Common.v20141225")]
    public class vCPU : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public int Value { get; set; }
    }
}
