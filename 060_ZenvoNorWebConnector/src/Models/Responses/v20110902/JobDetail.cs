namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "JobDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.v20130406.ExportJobDetail))]
    public class JobDetail : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public bool Completed { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public bool Failed { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public Jobs Jobs { get; set; }
    }
}
