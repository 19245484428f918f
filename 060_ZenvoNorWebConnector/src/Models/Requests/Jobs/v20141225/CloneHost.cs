using System;
using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225
{
    using System.Runtime.Serialization;
    
    /// <summary>
    /// 仮想マシン複製FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="CloneHost", Namespace="ZenvoNor.WebConnector.Models.Requests.Jobs.v20141225")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class CloneHost : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string HostField;

        private string VMNameField;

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
        /// 複製元の仮想マシン名
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Host
        {
            get
            {
                return this.HostField;
            }
            set
            {
                this.HostField = value;
            }
        }

        /// <summary>
        /// 複製先の仮想マシン名
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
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
        /// ホストシステム
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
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
        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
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
