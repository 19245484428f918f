namespace VimApi {
    using System.Diagnostics;
    using System.Xml.Serialization;
    using System;
    using System.Web.Services.Protocols;
    using System.ComponentModel;
    using System.Web.Services;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public partial class AlarmInfo : AlarmSpec {
        
        private string keyField;
        
        private ManagedObjectReference alarmField;
        
        private ManagedObjectReference entityField;
        
        private System.DateTime lastModifiedTimeField;
        
        private string lastModifiedUserField;
        
        private int creationEventIdField;
        
        public string key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public ManagedObjectReference alarm {
            get {
                return this.alarmField;
            }
            set {
                this.alarmField = value;
            }
        }
        
        public ManagedObjectReference entity {
            get {
                return this.entityField;
            }
            set {
                this.entityField = value;
            }
        }
        
        public System.DateTime lastModifiedTime {
            get {
                return this.lastModifiedTimeField;
            }
            set {
                this.lastModifiedTimeField = value;
            }
        }
        
        public string lastModifiedUser {
            get {
                return this.lastModifiedUserField;
            }
            set {
                this.lastModifiedUserField = value;
            }
        }
        
        public int creationEventId {
            get {
                return this.creationEventIdField;
            }
            set {
                this.creationEventIdField = value;
            }
        }
    }
}
