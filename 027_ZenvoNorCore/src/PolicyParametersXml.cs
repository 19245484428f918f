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
public class PolicyParametersXml
{

    private string elementIdField;

    private string identifierField;

    private string policyActionIdField;

    private int parameterIndexField;

    private int subIndexField;

    private string typeField;

    private string parameterField;

    private string descriptionField;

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
    public string PolicyActionId
    {
        get
        {
            return this.policyActionIdField;
        }
        set
        {
            this.policyActionIdField = value;
        }
    }

    /// <remarks/>
    public int ParameterIndex
    {
        get
        {
            return this.parameterIndexField;
        }
        set
        {
            this.parameterIndexField = value;
        }
    }

    /// <remarks/>
    public int SubIndex
    {
        get
        {
            return this.subIndexField;
        }
        set
        {
            this.subIndexField = value;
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
    public string Parameter
    {
        get
        {
            return this.parameterField;
        }
        set
        {
            this.parameterField = value;
        }
    }

    /// <remarks/>
    public string Description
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
