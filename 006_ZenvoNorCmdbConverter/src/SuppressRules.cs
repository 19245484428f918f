namespace ZenvoNor.CmdbConverter {
    using System.Xml.Serialization;
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class SuppressRules {
        
        private SuppressRulesHeader headerField;
        
        private SuppressRulesESMSuppress[] eSMDataField;

        private SuppressRulesVMSuppress[] vMDataField;
        
        /// <remarks/>
        public SuppressRulesHeader Header {
            get {
                return this.headerField;
            }
            set {
                this.headerField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("ESMSuppress", IsNullable=false)]
        public SuppressRulesESMSuppress[] ESMData {
            get {
                return this.eSMDataField;
            }
            set {
                this.eSMDataField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("VMSuppress", IsNullable=false)]
        public SuppressRulesVMSuppress[] VMData
        {
            get {
                return this.vMDataField;
            }
            set {
                this.vMDataField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class SuppressRulesESMSuppress {
        
        private string suppressCategoryField;
        
        private byte categoryNoField;
        
        private SuppressRulesESMSuppressSources sourcesField;
        
        private SuppressRulesESMSuppressID iDField;
        
        private byte waitTimeField;
        
        private byte systemTypeField;
        
        private bool enableField;

        /// <remarks/>
        public string SuppressCategory {
            get {
                return this.suppressCategoryField;
            }
            set {
                this.suppressCategoryField = value;
            }
        }
        
        /// <remarks/>
        public byte CategoryNo {
            get {
                return this.categoryNoField;
            }
            set {
                this.categoryNoField = value;
            }
        }
        
        /// <remarks/>
        public SuppressRulesESMSuppressSources Sources {
            get {
                return this.sourcesField;
            }
            set {
                this.sourcesField = value;
            }
        }
        
        /// <remarks/>
        public SuppressRulesESMSuppressID ID {
            get {
                return this.iDField;
            }
            set {
                this.iDField = value;
            }
        }
        
        /// <remarks/>
        public byte WaitTime {
            get {
                return this.waitTimeField;
            }
            set {
                this.waitTimeField = value;
            }
        }
        
        /// <remarks/>
        public byte SystemType {
            get {
                return this.systemTypeField;
            }
            set {
                this.systemTypeField = value;
            }
        }
        
        /// <remarks/>
        public bool Enable {
            get {
                return this.enableField;
            }
            set {
                this.enableField = value;
            }
        }
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class SuppressRulesESMSuppressSources {

        private SuppressRulesESMSuppressSourcesSource sourceField;

        /// <remarks/>
        public SuppressRulesESMSuppressSourcesSource Source {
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
    public partial class SuppressRulesVMSuppress {
        private string suppressCategoryField;
        private byte categoryNoField;
        private SuppressRulesVMSuppressSources sourcesField;
        private SuppressRulesVMSuppressVMID vMIDField;
        private byte waitTimeField;
        private byte systemTypeField;
        private bool enableField;

        /// <remarks/>
        public string SuppressCategory
        {
            get
            {
                return this.suppressCategoryField;
            }
            set
            {
                this.suppressCategoryField = value;
            }
        }

        /// <remarks/>
        public byte CategoryNo
        {
            get
            {
                return this.categoryNoField;
            }
            set
            {
                this.categoryNoField = value;
            }
        }

        /// <remarks/>
        public SuppressRulesVMSuppressSources Sources
        {
            get
            {
                return this.sourcesField;
            }
            set
            {
                this.sourcesField = value;
            }
        }

        /// <remarks/>
        public SuppressRulesVMSuppressVMID VMID
        {
            get
            {
                return this.vMIDField;
            }
            set
            {
                this.vMIDField = value;
            }
        }

        /// <remarks/>
        public byte WaitTime
        {
            get
            {
                return this.waitTimeField;
            }
            set
            {
                this.waitTimeField = value;
            }
        }

        /// <remarks/>
        public byte SystemType
        {
            get
            {
                return this.systemTypeField;
            }
            set
            {
                this.systemTypeField = value;
            }
        }

        /// <remarks/>
        public bool Enable
        {
            get
            {
                return this.enableField;
            }
            set
            {
                this.enableField = value;
            }
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class SuppressRulesVMSuppressSources {
        private SuppressRulesVMSuppressSourcesSource sourceField;

        /// <remarks/>
        public SuppressRulesVMSuppressSourcesSource Source {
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
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public partial class SuppressRulesVMSuppressSourcesSource
    {
        private string nameField;
        /// <remarks/>
        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }
    }
}
