/*
 * Describes a performance query as a serializable data contract. It names which indicators, node
 * paths and statistics to cover and the monitor type, starting at StartTime, with Period and
 * Interval as its time spans. All properties store and return their values without checks, and
 * ExtensionData keeps unrecognised incoming elements for round trips. The fields mirror
 * PerformanceDataSeries, except that indicators, node paths and statistics are arrays here, while
 * a series holds one value of each.
 */
namespace Caltetix.SystemMonitor.Performance {
    
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="QuerySpec", Namespace="http://schemas.datacontract.org/2004/07/Caltetix.SystemMonitor.Performance")]
    public class QuerySpec : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Arrays are kept by reference and may be null, either because a caller never set them or
        /// because the element was absent from the serialized data.
        /// </summary>
        private string[] IndicatorsField;
        
        private System.TimeSpan IntervalField;
        
        private string[] PVMNodePathsField;
        
        private System.TimeSpan PeriodField;
        
        private System.DateTime StartTimeField;
        
        /// <summary>
        /// Holds several modes for one query, unlike the single Statistic of a series.
        /// </summary>
        private StatisticalMode[] StatisticsField;
        
        private MonitorType TypeField;

        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string[] Indicators {
            get {
                return this.IndicatorsField;
            }
            set {
                this.IndicatorsField = value;
            }
        }

        /// <summary>
        /// Interval and Period default to TimeSpan.Zero and StartTime to DateTime.MinValue. Nothing
        /// here checks that either span is positive or that Interval is smaller than Period.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan Interval {
            get {
                return this.IntervalField;
            }
            set {
                this.IntervalField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string[] PVMNodePaths {
            get {
                return this.PVMNodePathsField;
            }
            set {
                this.PVMNodePathsField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.TimeSpan Period {
            get {
                return this.PeriodField;
            }
            set {
                this.PeriodField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime StartTime {
            get {
                return this.StartTimeField;
            }
            set {
                this.StartTimeField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public StatisticalMode[] Statistics {
            get {
                return this.StatisticsField;
            }
            set {
                this.StatisticsField = value;
            }
        }

        /// <summary>
        /// Written last, because members without an Order go in ordinal name order and Type
        /// therefore follows Statistics.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public MonitorType Type {
            get {
                return this.TypeField;
            }
            set {
                this.TypeField = value;
            }
        }
    }
}
