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
    [XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class KEYBINDING : ICimItem
    {
        [XmlAttributeAttribute()]
        public string NAME;

        [XmlElementAttribute("KEYVALUE", typeof(KEYVALUE))]
        [XmlElementAttribute("VALUE.REFERENCE", typeof(VALUEREFERENCE))]
        public object Item;

        public KEYBINDING(){}

        public KEYBINDING(string name, string value)
        {
            this.NAME = name;
            this.Item = new KEYVALUE( value );
        }

        public KEYBINDING( string name, INSTANCENAME value )
        {
            this.NAME = name;
            this.Item = new VALUEREFERENCE( value );
        }

        #region ICimItem メンバ

        [XmlIgnore()] public string _Name { get { return this.NAME; } }
        #endregion

        public override string ToString()
        {
            return string.Format( "{0}=\"{1}\"", this.NAME, this.Item );
        }

    }
}
