using System;
using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410
{
    using System.Runtime.Serialization;
    
    
    /// <summary>
    /// ソフト配布FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="DeploySoftware", Namespace="ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class DeploySoftware : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private CaltetixWebConnectorModelBase.StringCollection HostsField;

        private string GroupField;

        private bool PackageResultField;

        private bool ForceField;

        private bool SequentialField;

        private ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410.Softwares SoftwaresField;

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
        /// ホストシステム
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public CaltetixWebConnectorModelBase.StringCollection Hosts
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

        /// <summary>
        /// Top Group
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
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
        /// パッケージ結果検証 要求
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool PackageResult
        {
            get
            {
                return this.PackageResultField;
            }
            set
            {
                this.PackageResultField = value;
            }
        }

        /// <summary>
        /// 配布強制
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool Force
        {
            get
            {
                return this.ForceField;
            }
            set
            {
                this.ForceField = value;
            }
        }

        /// <summary>
        /// 配布逐次処理
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public bool Sequential
        {
            get
            {
                return this.SequentialField;
            }
            set
            {
                this.SequentialField = value;
            }
        }

        /// <summary>
        /// ソフトウェア一覧
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410.Softwares Softwares
        {
            get
            {
                return this.SoftwaresField;
            }
            set
            {
                this.SoftwaresField = value;
            }
        }
    }
}
