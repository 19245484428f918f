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
    using ZenvoNor.Model;

    #region VMSummary

    /// <summary>
    /// VMSummary
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "VMSummary", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class VMSummary : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private ServerDefinition HostField;

        /// <summary>
        /// Host
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ServerDefinition Host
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

        private ServiceProfile ServiceProfileField;

        /// <summary>
        /// ServiceProfile
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ServiceProfile ServiceProfile
        {
            get
            {
                return this.ServiceProfileField;
            }
            set
            {
                this.ServiceProfileField = value;
            }
        }

        private MachineDetail VMDetailField;

        /// <summary>
        /// VMDetail
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MachineDetail VMDetail
        {
            get
            {
                return this.VMDetailField;
            }
            set
            {
                this.VMDetailField = value;
            }
        }

        #endregion Itself Propertyies
    }

    #endregion VMSummary
}
