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
    [XmlRootAttribute("DECLGROUP.WITHPATH", Namespace = "", IsNullable = false)]
    public class DECLGROUPWITHPATH
    {

        [XmlElementAttribute("VALUE.OBJECTWITHLOCALPATH", typeof(VALUEOBJECTWITHLOCALPATH))]
        [XmlElementAttribute("VALUE.OBJECTWITHPATH", typeof(VALUEOBJECTWITHPATH))]
        public object[] Items;

        public DECLGROUPWITHPATH(){}

    }

}
