// The element types of SuppressRules.xml that SuppressRules.cs refers to and the xsd output in the
// tree lacks, written from their callers in RegistryConvert (header as in ESMFilterRules.xml).
namespace ZenvoNor.CmdbConverter {
    using System.Xml.Serialization;

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class SuppressRulesHeader {

        private string titleField;

        private string dateField;

        private string renewalField;

        private decimal versionField;

        /// <remarks/>
        public string Title {
            get { return this.titleField; }
            set { this.titleField = value; }
        }

        /// <remarks/>
        public string Date {
            get { return this.dateField; }
            set { this.dateField = value; }
        }

        /// <remarks/>
        public string Renewal {
            get { return this.renewalField; }
            set { this.renewalField = value; }
        }

        /// <remarks/>
        public decimal Version {
            get { return this.versionField; }
            set { this.versionField = value; }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class SuppressRulesESMSuppressSourcesSource {

        private string nameField;

        /// <remarks/>
        public string Name {
            get { return this.nameField; }
            set { this.nameField = value; }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class SuppressRulesESMSuppressID {

        private ushort failureField;

        private ushort recoveryField;

        /// <remarks/>
        public ushort Failure {
            get { return this.failureField; }
            set { this.failureField = value; }
        }

        /// <remarks/>
        public ushort Recovery {
            get { return this.recoveryField; }
            set { this.recoveryField = value; }
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class SuppressRulesVMSuppressVMID {

        private uint failureField;

        private uint recoveryField;

        /// <remarks/>
        public uint Failure {
            get { return this.failureField; }
            set { this.failureField = value; }
        }

        /// <remarks/>
        public uint Recovery {
            get { return this.recoveryField; }
            set { this.recoveryField = value; }
        }
    }
}
