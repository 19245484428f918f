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
    [XmlRootAttribute("DECLGROUP.WITHNAME", Namespace = "", IsNullable = false)]
    public class DECLGROUPWITHNAME
    {
        [XmlArrayItemAttribute("NAMESPACE", IsNullable=false)]
        public NAMESPACE[] LOCALNAMESPACEPATH;
        public NAMESPACEPATH NAMESPACEPATH;
        [XmlElementAttribute("QUALIFIER.DECLARATION")]
        public QUALIFIERDECLARATION[] QUALIFIERDECLARATION;
        [XmlElementAttribute("VALUE.NAMEDOBJECT")]
        public VALUENAMEDOBJECT[] VALUENAMEDOBJECT;

        public DECLGROUPWITHNAME(){}
    }
}
