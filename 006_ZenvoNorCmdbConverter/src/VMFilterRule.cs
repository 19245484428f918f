namespace ZenvoNor.CmdbConverter {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class VMFilterRule {
        
        private VMFilterRuleSources sourcesField;
        
        private string vMIDField;
        
        private VMFilterRuleCategory categoryField;
        
        private VMFilterRuleDescription descriptionField;
        
        private VMFilterRuleReport reportField;
        
        private bool reportEnableField;
        
        /// <remarks/>
        public VMFilterRuleSources Sources {
            get {
                return this.sourcesField;
            }
            set {
                this.sourcesField = value;
            }
        }
        
        /// <remarks/>
        public string VMID {
            get {
                return this.vMIDField;
            }
            set {
                this.vMIDField = value;
            }
        }
        
        /// <remarks/>
        public VMFilterRuleCategory Category {
            get {
                return this.categoryField;
            }
            set {
                this.categoryField = value;
            }
        }
        
        /// <remarks/>
        public VMFilterRuleDescription Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        /// <remarks/>
        public VMFilterRuleReport Report {
            get {
                return this.reportField;
            }
            set {
                this.reportField = value;
            }
        }
        
        /// <remarks/>
        public bool ReportEnable {
            get {
                return this.reportEnableField;
            }
            set {
                this.reportEnableField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class VMFilterRuleSources {
        
        private VMFilterRuleSourcesSource sourceField;
        
        /// <remarks/>
        public VMFilterRuleSourcesSource Source {
            get {
                return this.sourceField;
            }
            set {
                this.sourceField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class VMFilterRuleSourcesSource {
        
        private string nameField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class VMFilterRuleCategory {
        
        private string japaneseField;
        
        private string englishField;
        
        /// <remarks/>
        public string Japanese {
            get {
                return this.japaneseField;
            }
            set {
                this.japaneseField = value;
            }
        }
        
        /// <remarks/>
        public string English {
            get {
                return this.englishField;
            }
            set {
                this.englishField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class VMFilterRuleDescription {
        
        private string japaneseField;
        
        private string englishField;
        
        /// <remarks/>
        public string Japanese {
            get {
                return this.japaneseField;
            }
            set {
                this.japaneseField = value;
            }
        }
        
        /// <remarks/>
        public string English {
            get {
                return this.englishField;
            }
            set {
                this.englishField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class VMFilterRuleReport {
        
        private VMFilterRuleReportReportName reportNameField;
        
        private uint reportIDField;
        
        /// <remarks/>
        public VMFilterRuleReportReportName ReportName {
            get {
                return this.reportNameField;
            }
            set {
                this.reportNameField = value;
            }
        }
        
        /// <remarks/>
        public uint ReportID {
            get {
                return this.reportIDField;
            }
            set {
                this.reportIDField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class VMFilterRuleReportReportName {
        
        private string japaneseField;
        
        private string englishField;
        
        /// <remarks/>
        public string Japanese {
            get {
                return this.japaneseField;
            }
            set {
                this.japaneseField = value;
            }
        }
        
        /// <remarks/>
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
