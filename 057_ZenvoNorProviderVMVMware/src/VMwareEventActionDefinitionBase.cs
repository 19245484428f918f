namespace ZenvoNor.Provider.VM.VMware {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareEventConditionalActionDefinition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareEventTimerActionDefinition))]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareEventActionDefinition))]
    public class VMwareEventActionDefinitionBase {
        
        private string nameField;
        
        private NameValuePair[] paramField;
        
        private int orderField;
        
        /// <remarks/>
        public string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Param")]
        public NameValuePair[] Param {
            get {
                return this.paramField;
            }
            set {
                this.paramField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Order {
            get {
                return this.orderField;
            }
            set {
                this.orderField = value;
            }
        }
    }
}
