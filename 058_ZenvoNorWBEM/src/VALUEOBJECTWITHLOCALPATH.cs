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
    [XmlRootAttribute("VALUE.OBJECTWITHLOCALPATH", Namespace = "", IsNullable = false)]
    public class VALUEOBJECTWITHLOCALPATH
    {
        [XmlElementAttribute("CLASS", typeof(CLASS))]
        [XmlElementAttribute("INSTANCE", typeof(INSTANCE))]
        [XmlElementAttribute("LOCALCLASSPATH", typeof(LOCALCLASSPATH))]
        [XmlElementAttribute("LOCALINSTANCEPATH", typeof(LOCALINSTANCEPATH))]
        public object[] Items;

        public VALUEOBJECTWITHLOCALPATH()
        {
        }
    }
}
