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
public class ArraysOfPolicyXml
{

    private PolicyXml[] policyXmlField;

    private PolicyActionOrderXml[] policyActionOrderXmlField;

    private ReplaceWordXml[] replaceWordXmlField;

    private string policyXmlVersionField;

    private string policyActionOrderXmlVersionField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("PolicyXml")]
    public PolicyXml[] PolicyXml
    {
        get
        {
            return this.policyXmlField;
        }
        set
        {
            this.policyXmlField = value;
        }
    }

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
    [System.Xml.Serialization.XmlElementAttribute("ReplaceWordXml")]
    public ReplaceWordXml[] ReplaceWordXml
    {
        get
        {
            return this.replaceWordXmlField;
        }
        set
        {
            this.replaceWordXmlField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string PolicyXmlVersion
    {
        get
        {
            return this.policyXmlVersionField;
        }
        set
        {
            this.policyXmlVersionField = value;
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
