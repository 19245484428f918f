namespace ZenvoNor.WebConnector.Models.Responses.v20121020
{
    using System.Runtime.Serialization;


    [System.Diagnostics.DebuggerStepThrough()]
    [System.Runtime.Serialization.CollectionDataContractAttribute(Name = "HostSystemDetails", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20121020", ItemName = "HostSystemDetail")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class HostSystemDetails : System.Collections.Generic.List<ZenvoNor.WebConnector.Models.Responses.v20121020.HostSystemDetail>
    {
    }


    [System.Runtime.Serialization.DataContractAttribute(Name = "TemplateDetail", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20121020")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    public class TemplateDetail : TemplateDetailBase
    {

        private ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfile MachineProfileField;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20110902.MachineProfile MachineProfile
        {
            get
            {
                return this.MachineProfileField;
            }
            set
            {
                this.MachineProfileField = value;
            }
        }
    }
}
