namespace ZenvoNor.WebConnector.Models.Responses.v20130406
{
    /// <summary>
    /// Response body of the JobDetail enumeration.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "JobDetailList", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20130406")]
    public class JobDetailList : System.Runtime.Serialization.IExtensibleDataObject
    {
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData { get; set; }

        [System.Runtime.Serialization.DataMemberAttribute]
        public ZenvoNor.WebConnector.Models.Responses.v20110902.JobDetails JobDetails { get; set; }
    }
}
