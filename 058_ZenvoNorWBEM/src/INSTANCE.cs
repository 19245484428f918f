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
    [XmlRootAttribute( Namespace = "", IsNullable = false )]
    public class INSTANCE
    {

        [XmlElementAttribute("QUALIFIER")]
        public QUALIFIER[] QUALIFIER;

        [XmlElementAttribute("PROPERTY", typeof(PROPERTY))]
        [XmlElementAttribute("PROPERTY.ARRAY", typeof(PROPERTYARRAY))]
        [XmlElementAttribute("PROPERTY.REFERENCE", typeof(PROPERTYREFERENCE))]
        public object[] Items;

        [XmlAttributeAttribute()]
        public string CLASSNAME;

        [XmlAttributeAttribute(Form = System.Xml.Schema.XmlSchemaForm.Qualified, Namespace="http://www.w3.org/XML/1998/namespace")]
        public string lang;

        [XmlIgnore()]
        public INSTANCENAME _InstanceName;

        [XmlIgnore()]
        public CLASSNAME _ClassName { get { return new CLASSNAME( this.CLASSNAME ); } }

        [XmlIgnore()]
        public PropertyList _Properties { get { return new PropertyList( this.Items ); } }

        public INSTANCE(){}

        public INSTANCE( string name )
        {
            this.CLASSNAME = name;
        }

    }
}
