using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
public class VCNSErrorMessageWebAPIError
{
    [System.Xml.Serialization.XmlElementAttribute("Message", Form = System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable = true)]
    public VCNSErrorMessageWebAPIErrorMessage[] Message { get; set; }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string Code { get; set; }
}
