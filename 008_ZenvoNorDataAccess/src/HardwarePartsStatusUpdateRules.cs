namespace ZenvoNor.DataAccess
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class HardwarePartsStatusUpdateRules
    {
        private HardwarePartsStatusUpdateRulesEventList[] eventListField;

        private string versionField;

        private string targetField;

        [System.Xml.Serialization.XmlElementAttribute("EventList")]
        public HardwarePartsStatusUpdateRulesEventList[] EventList
        {
            get
            {
                return this.eventListField;
            }
            set
            {
                this.eventListField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string version
        {
            get
            {
                return this.versionField;
            }
            set
            {
                this.versionField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Target
        {
            get
            {
                return this.targetField;
            }
            set
            {
                this.targetField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HardwarePartsStatusUpdateRulesEventList
    {
        private HardwarePartsStatusUpdateRulesEventListEvent[] eventField;

        private string providerField;

        [System.Xml.Serialization.XmlElementAttribute("Event")]
        public HardwarePartsStatusUpdateRulesEventListEvent[] Event
        {
            get
            {
                return this.eventField;
            }
            set
            {
                this.eventField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string provider
        {
            get
            {
                return this.providerField;
            }
            set
            {
                this.providerField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HardwarePartsStatusUpdateRulesEventListEvent
    {
        private string eventIdField;

        private string eventDescriptionField;

        private string actionDescriptionField;

        private HardwarePartsStatusUpdateRulesEventListEventPartsStatus[] partsStatusField;

        private HardwarePartsStatusUpdateRulesEventListEventHWStatus hWStatusField;

        private HardwarePartsStatusUpdateRulesEventListEventReport reportField;

        public string EventId
        {
            get
            {
                return this.eventIdField;
            }
            set
            {
                this.eventIdField = value;
            }
        }

        public string EventDescription
        {
            get
            {
                return this.eventDescriptionField;
            }
            set
            {
                this.eventDescriptionField = value;
            }
        }

        public string ActionDescription
        {
            get
            {
                return this.actionDescriptionField;
            }
            set
            {
                this.actionDescriptionField = value;
            }
        }

        [System.Xml.Serialization.XmlElementAttribute("PartsStatus")]
        public HardwarePartsStatusUpdateRulesEventListEventPartsStatus[] PartsStatus
        {
            get
            {
                return this.partsStatusField;
            }
            set
            {
                this.partsStatusField = value;
            }
        }

        public HardwarePartsStatusUpdateRulesEventListEventHWStatus HWStatus
        {
            get
            {
                return this.hWStatusField;
            }
            set
            {
                this.hWStatusField = value;
            }
        }

        public HardwarePartsStatusUpdateRulesEventListEventReport Report
        {
            get
            {
                return this.reportField;
            }
            set
            {
                this.reportField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HardwarePartsStatusUpdateRulesEventListEventPartsStatus
    {
        private string partsStatusKeyField;

        private string partsStatusValueField;

        private string investigateField;

        public string PartsStatusKey
        {
            get
            {
                return this.partsStatusKeyField;
            }
            set
            {
                this.partsStatusKeyField = value;
            }
        }

        public string PartsStatusValue
        {
            get
            {
                return this.partsStatusValueField;
            }
            set
            {
                this.partsStatusValueField = value;
            }
        }

        public string Investigate
        {
            get
            {
                return this.investigateField;
            }
            set
            {
                this.investigateField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HardwarePartsStatusUpdateRulesEventListEventHWStatus
    {
        private bool hWStatusSettingField;

        private object hWStatusValueField;

        public bool HWStatusSetting
        {
            get
            {
                return this.hWStatusSettingField;
            }
            set
            {
                this.hWStatusSettingField = value;
            }
        }

        public object HWStatusValue
        {
            get
            {
                return this.hWStatusValueField;
            }
            set
            {
                this.hWStatusValueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    public class HardwarePartsStatusUpdateRulesEventListEventReport
    {
        private bool reportSettingField;

        private string reportLevelField;

        public bool ReportSetting
        {
            get
            {
                return this.reportSettingField;
            }
            set
            {
                this.reportSettingField = value;
            }
        }

        public string ReportLevel
        {
            get
            {
                return this.reportLevelField;
            }
            set
            {
                this.reportLevelField = value;
            }
        }
    }
}
