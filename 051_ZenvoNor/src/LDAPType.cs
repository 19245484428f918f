using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ZenvoNor
{
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    public enum LDAPType
    {
        [XmlEnum("0")]
        Item0 = 0,
        [XmlEnum("1")]
        Item1 = 1,
        // 053 server set: names of another version that the connector's operations read
        ActiveDirectory = 509,
    }
}
