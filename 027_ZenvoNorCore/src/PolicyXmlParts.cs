using System;
using System.Xml.Serialization;

namespace ZenvoNor.Core
{
    /// <summary>Description of a policy action in one culture (PolicyActionXml.Description).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PolicyActionXmlDescription
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CultureInfo { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }

    /// <summary>Description of a policy setting's action order in one culture (PolicySettingXml.ActionOrderDescription).</summary>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PolicySettingXmlActionOrderDescription
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CultureInfo { get; set; }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value { get; set; }
    }

    /// <summary>One extended parameter (key and value) of a policy or policy setting.</summary>
    [System.SerializableAttribute()]
    public class ExtendParamsXml
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string key { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string value { get; set; }
    }

    /// <summary>A word of the standard policies replaced by another when the CMDB is maintained.</summary>
    [System.SerializableAttribute()]
    public class ReplaceWordXml
    {
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Before { get; set; }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string After { get; set; }
    }
}
