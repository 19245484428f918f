using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ZenvoNor.WBEM
{

    [GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute("VALUE.OBJECTWITHPATH", Namespace = "", IsNullable = false)]
    public class VALUEOBJECTWITHPATH
    {

        [XmlElementAttribute("CLASS", typeof(CLASS))]
        [XmlElementAttribute("CLASSPATH", typeof(CLASSPATH))]
        [XmlElementAttribute("INSTANCE", typeof(INSTANCE))]
        [XmlElementAttribute("INSTANCEPATH", typeof(INSTANCEPATH))]
        public object[] Items;

        public VALUEOBJECTWITHPATH(){}

        [XmlIgnore()]
        public INSTANCEPATH _InstancePath
        {
            get
            {
                foreach ( object xml in this.Items ) {
                    if ( xml is INSTANCEPATH ) return (INSTANCEPATH)xml;
                }
                return  null;
            }
        }

        [XmlIgnore()]
        public INSTANCE _Instance
        {
            get
            {
                foreach ( object xml in this.Items ) {
                    if ( xml is INSTANCE ) return (INSTANCE)xml;
                }
                return null;
            }
        }
    }
}
