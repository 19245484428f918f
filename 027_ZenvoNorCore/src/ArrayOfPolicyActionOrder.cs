using System;
using System.Xml.Serialization;

namespace ZenvoNor.Core
{
/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
public class ArrayOfPolicyActionOrder
{

    private PolicyActionOrderXml[] policyActionOrderXmlField;

    private string policyActionOrderXmlVersionField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("PolicyActionOrderXml")]
    public PolicyActionOrderXml[] PolicyActionOrderXml
    {
        get
        {
            return this.policyActionOrderXmlField;
        }
        set
        {
            this.policyActionOrderXmlField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string PolicyActionOrderXmlVersion
    {
        get
        {
            return this.policyActionOrderXmlVersionField;
        }
        set
        {
            this.policyActionOrderXmlVersionField = value;
        }
    }
}
}
