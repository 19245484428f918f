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
    [XmlRootAttribute("VALUE.REFERENCE", Namespace = "", IsNullable = false)]
    public class VALUEREFERENCE
    {

        [XmlElementAttribute("CLASSNAME", typeof(CLASSNAME))]
        [XmlElementAttribute("CLASSPATH", typeof(CLASSPATH))]
        [XmlElementAttribute("INSTANCENAME", typeof(INSTANCENAME))]
        [XmlElementAttribute("INSTANCEPATH", typeof(INSTANCEPATH))]
        [XmlElementAttribute("LOCALCLASSPATH", typeof(LOCALCLASSPATH))]
        [XmlElementAttribute("LOCALINSTANCEPATH", typeof(LOCALINSTANCEPATH))]
        public object Item;

        public VALUEREFERENCE(){}

        public VALUEREFERENCE( INSTANCENAME value )
        {
            this.Item = value;
        }

        public override string ToString()
        {
            return this.Item.ToString();
        }

        public static implicit operator string( VALUEREFERENCE reference )
        {
            return reference.ToString();
        }

        public bool Equals( INSTANCENAME name, System.StringComparison stringComp = System.StringComparison.CurrentCulture )
        {
            if ( Item == null ) return false;
            string instanceName = "";
            if ( Item is INSTANCENAME ) {
                instanceName = ((INSTANCENAME)Item).ToString();
            } else if ( Item is INSTANCEPATH ) {
                instanceName = ((INSTANCEPATH)Item).INSTANCENAME.ToString();
            } else if ( Item is LOCALINSTANCEPATH ) {
                instanceName = ((LOCALINSTANCEPATH)Item).INSTANCENAME.ToString();
            } else {
                return false;
            }
            return instanceName.Equals( name.ToString(), stringComp );
        }
    }
}
