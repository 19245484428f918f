namespace ZenvoNor.CmdbConverter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ESMEventsCategoryOSType {
        
        private ESMEventsCategoryOSTypeSource[] sourceField;
        
        private string[] textField;
        
        private byte valueField;
        
        [System.Xml.Serialization.XmlElementAttribute("Source")]
        public ESMEventsCategoryOSTypeSource[] Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
        
        [System.Xml.Serialization.XmlTextAttribute()]
        public string[] Text {
            get {
                return this.textField;
            }
            set {
                this.textField = value;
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
