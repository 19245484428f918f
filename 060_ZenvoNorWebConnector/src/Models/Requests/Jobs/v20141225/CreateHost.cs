using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base.v20141225;
using CaltetixWebConnectorModelBaseMachineProfile = ZenvoNor.WebConnector.Models.Base.v20140410;
using CaltetixWebConnectorModelBaseNetworkProfile = ZenvoNor.WebConnector.Models.Base.v20131013;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225
{
    /// <summary>
    /// Host作成FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "CreateHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CreateHost : CreateHostBase
    {
        private CaltetixWebConnectorModelBaseMachineProfile.MachineProfile MachineProfileField;

        private CaltetixWebConnectorModelBase.HostProfile HostProfileField;

        private CaltetixWebConnectorModelBaseNetworkProfile.NetworkProfileRequests NetworkProfilesField;

        private string VMNameField;

        private bool InstallManuallyField;

        private string HostSystemField;

        private string DatastoreField;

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
        /// Hostプロファイル
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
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
        /// ネットワークプロファイルリスト
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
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

        /// <summary>
        /// 作成する仮想マシン名
        /// </summary>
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

        /// <summary>
        /// 操作コンソールからインストール(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public bool InstallManually
        {
            get
            {
                return this.InstallManuallyField;
            }
            set
            {
                this.InstallManuallyField = value;
            }
        }

        /// <summary>
        /// ホストシステム
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 5)]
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

        /// <summary>
        /// データストア
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 6)]
        public string Datastore
        {
            get
            {
                return this.DatastoreField;
            }
            set
            {
                this.DatastoreField = value;
            }
        }
    }
}
