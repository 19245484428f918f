namespace ZenvoNor.UniversalConnector {
    // The role/privilege description file classes that RoleUtility.GetRoleCultureInfo reads
    // (ResourceRole.xml); RoleXmlName beside it is the name entry of the same schema.

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class ArraysOfRoleXml {

        private RoleXml[] roleXmlField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("RoleXml")]
        public RoleXml[] RoleXml {
            get {
                return this.roleXmlField;
            }
            set {
                this.roleXmlField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class RoleXml {

        private string keywordField;

        private RoleXmlName[] nameField;

        private RoleXmlCultureDescriptionXml[] cultureDescriptionXmlField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Keyword {
            get {
                return this.keywordField;
            }
            set {
                this.keywordField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Name")]
        public RoleXmlName[] Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CultureDescriptionXml")]
        public RoleXmlCultureDescriptionXml[] CultureDescriptionXml {
            get {
                return this.cultureDescriptionXmlField;
            }
            set {
                this.cultureDescriptionXmlField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class RoleXmlCultureDescriptionXml {

        private string cultureInfoField;

        private string valueField;

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CultureInfo {
            get {
                return this.cultureInfoField;
            }
            set {
                this.cultureInfoField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
