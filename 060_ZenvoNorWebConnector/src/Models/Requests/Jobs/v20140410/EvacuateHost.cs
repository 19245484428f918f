using System;
using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// Host退避FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="EvacuateHost", Namespace="ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class EvacuateHost : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string SourceHostSystemField;

        private string DestinationHostSystemField;

        private bool MigrationWithSuspendField;

        private System.Nullable<bool> MoveWithShutdownField;

        private bool MoveAllField;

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
        public string SourceHostSystem
        {
            get
            {
                return this.SourceHostSystemField;
            }
            set
            {
                this.SourceHostSystemField = value;
            }
        }

        /// <summary>
        /// Destination HostSystem
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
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
        /// CPU・メモリを移動する際に仮想マシンを強制停止して移動する(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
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
        /// ストレージを移動する際に仮想マシンを強制停止して移動する(True:指定する、False：指定しない)
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public System.Nullable<bool> MoveWithShutdown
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
        /// MoveAll
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public bool MoveAll
        {
            get
            {
                return this.MoveAllField;
            }
            set
            {
                this.MoveAllField = value;
            }
        }
    }
}
