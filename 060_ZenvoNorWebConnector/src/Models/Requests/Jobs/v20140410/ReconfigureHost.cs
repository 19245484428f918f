using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base.v20140410;
using CaltetixWebConnectorModelBaseNetworkProfile = ZenvoNor.WebConnector.Models.Base.v20131013;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410
{
    /// <summary>
    /// Host 再構成FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "ReconfigureHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ReconfigureHost : ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410.ReconfigureHostBase
    {
        private CaltetixWebConnectorModelBase.MachineProfile MachineProfileField;

        private CaltetixWebConnectorModelBaseNetworkProfile.NetworkProfileRequests NetworkProfilesField;

        /// <summary>
        /// マシンプロファイル
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CaltetixWebConnectorModelBase.MachineProfile MachineProfile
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
