namespace ZenvoNor.WebConnector.Models.Base.v20141225
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [DataContractAttribute(Name="HostProfile", Namespace="ZenvoNor.WebConnector.Models.Base.v20141225")]
    public class HostProfile : ZenvoNor.WebConnector.Models.Base.HostProfile
    {
        
        private StringCollection FirstLogonCommandsField;
        
        private string OSTypeField;
        
        private string OSNameField;
        
        [DataMember()]
        public StringCollection FirstLogonCommands
        {
            get
            {
                return this.FirstLogonCommandsField;
            }
            set
            {
                this.FirstLogonCommandsField = value;
            }
        }
        
        [DataMember()]
        public string OSType
        {
            get
            {
                return this.OSTypeField;
            }
            set
            {
                this.OSTypeField = value;
            }
        }
        
        [DataMember(Order=2)]
        public string OSName
        {
            get
            {
                return this.OSNameField;
            }
            set
            {
                this.OSNameField = value;
            }
        }
    }
}
