using System.Xml.Serialization;

/// <remarks/>
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
public class VCNSErrorMessage
{
    [System.Xml.Serialization.XmlElementAttribute("WebAPIError", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
    public VCNSErrorMessageWebAPIError[] Items { get; set; }
}
