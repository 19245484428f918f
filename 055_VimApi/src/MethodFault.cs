namespace VimApi {
    using System.Xml.Serialization;

    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:vim25")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MethodFault {

        private LocalizedMethodFault faultCauseField;

        private LocalizableMessage[] faultMessageField;

        /// <remarks/>
        public LocalizedMethodFault faultCause {
            get {
                return this.faultCauseField;
            }
            set {
                this.faultCauseField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("faultMessage")]
        public LocalizableMessage[] faultMessage {
            get {
                return this.faultMessageField;
            }
            set {
                this.faultMessageField = value;
            }
        }
    }
}
