// ===============================================================================
// このコードはツールにより生成されました。
//     ランタイム バージョン:4.0.30319.36255
//
//     このファイルへの変更は、以下の状況下で不正な動作の原因になったり、
//     コードが再生成されるときに損失したりします。 
// ===============================================================================
namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Runtime.Serialization;
    using ZenvoNor.Core;

    #region ResourceEventDetail

    /// <summary>
    /// ResourceEventDetail
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResourceEventDetail", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class ResourceEventDetail : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        #region Extensible Part

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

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

        #endregion Extensible Part

        #region Itself Propertyies

        private AlertType AlertTypeField;

        /// <summary>
        /// AlertType
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public AlertType AlertType
        {
            get
            {
                return this.AlertTypeField;
            }
            set
            {
                this.AlertTypeField = value;
            }
        }

        private string IdField;

        /// <summary>
        /// Id
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }

        private string MessagesField;

        /// <summary>
        /// Messages
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Messages
        {
            get
            {
                return this.MessagesField;
            }
            set
            {
                this.MessagesField = value;
            }
        }

        private string OwningNameField;

        /// <summary>
        /// OwningName
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OwningName
        {
            get
            {
                return this.OwningNameField;
            }
            set
            {
                this.OwningNameField = value;
            }
        }

        private string ProviderNameField;

        /// <summary>
        /// ProviderName
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProviderName
        {
            get
            {
                return this.ProviderNameField;
            }
            set
            {
                this.ProviderNameField = value;
            }
        }

        private ZenvoNor.Core.Resulted ResultedField;

        /// <summary>
        /// Resulted
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Core.Resulted Resulted
        {
            get
            {
                return this.ResultedField;
            }
            set
            {
                this.ResultedField = value;
            }
        }

        private ZenvoNor.Core.Severity SeverityField;

        /// <summary>
        /// Severity
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.Core.Severity Severity
        {
            get
            {
                return this.SeverityField;
            }
            set
            {
                this.SeverityField = value;
            }
        }

        private string SystemNameField;

        /// <summary>
        /// SystemName
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SystemName
        {
            get
            {
                return this.SystemNameField;
            }
            set
            {
                this.SystemNameField = value;
            }
        }

        private System.DateTime TimeField;

        /// <summary>
        /// Time
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime Time
        {
            get
            {
                return this.TimeField;
            }
            set
            {
                this.TimeField = value;
            }
        }
        #endregion Itself Propertyies
    }

    #endregion ResourceEventDetail
}
