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
    [XmlRootAttribute("PROPERTY.REFERENCE", Namespace = "", IsNullable = false)]
    public class PROPERTYREFERENCE : ICimProperty, ICimItem
    {

        [XmlElementAttribute("QUALIFIER")]
        public QUALIFIER[] QUALIFIER;

        [XmlElementAttribute("VALUE.REFERENCE")]
        public VALUEREFERENCE VALUEREFERENCE;

        [XmlAttributeAttribute()]
        public string NAME;

        [XmlAttributeAttribute()]
        public string REFERENCECLASS;

        [XmlAttributeAttribute()]
        public string CLASSORIGIN;

        [XmlAttributeAttribute()]
        [DefaultValueAttribute(PROPERTYREFERENCEPROPAGATED.@false)]
        public PROPERTYREFERENCEPROPAGATED PROPAGATED;

        public PROPERTYREFERENCE()
        {
            this.PROPAGATED = PROPERTYREFERENCEPROPAGATED.@false;
        }

        #region ICimProperty メンバ

        [XmlIgnore()] public string _Name { get { return NAME; } }
        [XmlIgnore()] public string _Type { get { return "reference"; } }
        [XmlIgnore()] public string _Value { get { return this.VALUEREFERENCE == null ? "" : VALUEREFERENCE.ToString(); } }
        [XmlIgnore()] public QualifierList _Qualifiers { get { return this.QUALIFIER == null ? new QualifierList() : new QualifierList(this.QUALIFIER); } }
        [XmlIgnore()] public bool _IsKeyProperty {
            get
            {
                if( this.QUALIFIER == null ) return false;
                for( int i = 0; i < QUALIFIER.Length; i++ ) {
                    if( QUALIFIER[i].NAME == "Key"
                        && QUALIFIER[i].TYPE == QUALIFIERTYPE.boolean
                        && QUALIFIER[i].Item.ToString() == "true" ) {
                        return true;
                    }
                }
                return false;
            }
        }
        [XmlIgnore()] public bool _IsInstance { get { return false; } }

        #endregion

        public PROPERTYREFERENCE( string name, VALUEREFERENCE value )
        {
            this.NAME = name;
            this.VALUEREFERENCE = value;
        }

        public string ConvertToString()
        {
            return this._Value;
        }

        public bool Equals( INSTANCENAME name, System.StringComparison stringComp = System.StringComparison.CurrentCulture )
        {
            if( this.VALUEREFERENCE == null ) return false;
            return this.VALUEREFERENCE.Equals( name, stringComp );
        }
    }
}
