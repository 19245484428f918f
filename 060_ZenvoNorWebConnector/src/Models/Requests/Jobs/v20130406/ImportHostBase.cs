using System;
using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelsRequestsJobsv20141225 = ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225;
using CaltetixWebConnectorModelsRequestsJobsv20140410 = ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base;
using CaltetixWebConnectorModelBaseNetworkProfile = ZenvoNor.WebConnector.Models.Base.v20131013;
using CaltetixWebConnectorModelBaseMachineProfile = ZenvoNor.WebConnector.Models.Base.v20140410;
using CaltetixWebConnectorModelBaseHostProfile = ZenvoNor.WebConnector.Models.Base.v20141225;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20130406
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Import管理FIT処理の入力データの基底クラスです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="ImportHostBase", Namespace="ZenvoNor.WebConnector.Models.Requests.Jobs.v20130406")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.Jobs.v20130406.ImportHost))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410.ImportHost))]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225.ImportHost))]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class ImportHostBase : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string TypeField;

        private string FileIDField;

        private string GroupField;

        private string HostNameField;

        private string VMNameField;

        private string ResourcePoolField;

        private string HostSystemField;

        private string DatastoreField;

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

        /// <summary>
        /// 仮想マシンタイプ
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Type
        {
            get
            {
                return this.TypeField;
            }
            set
            {
                this.TypeField = value;
            }
        }

        /// <summary>
        /// ファイルID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public string FileID
        {
            get
            {
                return this.FileIDField;
            }
            set
            {
                this.FileIDField = value;
            }
        }

        /// <summary>
        /// Top Group
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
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

        /// <summary>
        /// Import時のホスト名
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string HostName
        {
            get
            {
                return this.HostNameField;
            }
            set
            {
                this.HostNameField = value;
            }
        }

        /// <summary>
        /// 仮想マシン名
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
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
        /// Resource Pool
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string ResourcePool
        {
            get
            {
                return this.ResourcePoolField;
            }
            set
            {
                this.ResourcePoolField = value;
            }
        }

        /// <summary>
        /// ホストシステム
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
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
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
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
