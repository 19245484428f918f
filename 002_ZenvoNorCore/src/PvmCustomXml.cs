namespace ZenvoNor.Core {
    using System.Xml.Serialization;


    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public partial class PvmCustomXml {
        
        private string versionField;
        
        private string cacheTimeField;
        
        private PvmCustomXmlNotification[] notificationField;
        
        private PvmCustomXmlMetaData[] metaDataField;
        
        public string Version {
            get {
                return this.versionField;
            }
            set {
                this.versionField = value;
            }
        }
        
        public string CacheTime {
            get {
                return this.cacheTimeField;
            }
            set {
                this.cacheTimeField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("Notification")]
        public PvmCustomXmlNotification[] Notification {
            get {
                return this.notificationField;
            }
            set {
                this.notificationField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MetaData")]
        public PvmCustomXmlMetaData[] MetaData {
            get {
                return this.metaDataField;
            }
            set {
                this.metaDataField = value;
            }
        }
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PvmCustomXmlNotification {
        
        private string typeField;

        private string[] typeDataField;

        private string descriptionField;
        
        private PvmCustomXmlNotificationNotificationSetting[] dataField;
        
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("TypeData")]
        public string[] TypeData {
            get {
                return this.typeDataField;
            }
            set {
                this.typeDataField = value;
            }
        }

        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("NotificationSetting", IsNullable=false)]
        public PvmCustomXmlNotificationNotificationSetting[] data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PvmCustomXmlNotificationNotificationSetting {
        
        private string caseField;
        
        private string descriptionField;
        
        private bool eSMAlertField;
        
        private string eventlogIdField;
        
        private PvmCustomXmlNotificationNotificationSettingEventlogBody[] eventlogBodyField;
        
        private string[] eventlogBodyItemsField;
        
        private bool sendMailField;
        
        private bool sendMailFieldSpecified;
        
        private string mailCharCodeField;

        private string sMTPServerField;
        
        private string mailToField;
        
        private string mailCcField;
        
        private string mailFromField;
        
        private PvmCustomXmlNotificationNotificationSettingMailSubject[] mailSubjectField;
        
        private PvmCustomXmlNotificationNotificationSettingMailBody[] mailBodyField;
        
        private string[] mailBodyItemsField;
        
        public string Case {
            get {
                return this.caseField;
            }
            set {
                this.caseField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public bool ESMAlert {
            get {
                return this.eSMAlertField;
            }
            set {
                this.eSMAlertField = value;
            }
        }
        
        public string EventlogId {
            get {
                return this.eventlogIdField;
            }
            set {
                this.eventlogIdField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("EventlogBody")]
        public PvmCustomXmlNotificationNotificationSettingEventlogBody[] EventlogBody {
            get {
                return this.eventlogBodyField;
            }
            set {
                this.eventlogBodyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("BodyItem", IsNullable=false)]
        public string[] EventlogBodyItems {
            get {
                return this.eventlogBodyItemsField;
            }
            set {
                this.eventlogBodyItemsField = value;
            }
        }
        
        public bool SendMail {
            get {
                return this.sendMailField;
            }
            set {
                this.sendMailField = value;
            }
        }
        
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool SendMailSpecified {
            get {
                return this.sendMailFieldSpecified;
            }
            set {
                this.sendMailFieldSpecified = value;
            }
        }
        
        public string MailCharCode {
            get {
                return this.mailCharCodeField;
            }
            set {
                this.mailCharCodeField = value;
            }
        }

        public string SMTPServer {
            get {
                return this.sMTPServerField;
            }
            set {
                this.sMTPServerField = value;
            }
        }
        
        public string MailTo {
            get {
                return this.mailToField;
            }
            set {
                this.mailToField = value;
            }
        }
        
        public string MailCc {
            get {
                return this.mailCcField;
            }
            set {
                this.mailCcField = value;
            }
        }
        
        public string MailFrom {
            get {
                return this.mailFromField;
            }
            set {
                this.mailFromField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MailSubject")]
        public PvmCustomXmlNotificationNotificationSettingMailSubject[] MailSubject {
            get {
                return this.mailSubjectField;
            }
            set {
                this.mailSubjectField = value;
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute("MailBody")]
        public PvmCustomXmlNotificationNotificationSettingMailBody[] MailBody {
            get {
                return this.mailBodyField;
            }
            set {
                this.mailBodyField = value;
            }
        }
        
        [System.Xml.Serialization.XmlArrayItemAttribute("BodyItem", IsNullable=false)]
        public string[] MailBodyItems {
            get {
                return this.mailBodyItemsField;
            }
            set {
                this.mailBodyItemsField = value;
            }
        }
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PvmCustomXmlNotificationNotificationSettingEventlogBody {
        
        private string cultureInfoField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CultureInfo {
            get {
                return this.cultureInfoField;
            }
            set {
                this.cultureInfoField = value;
            }
        }
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PvmCustomXmlNotificationNotificationSettingMailSubject {
        
        private string cultureInfoField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CultureInfo {
            get {
                return this.cultureInfoField;
            }
            set {
                this.cultureInfoField = value;
            }
        }
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PvmCustomXmlNotificationNotificationSettingMailBody {
        
        private string cultureInfoField;
        
        private string valueField;
        
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string CultureInfo {
            get {
                return this.cultureInfoField;
            }
            set {
                this.cultureInfoField = value;
            }
        }
        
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

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PvmCustomXmlMetaData {
        
        private string typeField;
        
        private string typeDataField;
        
        private string descriptionField;
        
        private PvmCustomXmlMetaDataData dataField;
        
        public string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
            }
        }
        
        public string TypeData {
            get {
                return this.typeDataField;
            }
            set {
                this.typeDataField = value;
            }
        }
        
        public string Description {
            get {
                return this.descriptionField;
            }
            set {
                this.descriptionField = value;
            }
        }
        
        public PvmCustomXmlMetaDataData data {
            get {
                return this.dataField;
            }
            set {
                this.dataField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PvmCustomXmlMetaDataData {
        
        private PvmCustomXmlMetaDataDataExtendData[] extendSettingField;
        
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtendData", IsNullable=false)]
        public PvmCustomXmlMetaDataDataExtendData[] ExtendSetting {
            get {
                return this.extendSettingField;
            }
            set {
                this.extendSettingField = value;
            }
        }
        
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public partial class PvmCustomXmlMetaDataDataExtendData {
        
        private string keyField;
        
        private string valueField;
        
        public string Key {
            get {
                return this.keyField;
            }
            set {
                this.keyField = value;
            }
        }
        
        public string value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
            }
        }
    }
}
