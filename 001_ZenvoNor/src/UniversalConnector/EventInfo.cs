// ===============================================================================
// このコードはツールにより生成されました。
//     ランタイム バージョン:4.0.30319.36255
//
//     このファイルへの変更は、以下の状況下で不正な動作の原因になったり、
//     コードが再生成されるときに損失したりします。 
// ===============================================================================
namespace ZenvoNor.UniversalConnector
{
    using System.Runtime.Serialization;

    #region EventInfo

    /// <summary>
    /// EventInfo
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "EventInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class EventInfo : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private string AdvancedCategorySurveillanceField;

        /// <summary>
        /// AdvancedCategorySurveillance
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdvancedCategorySurveillance
        {
            get
            {
                return this.AdvancedCategorySurveillanceField;
            }
            set
            {
                this.AdvancedCategorySurveillanceField = value;
            }
        }

        private string AdvancedCategorySurveillanceSubField;

        /// <summary>
        /// AdvancedCategorySurveillanceSub
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string AdvancedCategorySurveillanceSub
        {
            get
            {
                return this.AdvancedCategorySurveillanceSubField;
            }
            set
            {
                this.AdvancedCategorySurveillanceSubField = value;
            }
        }

        private EventCategory CategoryField;

        /// <summary>
        /// Category
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EventCategory Category
        {
            get
            {
                return this.CategoryField;
            }
            set
            {
                this.CategoryField = value;
            }
        }

        private string EventIdField;

        /// <summary>
        /// EventId
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EventId
        {
            get
            {
                return this.EventIdField;
            }
            set
            {
                this.EventIdField = value;
            }
        }

        private string EventSourceField;

        /// <summary>
        /// EventSource
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EventSource
        {
            get
            {
                return this.EventSourceField;
            }
            set
            {
                this.EventSourceField = value;
            }
        }

        private string ProviderIdField;

        /// <summary>
        /// ProviderId
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProviderId
        {
            get
            {
                return this.ProviderIdField;
            }
            set
            {
                this.ProviderIdField = value;
            }
        }

        #endregion Itself Propertyies
    }

    #endregion EventInfo
}
