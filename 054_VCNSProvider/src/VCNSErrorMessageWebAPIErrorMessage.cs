using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class VCNSErrorMessageWebAPIErrorMessage
{
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string CultureInfo { get; set; }

    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value { get; set; }
}
