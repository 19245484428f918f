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
    public class CLASSNAME : IModelPath
    {
        [XmlAttributeAttribute()]
        public string NAME;

        public CLASSNAME() { }

        public CLASSNAME( string name )
        {
            this.NAME = name;
        }

        [XmlIgnore()] public string _Schema
        {
            get
            {
                int i = NAME.IndexOf('_');
                if ( 0 <= i ) return NAME.Substring( 0, i );
                return string.Empty;
            }
        }

        public override string ToString()
        {
            return this.NAME;
        }
    }
}
