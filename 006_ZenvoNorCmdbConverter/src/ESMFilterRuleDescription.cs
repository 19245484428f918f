namespace ZenvoNor.CmdbConverter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ESMFilterRuleDescription {
        
        private string japaneseField;
        
        private string englishField;
        
        public string Japanese {
            get {
                return this.japaneseField;
            }
            set {
                this.japaneseField = value;
            }
        }
        
        public string English {
            get {
                return this.englishField;
            }
            set {
                this.englishField = value;
            }
        }
    }
}
