using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum KEYVALUETYPE
    {
        boolean,
        @string,
        char16,
        uint8,
        sint8,
        uint16,
        sint16,
        uint32,
        sint32,
        uint64,
        sint64,
        datetime,
        real32,
        real64,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum KEYVALUEVALUETYPE
    {
        @string,
        boolean,
        numeric,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum METHODPROPAGATED
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum METHODTYPE
    {
        boolean,
        @string,
        char16,
        uint8,
        sint8,
        uint16,
        sint16,
        uint32,
        sint32,
        uint64,
        sint64,
        datetime,
        real32,
        real64,
    }
}
