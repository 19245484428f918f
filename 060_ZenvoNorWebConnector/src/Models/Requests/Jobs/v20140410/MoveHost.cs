using System;
using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Host再配置管理FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name = "MoveHost", Namespace = "ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class MoveHost : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private CaltetixWebConnectorModelBase.StringCollection SourceHostsField;

        private string DestinationHostSystemField;

        private string DestinationDatastoreField;

        private bool MigrationField;

        private bool MigrationWithSuspendField;

        private bool StorageMigrationField;

        private bool MoveWithShutdownField;

        private bool MoveOnlySystemDiskField;

        private bool FailoverField;

        private bool AutoPowerOnField;

        private bool IgnorePlacementRuleField;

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
        /// Source HostSystem
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CaltetixWebConnectorModelBase.StringCollection SourceHosts
        {
            get
            {
                return this.SourceHostsField;
            }
            set
            {
                this.SourceHostsField = value;
            }
        }

        /// <summary>
        /// Destination HostSystem
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 1)]
        public string DestinationHostSystem
        {
            get
            {
                return this.DestinationHostSystemField;
            }
            set
            {
                this.DestinationHostSystemField = value;
            }
        }

        /// <summary>
        /// Destination Datastore
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string DestinationDatastore
        {
            get
            {
                return this.DestinationDatastoreField;
            }
            set
            {
                this.DestinationDatastoreField = value;
            }
        }

        /// <summary>
        /// CPU・メモリ移動する(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool Migration
        {
            get
            {
                return this.MigrationField;
            }
            set
            {
                this.MigrationField = value;
            }
        }

        /// <summary>
        /// CPU・メモリを移動する際に仮想マシンを強制停止して移動する(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public bool MigrationWithSuspend
        {
            get
            {
                return this.MigrationWithSuspendField;
            }
            set
            {
                this.MigrationWithSuspendField = value;
            }
        }

        /// <summary>
        /// ストレージ移動する(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public bool StorageMigration
        {
            get
            {
                return this.StorageMigrationField;
            }
            set
            {
                this.StorageMigrationField = value;
            }
        }

        /// <summary>
        /// ストレージを移動する際に仮想マシンを強制停止して移動する(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=6)]
        public bool MoveWithShutdown
        {
            get
            {
                return this.MoveWithShutdownField;
            }
            set
            {
                this.MoveWithShutdownField = value;
            }
        }

        /// <summary>
        /// ストレージを移動する際にシステムディスクのみを移動する(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=7)]
        public bool MoveOnlySystemDisk
        {
            get
            {
                return this.MoveOnlySystemDiskField;
            }
            set
            {
                this.MoveOnlySystemDiskField = value;
            }
        }

        /// <summary>
        /// フェールオーバー(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=8)]
        public bool Failover
        {
            get
            {
                return this.FailoverField;
            }
            set
            {
                this.FailoverField = value;
            }
        }

        /// <summary>
        /// 自動電源起動(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=9)]
        public bool AutoPowerOn
        {
            get
            {
                return this.AutoPowerOnField;
            }
            set
            {
                this.AutoPowerOnField = value;
            }
        }

        /// <summary>
        /// 論理配置ルールを無視する(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 10)]
        public bool IgnorePlacementRule
        {
            get
            {
                return this.IgnorePlacementRuleField;
            }
            set
            {
                this.IgnorePlacementRuleField = value;
            }
        }
    }
}
