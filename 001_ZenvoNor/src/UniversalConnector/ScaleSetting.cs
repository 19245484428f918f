namespace ZenvoNor.UniversalConnector
{
    using System.Runtime.Serialization;

    #region ScaleSetting

    /// <summary>
    /// ScaleSetting
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name = "ScaleSetting", Namespace = "http://schemas.datacontract.org/2004/07/ZenvoNor.UniversalConnector")]
    public partial class ScaleSetting : object, System.Runtime.Serialization.IExtensibleDataObject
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

        private bool AutoScaleField;

        /// <summary>
        /// AutoScale
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoScale
        {
            get
            {
                return this.AutoScaleField;
            }
            set
            {
                this.AutoScaleField = value;
            }
        }

        private string PerfInforNameField;

        /// <summary>
        /// PerfInforName
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PerfInforName
        {
            get
            {
                return this.PerfInforNameField;
            }
            set
            {
                this.PerfInforNameField = value;
            }
        }

        private double ScaleField;

        /// <summary>
        /// Scale
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Scale
        {
            get
            {
                return this.ScaleField;
            }
            set
            {
                this.ScaleField = value;
            }
        }
        #endregion Itself Propertyies
    }

    #endregion ScaleSetting
}
