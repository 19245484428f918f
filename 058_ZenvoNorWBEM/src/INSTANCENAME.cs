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
    public class INSTANCENAME : IModelPath
    {
        [XmlElementAttribute("KEYBINDING", typeof(KEYBINDING))]
        [XmlElementAttribute("KEYVALUE", typeof(KEYVALUE))]
        [XmlElementAttribute("VALUE.REFERENCE", typeof(VALUEREFERENCE))]
        public object[] Items;

        [XmlAttributeAttribute()]
        public string CLASSNAME;

        public INSTANCENAME(){}

        public INSTANCENAME( string instanceNameTag )
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer( typeof( ZenvoNor.WBEM.INSTANCENAME ) );
            ZenvoNor.WBEM.INSTANCENAME tmpInstance =  serializer.Deserialize(new System.IO.MemoryStream( System.Text.Encoding.UTF8.GetBytes( instanceNameTag ))) as ZenvoNor.WBEM.INSTANCENAME;
            CLASSNAME = tmpInstance.CLASSNAME;
            Items = tmpInstance.Items;
        }

        [XmlIgnore()] public KeyBindingList _KeyBindings { 
            get { 
                KeyBindingList list = new KeyBindingList();
                if ( this.Items == null ) return list;
                foreach ( object buff in this.Items ) {
                    if ( buff is KEYBINDING ) {
                        list.Add( (KEYBINDING)buff );
                    }
                }
                return list;
            }
        }

        public string ToXml()
        {
            System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer( typeof( INSTANCENAME ) );
            StringWriterUTF8 writerUTF8 = new StringWriterUTF8();
            serializer.Serialize( writerUTF8, this );
            return writerUTF8.ToString();
        }
        
        public override string ToString()
        {
            if ( null == Items ) {
                return this.CLASSNAME;
            }
            return string.Format( "{0}.{1}", this.CLASSNAME, string.Join( ",", this.Items ) );
        }

    }
}
