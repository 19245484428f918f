namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Runtime.Serialization;
    using ZenvoNor.Model;

    #region ExportTemplateSpec

    /// <summary>
    /// ExportTemplateSpec
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ExportTemplateSpec", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class ExportTemplateSpec : OperationContractSpec
    {
        #region Itself Propertyies

        private string FolderFullPathField;

        /// <summary>
        /// FolderFullPath
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FolderFullPath
        {
            get
            {
                return this.FolderFullPathField;
            }
            set
            {
                this.FolderFullPathField = value;
            }
        }

        private System.Guid ImageIdField;

        /// <summary>
        /// ImageId
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid ImageId
        {
            get
            {
                return this.ImageIdField;
            }
            set
            {
                this.ImageIdField = value;
            }
        }

        private System.Guid TemplateIdField;

        /// <summary>
        /// TemplateId
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid TemplateId
        {
            get
            {
                return this.TemplateIdField;
            }
            set
            {
                this.TemplateIdField = value;
            }
        }

        #endregion Itself Propertyies
    }

    #endregion ExportTemplateSpec
}
