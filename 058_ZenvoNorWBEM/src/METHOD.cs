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
    public class METHOD : ICimItem
    {

        [XmlElementAttribute("QUALIFIER")]
        public QUALIFIER[] QUALIFIER;

        [XmlElementAttribute("PARAMETER", typeof(PARAMETER))]
        [XmlElementAttribute("PARAMETER.ARRAY", typeof(PARAMETERARRAY))]
        [XmlElementAttribute("PARAMETER.REFARRAY", typeof(PARAMETERREFARRAY))]
        [XmlElementAttribute("PARAMETER.REFERENCE", typeof(PARAMETERREFERENCE))]
        public object[] Items;

        [XmlAttributeAttribute()]
        public string NAME;

        [XmlAttributeAttribute()]
        public METHODTYPE TYPE;

        [XmlIgnore()]
        public bool TYPESpecified;

        [XmlAttributeAttribute()]
        public string CLASSORIGIN;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(METHODPROPAGATED.@false)]
        public METHODPROPAGATED PROPAGATED;

        public METHOD()
        {
            this.PROPAGATED = METHODPROPAGATED.@false;
        }
        #region ICimItem メンバ

        [XmlIgnore()] public string _Name { get { return this.NAME; } }
        [XmlIgnore()] public QualifierList _Qualifiers { get { return this.QUALIFIER == null ? new QualifierList() : new QualifierList( this.QUALIFIER ); } }
        [XmlIgnore()] public ParameterList _Parameters { get { return this.Items == null ? new ParameterList() : new ParameterList( this.Items ); } }
        #endregion

    }
}
