namespace ZenvoNor.WebConnector.Models.Responses.v20110902
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "PerformanceData", Namespace = "ZenvoNor.WebConnector.Models.Responses.v20110902")]
    public class PerformanceData : System.Runtime.Serialization.IExtensibleDataObject
    {

        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;

        private string hostField;

        private string statisticField;

        private string indicatorField;

        private ZenvoNor.WebConnector.Models.Base.StringCollection timestampsField;

        private ZenvoNor.WebConnector.Models.Base.DoubleCollection datumField;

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

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Host
        {
            get
            {
                return this.hostField;
            }
            set
            {
                this.hostField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Statistic
        {
            get
            {
                return this.statisticField;
            }
            set
            {
                this.statisticField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 2)]
        public string Indicator
        {
            get
            {
                return this.indicatorField;
            }
            set
            {
                this.indicatorField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 3)]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Timestamps
        {
            get
            {
                return this.timestampsField;
            }
            set
            {
                this.timestampsField = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute(Order = 4)]
        public ZenvoNor.WebConnector.Models.Base.DoubleCollection Datum
        {
            get
            {
                return this.datumField;
            }
            set
            {
                this.datumField = value;
            }
        }
    }

}
