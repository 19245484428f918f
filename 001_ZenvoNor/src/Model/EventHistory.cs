namespace ZenvoNor.Model {
    /// ----------------------------------------------------------------------<summary>
    /// EventHistory
    /// </summary>
    /// ----------------------------------------------------------------------
    [System.Runtime.Serialization.KnownTypeAttribute(typeof(ZenvoNor.UniversalConnector.JobDetail))]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="EventHistory", Namespace="http://schemas.datacontract.org/2004/07/ZenvoNor.Model")]
    public class EventHistory : ModelBase {
        
        private System.DateTime AcceptDateField;
        
        private int AlertTypeField;
        
        private string CertificationNumberField;
        
        private bool ConfirmedField;
        
        private string DetailIdField;
        
        private EventCategory EventCategoryField;
        
        private int EventIndexField;
        
        private string EventNumberField;
        
        private EventHistoryNumberType EventTypeField;
        
        private System.Guid IdentifierField;
        
        private int JobIndexNumberField;

        private string JobNumberField;
        
        private EventHistorySituation JobStatusField;
        
        private int JobSubIndexNumberField;
        
        private System.DateTime JobUpdateDateField;
        
        private string MessageField;
        
        private System.DateTime OccurredDateField;
        
        private string OwningNameField;
        
        private string ProviderIdField;
        
        private string ProviderNameField;
        
        private EventHistoryProviderIdType ProviderTypeField;
        
        private int ResultedField;
        
        private string RoleKeyField;
        
        private int SeverityField;
        
        private string SituationField;
        
        private System.Net.IPAddress TargetIPAddressField;
        
        private System.Guid TargetIdField;
        
        private string TargetInformationField;
        
        private ElementType TargetTypeField;

        private System.Guid UuidField;

        /// ----------------------------------------------------------------------<summary>
        /// AcceptDate properties
        ///  Event recognition date and time
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime AcceptDate {
            get {
                return this.AcceptDateField;
            }
            set {
                this.AcceptDateField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// AlertType properties
        ///  Alert
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int AlertType {
            get {
                return this.AlertTypeField;
            }
            set {
                this.AlertTypeField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// CertificationNumber properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CertificationNumber {
            get {
                return this.CertificationNumberField;
            }
            set {
                this.CertificationNumberField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Confirmed properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Confirmed {
            get {
                return this.ConfirmedField;
            }
            set {
                this.ConfirmedField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// DetailId properties
        ///  Management of the detailed individual.
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string DetailId {
            get {
                return this.DetailIdField;
            }
            set {
                this.DetailIdField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// EventCategory properties
        ///  Classification to hang on an event.
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EventCategory EventCategory {
            get {
                return this.EventCategoryField;
            }
            set {
                this.EventCategoryField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// EventIndex properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int EventIndex {
            get {
                return this.EventIndexField;
            }
            set {
                this.EventIndexField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// EventNumber properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string EventNumber {
            get {
                return this.EventNumberField;
            }
            set {
                this.EventNumberField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// EventHistoryNumberType properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EventHistoryNumberType EventType {
            get {
                return this.EventTypeField;
            }
            set {
                this.EventTypeField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Identifier properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Identifier {
            get {
                return this.IdentifierField;
            }
            set {
                this.IdentifierField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// JobIndexNumber properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int JobIndexNumber {
            get {
                return this.JobIndexNumberField;
            }
            set {
                this.JobIndexNumberField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// JobNumber properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string JobNumber {
            get {
                return this.JobNumberField;
            }
            set {
                this.JobNumberField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// JobStatus properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EventHistorySituation JobStatus {
            get {
                return this.JobStatusField;
            }
            set {
                this.JobStatusField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// JobSubIndexNumber properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int JobSubIndexNumber {
            get {
                return this.JobSubIndexNumberField;
            }
            set {
                this.JobSubIndexNumberField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// JobUpdateDate properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime JobUpdateDate {
            get {
                return this.JobUpdateDateField;
            }
            set {
                this.JobUpdateDateField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Message properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Message {
            get {
                return this.MessageField;
            }
            set {
                this.MessageField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// OccurredDate properties
        ///  Event occurrence date and time
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.DateTime OccurredDate {
            get {
                return this.OccurredDateField;
            }
            set {
                this.OccurredDateField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// OwningName properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OwningName {
            get {
                return this.OwningNameField;
            }
            set {
                this.OwningNameField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// ProviderId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProviderId {
            get {
                return this.ProviderIdField;
            }
            set {
                this.ProviderIdField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// ProviderName properties
        ///  Name of event origination provider
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProviderName {
            get {
                return this.ProviderNameField;
            }
            set {
                this.ProviderNameField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// ProviderType properties
        ///  Event origination provider
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public EventHistoryProviderIdType ProviderType {
            get {
                return this.ProviderTypeField;
            }
            set {
                this.ProviderTypeField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Resulted properties
        ///  Execution result code
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Resulted {
            get {
                return this.ResultedField;
            }
            set {
                this.ResultedField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// RoleKey properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RoleKey {
            get {
                return this.RoleKeyField;
            }
            set {
                this.RoleKeyField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Severity properties
        ///  Event severity
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Severity {
            get {
                return this.SeverityField;
            }
            set {
                this.SeverityField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Situation properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Situation {
            get {
                return this.SituationField;
            }
            set {
                this.SituationField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// TargetIPAddress properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Net.IPAddress TargetIPAddress {
            get {
                return this.TargetIPAddressField;
            }
            set {
                this.TargetIPAddressField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// TargetId properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid TargetId {
            get {
                return this.TargetIdField;
            }
            set {
                this.TargetIdField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// TargetInformation properties
        ///  Information element (CPU/Memory/Disk etc.)
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string TargetInformation {
            get {
                return this.TargetInformationField;
            }
            set {
                this.TargetInformationField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// TargetType properties
        ///  target information type
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ElementType TargetType {
            get {
                return this.TargetTypeField;
            }
            set {
                this.TargetTypeField = value;
            }
        }

        /// ----------------------------------------------------------------------<summary>
        /// Uuid properties
        /// </summary>
        /// ----------------------------------------------------------------------
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Guid Uuid {
            get {
                return this.UuidField;
            }
            set {
                this.UuidField = value;
            }
        }
    }
}
