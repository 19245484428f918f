namespace ZenvoNor.UniversalConnector
{
    using System.Runtime.Serialization;
    using ZenvoNor.Model;

    /// <summary>
    /// SoftwareCommandOptionDetail
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "SoftwareCommandOptionDetail", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class SoftwareCommandOptionDetail : System.Runtime.Serialization.IExtensibleDataObject
    {
        #region Extensible Part

        /// <summary>
        /// extensionDataField
        /// </summary>
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        /// <summary>
        /// ExtensionData
        /// </summary>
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

        /// <summary>
        /// IsReflectResultField
        /// </summary>
        private bool IsReflectResultField;

        /// <summary>
        /// SoftwareImageDetailListField
        /// </summary>
        private SoftwareImageDetail[] SoftwareImageDetailListField;

        /// <summary>
        /// IsReflectResult
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsReflectResult
        {
            get
            {
                return this.IsReflectResultField;
            }

            set
            {
                this.IsReflectResultField = value;
            }
        }

        /// <summary>
        /// SoftwareImageDetailList
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SoftwareImageDetail[] SoftwareImageDetailList
        {
            get
            {
                return this.SoftwareImageDetailListField;
            }

            set
            {
                this.SoftwareImageDetailListField = value;
            }
        }
    }
}
