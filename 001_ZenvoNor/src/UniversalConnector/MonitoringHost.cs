namespace ZenvoNor.UniversalConnector
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using ZenvoNor.Model;

    #region MonitoringHost

    /// <summary>
    /// MonitoringHost
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "MonitoringHost", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class MonitoringHost : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private ZenvoNor.Model.MachineDetail machineDetailField;

        /// <summary>
        /// machineDetail
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MachineDetail machineDetail
        {
            get
            {
                return this.machineDetailField;
            }
            set
            {
                this.machineDetailField = value;
            }
        }

        private MonitoringProfile monitoringProfileField;

        /// <summary>
        /// monitoringProfile
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MonitoringProfile monitoringProfile
        {
            get
            {
                return this.monitoringProfileField;
            }
            set
            {
                this.monitoringProfileField = value;
            }
        }

        private ServerDefinition serverDefinitionField;

        /// <summary>
        /// serverDefinition
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ServerDefinition serverDefinition
        {
            get
            {
                return this.serverDefinitionField;
            }
            set
            {
                this.serverDefinitionField = value;
            }
        }

        private Dictionary<string, string> variablesField;

        /// <summary>
        /// variables
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Dictionary<string, string> variables
        {
            get
            {
                return this.variablesField;
            }
            set
            {
                this.variablesField = value;
            }
        }
        #endregion Itself Propertyies
    }

    #endregion MonitoringHost
}
