namespace ZenvoNor.WebConnector.Models.Base.v20121020
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Base.v20140410.PortGroupDetail2))]
    [DataContractAttribute(Name="PortGroupDetail2", Namespace="ZenvoNor.WebConnector.Models.Base.v20121020")]
    public class PortGroupDetail2 : ZenvoNor.WebConnector.Models.Base.v20121020.PortGroupDetail
    {
        
        private string LogicalNetworkField;
        
        private string GroupField;
        
        [DataMember()]
        public string LogicalNetwork
        {
            get
            {
                return this.LogicalNetworkField;
            }
            set
            {
                this.LogicalNetworkField = value;
            }
        }
        
        [DataMember(Order=1)]
        public string Group
        {
            get
            {
                return this.GroupField;
            }
            set
            {
                this.GroupField = value;
            }
        }
    }
}
