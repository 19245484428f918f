namespace ZenvoNor.UniversalConnector
{
    using System.Runtime.Serialization;

    #region FilterSetting

    /// <summary>
    /// FilterSetting
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="FilterSetting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class FilterSetting : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private string[] HostsField;

        /// <summary>
        /// Hosts
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Hosts
        {
            get
            {
                return this.HostsField;
            }
            set
            {
                this.HostsField = value;
            }
        }

        private string[] LUNPerfIndicatorsField;

        /// <summary>
        /// LUNPerfIndicators
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] LUNPerfIndicators
        {
            get
            {
                return this.LUNPerfIndicatorsField;
            }
            set
            {
                this.LUNPerfIndicatorsField = value;
            }
        }

        private string[] LUNsField;

        /// <summary>
        /// LUNs
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] LUNs
        {
            get
            {
                return this.LUNsField;
            }
            set
            {
                this.LUNsField = value;
            }
        }

        private string MachineMonitorProfileField;

        /// <summary>
        /// MachineMonitorProfile
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MachineMonitorProfile
        {
            get
            {
                return this.MachineMonitorProfileField;
            }
            set
            {
                this.MachineMonitorProfileField = value;
            }
        }

        private string[] MachinePerfIndicatorsField;

        /// <summary>
        /// MachinePerfIndicators
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string[] MachinePerfIndicators
        {
            get
            {
                return this.MachinePerfIndicatorsField;
            }
            set
            {
                this.MachinePerfIndicatorsField = value;
            }
        }

        #endregion Itself Propertyies
    }

    #endregion FilterSetting
}
