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

    #region CompoundEventsInfo

    /// <summary>
    /// CompoundEventsInfo
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "CompoundEventsInfo", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class CompoundEventsInfo : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private PolicyEventCompositType CompositTypeField;

        /// <summary>
        /// CompositType
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PolicyEventCompositType CompositType
        {
            get
            {
                return this.CompositTypeField;
            }
            set
            {
                this.CompositTypeField = value;
            }
        }

        private PolicySettingCollection CompoundEventsField;

        /// <summary>
        /// CompoundEvents
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PolicySettingCollection CompoundEvents
        {
            get
            {
                return this.CompoundEventsField;
            }
            set
            {
                this.CompoundEventsField = value;
            }
        }

        private int HappenedCountField;

        /// <summary>
        /// HappenedCount
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int HappenedCount
        {
            get
            {
                return this.HappenedCountField;
            }
            set
            {
                this.HappenedCountField = value;
            }
        }

        private PolicySettingCollection ResourceEventsField;

        /// <summary>
        /// ResourceEvents
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public PolicySettingCollection ResourceEvents
        {
            get
            {
                return this.ResourceEventsField;
            }
            set
            {
                this.ResourceEventsField = value;
            }
        }

        private int WaitTimeField;

        /// <summary>
        /// WaitTime
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int WaitTime
        {
            get
            {
                return this.WaitTimeField;
            }
            set
            {
                this.WaitTimeField = value;
            }
        }

        #endregion Itself Propertyies
    }

    #endregion CompoundEventsInfo
}
