using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{
    // Attribute value enumerations of the CIM-XML DTD (DSP0201), in the form xsd.exe gives them.

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIERTYPE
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
    public enum QUALIFIERPROPAGATED
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIEROVERRIDABLE
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIERTOSUBCLASS
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIERTOINSTANCE
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIERTRANSLATABLE
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIERDECLARATIONTYPE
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
    public enum QUALIFIERDECLARATIONISARRAY
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIERDECLARATIONOVERRIDABLE
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIERDECLARATIONTOSUBCLASS
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIERDECLARATIONTOINSTANCE
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum QUALIFIERDECLARATIONTRANSLATABLE
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum SCOPECLASS
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum SCOPEASSOCIATION
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum SCOPEREFERENCE
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum SCOPEPROPERTY
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum SCOPEMETHOD
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum SCOPEPARAMETER
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum SCOPEINDICATION
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum PROPERTYPROPAGATED
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum PROPERTYEmbeddedObject
    {
        @object,
        instance,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum PROPERTYTYPE
    {
        boolean,
        [XmlEnum("string")] string_,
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
    public enum PROPERTYARRAYTYPE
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
    public enum PROPERTYARRAYPROPAGATED
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum PROPERTYARRAYEmbeddedObject
    {
        @object,
        instance,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum PROPERTYREFERENCEPROPAGATED
    {
        @true,
        @false,
    }

    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum PARAMETERTYPE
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
    public enum PARAMETERARRAYTYPE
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
    public enum PARAMVALUEPARAMTYPE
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
        reference,
    }
}
