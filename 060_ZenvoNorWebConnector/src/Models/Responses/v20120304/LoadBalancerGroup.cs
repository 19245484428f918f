namespace ZenvoNor.WebConnector.Models.Responses.v20120304
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "LoadBalancerGroup", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20120304")]
    public class LoadBalancerGroup : System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string nameField;

        private string loadBalancerField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection groupsField;

        private ZenvoNor.WebConnector.Models.Common.v20120304.VirtualServer virtualServerField;

        private ZenvoNor.WebConnector.Models.Common.v20120304.RealServer realServerField;

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData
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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        /// <summary>
        /// ロードバランサー名
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string LoadBalancer
        {
            get
            {
                return this.loadBalancerField;
            }
            set
            {
                this.loadBalancerField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Groups
        {
            get
            {
                return this.groupsField;
            }
            set
            {
                this.groupsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public ZenvoNor.WebConnector.Models.Common.v20120304.VirtualServer VirtualServer
        {
            get
            {
                return this.virtualServerField;
            }
            set
            {
                this.virtualServerField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public ZenvoNor.WebConnector.Models.Common.v20120304.RealServer RealServer
        {
            get
            {
                return this.realServerField;
            }
            set
            {
                this.realServerField = value;
            }
        }
    }

}
