using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{

    [GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class KEYVALUE
    {
        [XmlAttributeAttribute()]
        [DefaultValueAttribute( KEYVALUEVALUETYPE.@string )]
        public KEYVALUEVALUETYPE VALUETYPE;

        [XmlAttributeAttribute()]
        public KEYVALUETYPE TYPE;

        [XmlIgnore()]
        public bool TYPESpecified;

        [XmlTextAttribute()]
        public string Value;

        public KEYVALUE()
        {
            this.VALUETYPE = KEYVALUEVALUETYPE.@string;
        }
        public KEYVALUE( string value )
        {
            this.VALUETYPE = KEYVALUEVALUETYPE.@string;
            this.Value = value;
        }

        public override string ToString()
        {
            return this.Value;
        }
    }
}
