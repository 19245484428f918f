namespace ZenvoNor.UniversalConnector
{
    using System.Runtime.Serialization;

    #region SettingCondition

    /// <summary>
    /// SettingCondition
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="SettingCondition", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class SettingCondition : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private string GUIDField;

        /// <summary>
        /// GUID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GUID
        {
            get
            {
                return this.GUIDField;
            }
            set
            {
                this.GUIDField = value;
            }
        }

        private string GraphIDField;

        /// <summary>
        /// GraphID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string GraphID
        {
            get
            {
                return this.GraphIDField;
            }
            set
            {
                this.GraphIDField = value;
            }
        }

        private string HostIDField;

        /// <summary>
        /// HostID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string HostID
        {
            get
            {
                return this.HostIDField;
            }
            set
            {
                this.HostIDField = value;
            }
        }

        private string ModelIDField;

        /// <summary>
        /// ModelID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModelID
        {
            get
            {
                return this.ModelIDField;
            }
            set
            {
                this.ModelIDField = value;
            }
        }

        private string PerfInfoField;

        /// <summary>
        /// PerfInfo
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PerfInfo
        {
            get
            {
                return this.PerfInfoField;
            }
            set
            {
                this.PerfInfoField = value;
            }
        }

        private string ResourcePoolIdField;

        /// <summary>
        /// ResourcePoolId
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ResourcePoolId
        {
            get
            {
                return this.ResourcePoolIdField;
            }
            set
            {
                this.ResourcePoolIdField = value;
            }
        }

        private string UserIDField;

        /// <summary>
        /// UserID
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string UserID
        {
            get
            {
                return this.UserIDField;
            }
            set
            {
                this.UserIDField = value;
            }
        }

        #endregion Itself Propertyies
    }

    #endregion SettingCondition
}
