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
public class PolicyActionOrderXml
{

    private PolicyActionXml policyActionXmlField;

    private PolicyParametersXml[] parametersField;

    /// <remarks/>
    public PolicyActionXml PolicyActionXml
    {
        get
        {
            return this.policyActionXmlField;
        }
        set
        {
            this.policyActionXmlField = value;
        }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlArrayItemAttribute("PolicyParametersXml", IsNullable=false)]
    public PolicyParametersXml[] Parameters
    {
        get
        {
            return this.parametersField;
        }
        set
        {
            this.parametersField = value;
        }
    }
}
}
