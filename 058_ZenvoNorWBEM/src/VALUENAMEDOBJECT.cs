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
    [XmlRootAttribute("VALUE.NAMEDOBJECT", Namespace = "", IsNullable = false)]
    public class VALUENAMEDOBJECT
    {

        [XmlElementAttribute("CLASS", typeof(CLASS))]
        [XmlElementAttribute("INSTANCE", typeof(INSTANCE))]
        [XmlElementAttribute("INSTANCENAME", typeof(INSTANCENAME))]
        public object[] Items;

        public VALUENAMEDOBJECT(){}
    }
}
