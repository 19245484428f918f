namespace ZenvoNor.UniversalConnector
{
    using System;
    using System.Runtime.Serialization;
    using ZenvoNor.Model;

    #region ImportTemplateSpec

    /// <summary>
    /// ImportTemplateSpec
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ImportTemplateSpec", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class ImportTemplateSpec : OperationContractSpec
    {
        #region Itself Propertyies

        private DirectoryContents ContentsField;

        /// <summary>
        /// Contents
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DirectoryContents Contents
        {
            get
            {
                return this.ContentsField;
            }
            set
            {
                this.ContentsField = value;
            }
        }

        private System.Guid DiskPartitionIdField;

        /// <summary>
        /// DiskPartitionId
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid DiskPartitionId
        {
            get
            {
                return this.DiskPartitionIdField;
            }
            set
            {
                this.DiskPartitionIdField = value;
            }
        }

        private bool ForceField;

        /// <summary>
        /// Force
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Force
        {
            get
            {
                return this.ForceField;
            }
            set
            {
                this.ForceField = value;
            }
        }

        private bool IsUseDefaultImageField;

        /// <summary>
        /// IsUseDefaultImage
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsUseDefaultImage
        {
            get
            {
                return this.IsUseDefaultImageField;
            }
            set
            {
                this.IsUseDefaultImageField = value;
            }
        }

        private MachineProfile MachineProfileField;

        /// <summary>
        /// MachineProfile
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public MachineProfile MachineProfile
        {
            get
            {
                return this.MachineProfileField;
            }
            set
            {
                this.MachineProfileField = value;
            }
        }

        private Scenario ScenarioField;

        /// <summary>
        /// Scenario
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Scenario Scenario
        {
            get
            {
                return this.ScenarioField;
            }
            set
            {
                this.ScenarioField = value;
            }
        }

        private ScenarioImage ScenarioImageField;

        /// <summary>
        /// ScenarioImage
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ScenarioImage ScenarioImage
        {
            get
            {
                return this.ScenarioImageField;
            }
            set
            {
                this.ScenarioImageField = value;
            }
        }

        private System.Guid VmServerManagerIdField;

        /// <summary>
        /// VmServerManagerId
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid VmServerManagerId
        {
            get
            {
                return this.VmServerManagerIdField;
            }
            set
            {
                this.VmServerManagerIdField = value;
            }
        }

        #endregion Itself Propertyies
    }

    #endregion ImportTemplateSpec
}
