using System;
using ZenvoNor.WBEM;

namespace ZenvoNor.Provider.NetvisorPro {

    using System.Xml.Serialization;

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute("VALUE.NULL", Namespace="", IsNullable=false)]
    public class VALUENULL {
    }

    [System.Serializable()]
    [System.CodeDom.Compiler.GeneratedCode("xsd", "2.0.50727.42")]
    [System.Diagnostics.DebuggerStepThrough()]
    [System.ComponentModel.DesignerCategory("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class LOCALNAMESPACEPATH {

        [System.Xml.Serialization.XmlElementAttribute("NAMESPACE")]
        public NAMESPACE[] NAMESPACE;

        public LOCALNAMESPACEPATH() {
        }

        public LOCALNAMESPACEPATH(NAMESPACE[] nameSpaces) {
            this.NAMESPACE = nameSpaces;
        }
    }
}
