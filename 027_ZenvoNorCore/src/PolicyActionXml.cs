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
public class PolicyActionXml
{

    private string elementIdField;

    private string identifierField;

    private string policySettingIdField;

    private string typeField;

    private string actionField;

    private int actionIndexField;

    private string conditionField;

    private string conditionLabelField;

    private PolicyActionXmlDescription[] descriptionField;

    /// <remarks/>
    public string ElementId
    {
        get
        {
            return this.elementIdField;
        }
        set
        {
            this.elementIdField = value;
        }
    }

    /// <remarks/>
    public string Identifier
    {
        get
        {
            return this.identifierField;
        }
        set
        {
            this.identifierField = value;
        }
    }

    /// <remarks/>
    public string PolicySettingId
    {
        get
        {
            return this.policySettingIdField;
        }
        set
        {
            this.policySettingIdField = value;
        }
    }

    /// <remarks/>
    public string Type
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
    public string Action
    {
        get
        {
            return this.actionField;
        }
        set
        {
            this.actionField = value;
        }
    }

    /// <remarks/>
    public int ActionIndex
    {
        get
        {
            return this.actionIndexField;
        }
        set
        {
            this.actionIndexField = value;
        }
    }

    /// <remarks/>
    public string Condition
    {
        get
        {
            return this.conditionField;
        }
        set
        {
            this.conditionField = value;
        }
    }

    /// <remarks/>
    public string ConditionLabel
    {
        get
        {
            return this.conditionLabelField;
        }
        set
        {
            this.conditionLabelField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("Description")]
    public PolicyActionXmlDescription[] Description
    {
        get
        {
            return this.descriptionField;
        }
        set
        {
            this.descriptionField = value;
        }
    }
}
}
