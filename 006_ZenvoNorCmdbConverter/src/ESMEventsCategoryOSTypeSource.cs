namespace ZenvoNor.CmdbConverter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ESMEventsCategoryOSTypeSource {
        
        private ESMEventsCategoryOSTypeSourceEvent[] eventField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlElementAttribute("Event")]
        public ESMEventsCategoryOSTypeSourceEvent[] Event {
            get {
                return this.eventField;
            }
            set {
                this.eventField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
