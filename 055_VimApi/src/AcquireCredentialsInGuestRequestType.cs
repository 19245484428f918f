namespace VimApi {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    public class AcquireCredentialsInGuestRequestType {
        private ManagedObjectReference _thisField;
        private ManagedObjectReference vmField;
        private GuestAuthentication requestedAuthField;
        private long sessionIDField;
        private bool sessionIDFieldSpecified;
        public ManagedObjectReference _this {
            get {
                return this._thisField;
            }
            set {
                this._thisField = value;
            }
        }
        public ManagedObjectReference vm {
            get {
                return this.vmField;
            }
            set {
                this.vmField = value;
            }
        }
        public GuestAuthentication requestedAuth {
            get {
                return this.requestedAuthField;
            }
            set {
                this.requestedAuthField = value;
            }
        }
        public long sessionID {
            get {
                return this.sessionIDField;
            }
            set {
                this.sessionIDField = value;
            }
        }
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool sessionIDSpecified {
            get {
                return this.sessionIDFieldSpecified;
            }
            set {
                this.sessionIDFieldSpecified = value;
            }
        }
    }
}
