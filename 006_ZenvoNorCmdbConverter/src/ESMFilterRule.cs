namespace ZenvoNor.CmdbConverter {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ESMFilterRule {
        
        private ESMFilterRuleSource[] sourcesField;
        
        private uint idField;
        
        private ESMFilterRuleCategory categoryField;
        
        private ESMFilterRuleDescription descriptionField;
        
        private ESMFilterRuleReport reportField;
        
        private bool reportEnableField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("Source", IsNullable=false)]
        public ESMFilterRuleSource[] Sources {
            get {
                return this.sourcesField;
            }
            set {
                this.sourcesField = value;
            }
        }
        
        public uint ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
            }
        }
        
        public ESMFilterRuleCategory Category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        public ESMFilterRuleDescription Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public ESMFilterRuleReport Report {
            get {
                return this.reportField;
            }
            set {
                this.reportField = value;
            }
        }
        
        public bool ReportEnable {
            get {
                return this.reportEnableField;
            }
            set {
                this.reportEnableField = value;
            }
        }
    }
}
