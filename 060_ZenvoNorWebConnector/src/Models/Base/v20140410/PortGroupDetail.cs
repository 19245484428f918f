namespace ZenvoNor.WebConnector.Models.Base.v20140410
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="PortGroupDetail", Namespace="ZenvoNor.WebConnector.Models.Base.v20140410")]
    public class PortGroupDetail : ZenvoNor.WebConnector.Models.Base.v20121020.PortGroupDetail
    {
        
        private string SwitchTypeField;
        
        [DataMember()]
        public string SwitchType
        {
            get
            {
                return this.SwitchTypeField;
            }
            set
            {
                this.SwitchTypeField = value;
            }
        }
    }
}
