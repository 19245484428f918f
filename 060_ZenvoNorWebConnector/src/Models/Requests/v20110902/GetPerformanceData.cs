namespace ZenvoNor.WebConnector.Models.Requests.v20110902
{
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="GetPerformanceData", Namespace="ZenvoNor.WebConnector.Models.Requests.v20110902")]
    [System.SerializableAttribute()]
    public partial class GetPerformanceData : object, System.Runtime.Serialization.IExtensibleDataObject
    {
        
        [System.NonSerializedAttribute()]
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private string HostField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection IndicatorsField;
        
        private ZenvoNor.WebConnector.Models.Base.StringCollection StatisticsField;
        
        private string StartTimeField;
        
        private string EndTimeField;
        
        private string IntervalField;
        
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
                return this.HostField;
            }
            set
            {
                this.HostField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Indicators
        {
            get
            {
                return this.IndicatorsField;
            }
            set
            {
                this.IndicatorsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.WebConnector.Models.Base.StringCollection Statistics
        {
            get
            {
                return this.StatisticsField;
            }
            set
            {
                this.StatisticsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public string StartTime
        {
            get
            {
                return this.StartTimeField;
            }
            set
            {
                this.StartTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public string EndTime
        {
            get
            {
                return this.EndTimeField;
            }
            set
            {
                this.EndTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public string Interval
        {
            get
            {
                return this.IntervalField;
            }
            set
            {
                this.IntervalField = value;
            }
        }
    }
}
