namespace VimApi {
    using System.Xml.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    [System.SerializableAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    public partial class AddDisksRequestType {
        
        private ManagedObjectReference _thisField;
        
        private HostScsiDisk[] diskField;
        
        public ManagedObjectReference _this {
            get {
                return this._thisField;
            }
            set {
                this._thisField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("disk")]
        public HostScsiDisk[] disk {
            get {
                return this.diskField;
            }
            set {
                this.diskField = value;
            }
        }
    }
}
