namespace ZenvoNor.UniversalConnector {
    // The role/privilege description file classes that RoleUtility.GetPrivilegeCultureInfo reads
    // (ResourcePrivilege.xml); PrivilegeXmlName beside it is the name entry of the same schema.

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class ArraysOfPrivilegeXml {

        private PrivilegeXml[] privilegeXmlField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PrivilegeXml")]
        public PrivilegeXml[] PrivilegeXml {
            get {
                return this.privilegeXmlField;
            }
            set {
                this.privilegeXmlField = value;
            }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PrivilegeXml {

        private string keywordField;

        private PrivilegeXmlName[] nameField;

        private PrivilegeXmlCultureDescriptionXml[] cultureDescriptionXmlField;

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
        public PrivilegeXmlName[] Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CultureDescriptionXml")]
        public PrivilegeXmlCultureDescriptionXml[] CultureDescriptionXml {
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
    public partial class PrivilegeXmlCultureDescriptionXml {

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
