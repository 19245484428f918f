using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base.v20141225;
using CaltetixWebConnectorModelBaseMachineProfile = ZenvoNor.WebConnector.Models.Base.v20140410;
using CaltetixWebConnectorModelBaseNetworkProfile = ZenvoNor.WebConnector.Models.Base.v20131013;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Import管理FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ImportHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImportHost : ZenvoNor.WebConnector.Models.Requests.Jobs.v20130406.ImportHostBase
    {
        private CaltetixWebConnectorModelBase.HostProfile HostProfileField;

        private CaltetixWebConnectorModelBaseMachineProfile.MachineProfile MachineProfileField;

        private CaltetixWebConnectorModelBaseNetworkProfile.NetworkProfileRequests NetworkProfilesField;

        /// <summary>
        /// Hostプロファイル
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CaltetixWebConnectorModelBase.HostProfile HostProfile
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

        /// <summary>
        /// マシンプロファイル
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CaltetixWebConnectorModelBaseMachineProfile.MachineProfile MachineProfile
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

        /// <summary>
        /// ネットワークプロファイルリスト
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CaltetixWebConnectorModelBaseNetworkProfile.NetworkProfileRequests NetworkProfiles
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
    }
}
