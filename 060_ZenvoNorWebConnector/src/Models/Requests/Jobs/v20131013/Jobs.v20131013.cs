using System.Runtime.Serialization;
using ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20131013
{
    /// <summary>
    /// Job実行要求データ構造(Host作成)
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20131013")]
    public partial class CreateHost : ZenvoNor.WebConnector.Models.Requests.Jobs.CreateHostBase
    {

        private ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfileField;

        private ZenvoNor.WebConnector.Models.Base.HostProfile HostProfileField;

        private ZenvoNor.WebConnector.Models.Base.v20131013.NetworkProfileRequests NetworkProfilesField;

        private string VMNameField;

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.MachineProfile MachineProfile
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

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public ZenvoNor.WebConnector.Models.Base.HostProfile HostProfile
        {
            get
            {
                return this.HostProfileField;
            }
            set
            {
                this.HostProfileField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public ZenvoNor.WebConnector.Models.Base.v20131013.NetworkProfileRequests NetworkProfiles
        {
            get
            {
                return this.NetworkProfilesField;
            }
            set
            {
                this.NetworkProfilesField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public string VMName
        {
            get
            {
                return this.VMNameField;
            }
            set
            {
                this.VMNameField = value;
            }
        }
    }
}

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20131013
{
    /// <summary>
    /// ポートグループ情報
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "PortGroup", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20131013")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class PortGroup : object, System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string NameField;

        private string VLANIDField;

        private string SwitchField;

        private string SwitchTypeField;

        private string HostSystemField;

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

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this.NameField;
            }
            set
            {
                this.NameField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VLANID
        {
            get
            {
                return this.VLANIDField;
            }
            set
            {
                this.VLANIDField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string Switch
        {
            get
            {
                return this.SwitchField;
            }
            set
            {
                this.SwitchField = value;
            }
        }

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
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

        /// <remarks/>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public string HostSystem
        {
            get
            {
                return this.HostSystemField;
            }
            set
            {
                this.HostSystemField = value;
            }
        }
    }
}
