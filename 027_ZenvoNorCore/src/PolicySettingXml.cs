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
public class PolicySettingXml
{

    private CultureDescriptionXml[] cultureDescriptionXmlField;

    private PolicySettingXmlActionOrderDescription[] actionOrderDescriptionField;

    private string providerIdField;

    private string eventIdField;

    private bool invalidFlagField;

    private ExtendParamsXml[] extendParamsXmlField;

    private PolicyActionOrderXml[] policyActionOrderXmlField;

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
    [System.Xml.Serialization.XmlElementAttribute("ActionOrderDescription")]
    public PolicySettingXmlActionOrderDescription[] ActionOrderDescription
    {
        get
        {
            return this.actionOrderDescriptionField;
        }
        set
        {
            this.actionOrderDescriptionField = value;
        }
    }

    /// <remarks/>
    public string ProviderId
    {
        get
        {
            return this.providerIdField;
        }
        set
        {
            this.providerIdField = value;
        }
    }

    /// <remarks/>
    public string EventId
    {
        get
        {
            return this.eventIdField;
        }
        set
        {
            this.eventIdField = value;
        }
    }

    /// <remarks/>
    public bool InvalidFlag
    {
        get
        {
            return this.invalidFlagField;
        }
        set
        {
            this.invalidFlagField = value;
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
}
}
