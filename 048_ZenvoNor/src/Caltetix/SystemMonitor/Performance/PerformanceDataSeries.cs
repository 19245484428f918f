/*
 * Holds one series of performance readings as a serializable data contract. DataList carries the
 * values, while Indicator, PVMNodePath, Statistic, StartTime, Period and Interval describe what
 * was measured and over which time span. Every property is a plain get and set over a private
 * field with no checks, so null arrays, zero spans and default dates pass through unchanged.
 * ExtensionData keeps any elements the serializer read but does not recognise, so they survive a
 * read-then-write round trip.
 */
namespace Caltetix.SystemMonitor.Performance {
    using System.Runtime.Serialization;
    using System;
    
    
    /// <summary>
    /// A series of performance data.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="PerformanceDataSeries", Namespace="http://schemas.datacontract.org/2004/07/Caltetix.SystemMonitor.Performance")]
    public class PerformanceDataSeries : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// DataContractSerializer fills this during deserialization with members this type does not
        /// declare. It is not a DataMember itself; it is written back only through the
        /// IExtensibleDataObject mechanism.
        /// </summary>
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// The array is stored by reference: the getter hands out the same instance the setter
        /// received, so a caller that changes elements changes this object's contents.
        /// </summary>
        private PerformanceData[] DataListField;
        
        private string IndicatorField;
        
        private System.TimeSpan IntervalField;
        
        private string PVMNodePathField;
        
        private System.TimeSpan PeriodField;
        
        private System.DateTime StartTimeField;
        
        /// <summary>
        /// Takes the enum's zero value when the element is absent from the incoming data.
        /// </summary>
        private StatisticalMode StatisticField;

        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        /// <summary>
        /// With no Order set, data members are written in ordinal name order: DataList, Indicator,
        /// Interval, PVMNodePath, Period, StartTime, Statistic. Renaming a property therefore
        /// changes both its element name and its position.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public PerformanceData[] DataList {
            get {
                return this.DataListField;
            }
            set {
                this.DataListField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Indicator {
            get {
                return this.IndicatorField;
            }
            set {
                this.IndicatorField = value;
            }
        }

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
        public string PVMNodePath {
            get {
                return this.PVMNodePathField;
            }
            set {
                this.PVMNodePathField = value;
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

        /// <summary>
        /// StartTime defaults to DateTime.MinValue when it is not supplied, and Period and Interval
        /// default to TimeSpan.Zero.
        /// </summary>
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
        public StatisticalMode Statistic {
            get {
                return this.StatisticField;
            }
            set {
                this.StatisticField = value;
            }
        }
    }
}
