namespace ZenvoNor.WebConnector.Models.Requests.v20140410
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateTemplate", Namespace="ZenvoNor.WebConnector.Models.Requests.v20140410")]
    [System.SerializableAttribute()]
    public partial class CreateTemplate : ZenvoNor.WebConnector.Models.Requests.v20121020.CreateTemplate
    {
        
        private ZenvoNor.WebConnector.Models.Common.v20140410.CustomProperties PropertiesField;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Common.v20140410.CustomProperties Properties
        {
            get
            {
                return this.PropertiesField;
            }
            set
            {
                this.PropertiesField = value;
            }
        }
    }
}
