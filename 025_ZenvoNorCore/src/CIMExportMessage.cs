#pragma warning disable 1591

using System;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{
    /// <summary>
    /// Export message elements of the CIM-XML DTD (DSP0201) that the indication listener receives
    /// and answers: SIMPLEEXPREQ (EXPMETHODCALL with its EXPPARAMVALUEs) and SIMPLEEXPRSP
    /// (EXPMETHODRESPONSE). MESSAGE (058) names them among its items.
    /// </summary>
    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class SIMPLEEXPREQ
    {
        public EXPMETHODCALL EXPMETHODCALL;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EXPMETHODCALL
    {
        [XmlElement("EXPPARAMVALUE")]
        public EXPPARAMVALUE[] EXPPARAMVALUE;

        [XmlAttribute()]
        public string NAME;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EXPPARAMVALUE
    {
        [XmlElement("INSTANCE", typeof(INSTANCE))]
        public object Item;

        [XmlAttribute()]
        public string NAME;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class SIMPLEEXPRSP
    {
        public EXPMETHODRESPONSE EXPMETHODRESPONSE;
    }

    [Serializable]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class EXPMETHODRESPONSE
    {
        [XmlElement("ERROR", typeof(ERROR))]
        [XmlElement("IRETURNVALUE", typeof(IRETURNVALUE))]
        public object Item;

        [XmlAttribute()]
        public string NAME;
    }
}
