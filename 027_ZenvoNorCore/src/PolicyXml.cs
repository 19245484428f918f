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
public class PolicyXml
{

    private PolicyXmlName[] nameField;

    private string typeField;

    private CultureDescriptionXml[] cultureDescriptionXmlField;

    private PolicySettingXml[] policySettingXmlField;

    private ExtendParamsXml[] extendParamsXmlField;

    private string initialRegisteringField;

    private string addPolicyField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("name")]
    public PolicyXmlName[] name
    {
        get
        {
            return this.nameField;
        }
        set
        {
            this.nameField = value;
        }
    }

    /// <remarks/>
    public string type
    {
        get
        {
            return this.typeField;
        }
        set
        {
            this.typeField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("CultureDescriptionXml")]
    public CultureDescriptionXml[] CultureDescriptionXml
    {
        get
        {
            return this.cultureDescriptionXmlField;
        }
        set
        {
            this.cultureDescriptionXmlField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("PolicySettingXml")]
    public PolicySettingXml[] PolicySettingXml
    {
        get
        {
            return this.policySettingXmlField;
        }
        set
        {
            this.policySettingXmlField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("ExtendParamsXml")]
    public ExtendParamsXml[] ExtendParamsXml
    {
        get
        {
            return this.extendParamsXmlField;
        }
        set
        {
            this.extendParamsXmlField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string InitialRegistering
    {
        get
        {
            return this.initialRegisteringField;
        }
        set
        {
            this.initialRegisteringField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string AddPolicy
    {
        get
        {
            return this.addPolicyField;
        }
        set
        {
            this.addPolicyField = value;
        }
    }
}
}
