namespace VimApi {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public partial class AccountUpdatedEvent : HostEvent {
        
        private HostAccountSpec specField;
        
        private bool groupField;
        
        /// <remarks/>
        public HostAccountSpec spec {
            get {
                return this.specField;
            }
            set {
                this.specField = value;
            }
        }
        
        /// <remarks/>
        public bool group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public partial class AccountRemovedEvent : HostEvent {
        
        private string accountField;
        
        private bool groupField;
        
        /// <remarks/>
        public string account {
            get {
                return this.accountField;
            }
            set {
                this.accountField = value;
            }
        }
        
        /// <remarks/>
        public bool group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.SerializableAttribute()]
    public partial class AccountCreatedEvent : HostEvent {
        
        private HostAccountSpec specField;
        
        private bool groupField;
        
        /// <remarks/>
        public HostAccountSpec spec {
            get {
                return this.specField;
            }
            set {
                this.specField = value;
            }
        }
        
        /// <remarks/>
        public bool group {
            get {
                return this.groupField;
            }
            set {
                this.groupField = value;
            }
        }
    }
}
