namespace ZenvoNor.UniversalConnector {
    using System.Runtime.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name="Setting", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.U" +
        "niversalConnector")]
    public partial class Setting : object, System.Runtime.Serialization.IExtensibleDataObject {
        
        private System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        private bool AutoSetPlotIntervalField;
        
        private string EndTimeField;
        
        private ZenvoNor.UniversalConnector.FilterSetting FilterSettingField;
        
        private int GraphTypeField;
        
        private double LowerLimitField;
        
        private int PageSizeField;
        
        private int PeriodField;
        
        private int PeriodUnitField;
        
        private int PlotIntervalField;
        
        private ZenvoNor.UniversalConnector.ScaleSetting[] ScaleSettingsField;
        
        private string StartTimeField;
        
        private int StatisticField;
        
        private bool ThresholdCheckBoxField;
        
        private string ThresholdSelectField;
        
        private int UpdateIntervalField;
        
        private double UpperLimitField;
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AutoSetPlotInterval {
            get {
                return this.AutoSetPlotIntervalField;
            }
            set {
                this.AutoSetPlotIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EndTime {
            get {
                return this.EndTimeField;
            }
            set {
                this.EndTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.FilterSetting FilterSetting {
            get {
                return this.FilterSettingField;
            }
            set {
                this.FilterSettingField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int GraphType {
            get {
                return this.GraphTypeField;
            }
            set {
                this.GraphTypeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double LowerLimit {
            get {
                return this.LowerLimitField;
            }
            set {
                this.LowerLimitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PageSize {
            get {
                return this.PageSizeField;
            }
            set {
                this.PageSizeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Period {
            get {
                return this.PeriodField;
            }
            set {
                this.PeriodField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PeriodUnit {
            get {
                return this.PeriodUnitField;
            }
            set {
                this.PeriodUnitField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int PlotInterval {
            get {
                return this.PlotIntervalField;
            }
            set {
                this.PlotIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ZenvoNor.UniversalConnector.ScaleSetting[] ScaleSettings {
            get {
                return this.ScaleSettingsField;
            }
            set {
                this.ScaleSettingsField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                this.StartTimeField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Statistic {
            get {
                return this.StatisticField;
            }
            set {
                this.StatisticField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool ThresholdCheckBox {
            get {
                return this.ThresholdCheckBoxField;
            }
            set {
                this.ThresholdCheckBoxField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ThresholdSelect {
            get {
                return this.ThresholdSelectField;
            }
            set {
                this.ThresholdSelectField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int UpdateInterval {
            get {
                return this.UpdateIntervalField;
            }
            set {
                this.UpdateIntervalField = value;
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double UpperLimit {
            get {
                return this.UpperLimitField;
            }
            set {
                this.UpperLimitField = value;
            }
        }
    }
}
