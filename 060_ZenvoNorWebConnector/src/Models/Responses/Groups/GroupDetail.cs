namespace ZenvoNor.WebConnector.Models.Responses.Groups
{
    using System.CodeDom.Compiler;
    using System.Diagnostics;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;
    
    
    [GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [DebuggerStepThroughAttribute()]
    [KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.Groups.v20120304.GroupDetail))]
    [KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Responses.Groups.v20130406.GroupDetail))]
    [DataContractAttribute(Name="GroupDetail", Namespace="ZenvoNor.WebConnector.Models.Responses.Groups")]
    public class GroupDetail : object, IExtensibleDataObject
    {
        
        private ExtensionDataObject extensionDataField;
        
        private string OSTypeField;
        
        private bool EnableMonitoringField;
        
        private string MonitoringIntervalField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection LoadBalancersField;
        
        private Hosts HostsField;
        
        public ExtensionDataObject ExtensionData
        {
            get
            {
                return this.extensionDataField;
            }
            set
            {
                this.extensionDataField = value;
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
        
        [DataMember(Order=1)]
        public bool EnableMonitoring
        {
            get
            {
                return this.EnableMonitoringField;
            }
            set
            {
                this.EnableMonitoringField = value;
            }
        }
        
        [DataMember(Order=2)]
        public string MonitoringInterval
        {
            get
            {
                return this.MonitoringIntervalField;
            }
            set
            {
                this.MonitoringIntervalField = value;
            }
        }
        
        [DataMember(Order=3)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection LoadBalancers
        {
            get
            {
                return this.LoadBalancersField;
            }
            set
            {
                this.LoadBalancersField = value;
            }
        }
        
        [DataMember(Order=4)]
        public Hosts Hosts
        {
            get
            {
                return this.HostsField;
            }
            set
            {
                this.HostsField = value;
            }
        }
    }
}
