namespace ZenvoNor.CmdbConverter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ESMEventsCategory {
        
        private ESMEventsCategoryOSType[] oSTypeField;
        
        private byte valueField;
        
        [System.Xml.Serialization.XmlElementAttribute("OSType")]
        public ESMEventsCategoryOSType[] OSType {
            get {
                return this.oSTypeField;
            }
            set {
                this.oSTypeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public byte value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
