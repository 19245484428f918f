using System;
using CaltetixWebConnector = ZenvoNor.WebConnector;
using CaltetixWebConnectorModelBase = ZenvoNor.WebConnector.Models.Base;
using CaltetixWebConnectorModelLog = ZenvoNor.WebConnector.Models.Log;

namespace ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410
{
    using System.Runtime.Serialization;
    
    /// <summary>
    /// データ収集管理FIT処理の入力データです。
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute(Name="Collect", Namespace="ZenvoNor.WebConnector.Models.Requests.Jobs.v20140410")]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public partial class Collect : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        [global::System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string TypeField;
        
        private CaltetixWebConnectorModelBase.StringCollection TargetsField;

        private string CollectTargetField;

        private string PriorityField;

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
        /// データ収集タイプ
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
        /// データ収集が対象とするパラメータ一覧
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public CaltetixWebConnectorModelBase.StringCollection Targets
        {
            get
            {
                return this.TargetsField;
            }
            set
            {
                this.TargetsField = value;
            }
        }

        /// <summary>
        /// データ収集対象指定
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public string CollectTarget
        {
            get
            {
                return this.CollectTargetField;
            }
            set
            {
                this.CollectTargetField = value;
            }
        }

        /// <summary>
        /// データ収集タスク優先度指定
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string Priority
        {
            get
            {
                return this.PriorityField;
            }
            set
            {
                this.PriorityField = value;
            }
        }
    }
}
