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
    [XmlRootAttribute("PARAMETER.REFERENCE", Namespace="", IsNullable=false)]
    public class PARAMETERREFERENCE : ICimParameter
    {

        [XmlElementAttribute("QUALIFIER")]
        public QUALIFIER[] QUALIFIER;

        [XmlAttributeAttribute()]
        public string NAME;

        [XmlAttributeAttribute()]
        public string REFERENCECLASS;

        #region ICimParameter メンバ

        [XmlIgnore()] public string _Name { get { return NAME; } }
        [XmlIgnore()] public QualifierList _Qualifiers { get { return this.QUALIFIER == null ? new QualifierList() : new QualifierList( this.QUALIFIER ); } }

        #endregion

    }
}
