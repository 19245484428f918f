namespace ZenvoNor.WebConnector.Models.Responses.Groups.v20120304
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.Groups.v20130406.GroupDetail))]
    [DataContractAttribute(Name="GroupDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.Groups.v20120304")]
    public class GroupDetail : ZenvoNor.WebConnector.Models.Responses.Groups.GroupDetail
    {
        
        private string MonitoringProfileField;
        
        private string MonitoringManagerField;
        
        private string MonitoringAccountField;
        
        private string MonitoringPasswordField;
        
        private string DeploymentManagerField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection GroupsField;
        
        [DataMember()]
        public string MonitoringProfile
        {
            get
            {
                return this.MonitoringProfileField;
            }
            set
            {
                this.MonitoringProfileField = value;
            }
        }
        
        [DataMember(Order=1)]
        public string MonitoringManager
        {
            get
            {
                return this.MonitoringManagerField;
            }
            set
            {
                this.MonitoringManagerField = value;
            }
        }
        
        [DataMember(Order=2)]
        public string MonitoringAccount
        {
            get
            {
                return this.MonitoringAccountField;
            }
            set
            {
                this.MonitoringAccountField = value;
            }
        }
        
        [DataMember(Order=3)]
        public string MonitoringPassword
        {
            get
            {
                return this.MonitoringPasswordField;
            }
            set
            {
                this.MonitoringPasswordField = value;
            }
        }
        
        [DataMember(Order=4)]
        public string DeploymentManager
        {
            get
            {
                return this.DeploymentManagerField;
            }
            set
            {
                this.DeploymentManagerField = value;
            }
        }
        
        [DataMember(Order=5)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Groups
        {
            get
            {
                return this.GroupsField;
            }
            set
            {
                this.GroupsField = value;
            }
        }
    }
}
