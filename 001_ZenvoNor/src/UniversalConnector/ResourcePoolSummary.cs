// ===============================================================================
// このコードはツールにより生成されました。
//     ランタイム バージョン:4.0.30319.36255
//
//     このファイルへの変更は、以下の状況下で不正な動作の原因になったり、
//     コードが再生成されるときに損失したりします。 
// ===============================================================================
namespace ZenvoNor.UniversalConnector
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using ZenvoNor.Model;

    #region ResourcePoolSummary

    /// <summary>
    /// ResourcePoolSummary
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ResourcePoolSummary", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class ResourcePoolSummary : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private System.Collections.Generic.Dictionary<MachineDetail, MachineSummary> MachineSummaryListField;

        /// <summary>
        /// MachineSummaryList
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.Dictionary<MachineDetail, MachineSummary> MachineSummaryList
        {
            get
            {
                return this.MachineSummaryListField;
            }
            set
            {
                this.MachineSummaryListField = value;
            }
        }

        private ResourcePoolCompound ResourcePoolCompoundField;

        /// <summary>
        /// ResourcePoolCompound
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ResourcePoolCompound ResourcePoolCompound
        {
            get
            {
                return this.ResourcePoolCompoundField;
            }
            set
            {
                this.ResourcePoolCompoundField = value;
            }
        }
        #endregion Itself Propertyies
    }

    #endregion ResourcePoolSummary
}
