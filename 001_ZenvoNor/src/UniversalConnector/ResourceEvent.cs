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

    #region ResourceEvent

    /// <summary>
    /// ResourceEvent
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResourceEvent", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ResourceEventInformation))]
    public partial class ResourceEvent : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private ResourceEventDetail DetailField;

        /// <summary>
        /// Detail
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourceEventDetail Detail
        {
            get
            {
                return this.DetailField;
            }
            set
            {
                this.DetailField = value;
            }
        }

        private bool IsVMField;

        /// <summary>
        /// IsVM
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsVM
        {
            get
            {
                return this.IsVMField;
            }
            set
            {
                this.IsVMField = value;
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

    #endregion ResourceEvent
}
