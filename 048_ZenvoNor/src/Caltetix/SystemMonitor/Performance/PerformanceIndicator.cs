/*
 * Describes a performance metric as a serializable data contract that pairs a numeric MetricId
 * with a display Title. It keeps unknown incoming elements in ExtensionData so that they survive a
 * round trip.
 */
namespace Caltetix.SystemMonitor.Performance {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.Runtime.Serialization.DataContractAttribute(Name="PerformanceIndicator", Namespace="http://schemas.datacontract.org/2004/07/Caltetix.SystemMonitor.Performance")]
    public class PerformanceIndicator : object, global::System.Runtime.Serialization.IExtensibleDataObject {
        
        private global::System.Runtime.Serialization.ExtensionDataObject extensionDataField;
        
        /// <summary>
        /// Defaults to 0 when the element is missing, and that cannot be told apart from a metric
        /// whose id really is 0.
        /// </summary>
        private int MetricIdField;
        
        private string TitleField;

        public global::System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get {
                return this.extensionDataField;
            }
            set {
                this.extensionDataField = value;
            }
        }

        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public int MetricId {
            get {
                return this.MetricIdField;
            }
            set {
                this.MetricIdField = value;
            }
        }

        /// <summary>
        /// The setter accepts null and stores the value as is, with no trimming or length check.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute()]
        public string Title {
            get {
                return this.TitleField;
            }
            set {
                this.TitleField = value;
            }
        }
    }
}
