namespace ZenvoNor.CmdbConverter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ESMEventsCategoryOSTypeSourceEvent {
        
        private string eventIDField;
        
        private ESMEventsCategoryOSTypeSourceEventTrapName[] trapNameField;
        
        public string EventID {
            get {
                return this.eventIDField;
            }
            set {
                this.eventIDField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("TrapName")]
        public ESMEventsCategoryOSTypeSourceEventTrapName[] TrapName {
            get {
                return this.trapNameField;
            }
            set {
                this.trapNameField = value;
            }
        }
    }
}
