using System;
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType = true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace = "", IsNullable = false)]
    public class VMwareEventCatalog
    {

        private VMwareEventDefinition[] eventCatalogField;

        private EventMappingDefinition[] mappingCatalogField;

        [System.Xml.Serialization.XmlArrayItemAttribute("Event", IsNullable = false)]
        public VMwareEventDefinition[] EventCatalog
        {
            get
            {
                return this.eventCatalogField;
            }
            set
            {
                this.eventCatalogField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("EventEx", typeof(EventExMappingDefinition), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Name", typeof(NameMappingDefinition), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("MetricAlarm", typeof(MetricAlarmMappingDefinition), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ShortMessage", typeof(ShortEventMessageMappingDefinition), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("StateAlarm", typeof(StateAlarmMappingDefinition), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Type", typeof(TypeMappingDefinition), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("ExtendedEvent", typeof(ExtendedEventMappingDefinition), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Task", typeof(TaskMappingDefinition), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("FullFormattedMessage", typeof(FullFormatEventMessageMappingDefinition), IsNullable = false)]
        public EventMappingDefinition[] MappingCatalog
        {
            get
            {
                return this.mappingCatalogField;
            }
            set
            {
                this.mappingCatalogField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VMwareEventDefinition
    {

        private VMwareEventIdentifier identifierField;

        private ResourceEventMappingDefinition resourceEventMappingField;

        private VMwareEventActionDefinitionBase[] actionsField;

        private bool enableField;

        public VMwareEventIdentifier Identifier
        {
            get
            {
                return this.identifierField;
            }
            set
            {
                this.identifierField = value;
            }
        }

        public ResourceEventMappingDefinition ResourceEventMapping
        {
            get
            {
                return this.resourceEventMappingField;
            }
            set
            {
                this.resourceEventMappingField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Action", typeof(VMwareEventActionDefinition), IsNullable = false)]
        [System.Xml.Serialization.XmlArrayItemAttribute("Timer", typeof(VMwareEventTimerActionDefinition), IsNullable = false)]
        public VMwareEventActionDefinitionBase[] Actions
        {
            get
            {
                return this.actionsField;
            }
            set
            {
                this.actionsField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool Enable
        {
            get
            {
                return this.enableField;
            }
            set
            {
                this.enableField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class MessageDefinition
    {

        private string langField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Lang
        {
            get
            {
                return this.langField;
            }
            set
            {
                this.langField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlIncludeAttribute(typeof(VMwareEventTimerActionDefinition))]
    public class VMwareEventConditionalActionDefinition : VMwareEventActionDefinitionBase
    {
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class VMwareEventTimerActionDefinition : VMwareEventConditionalActionDefinition
    {

        private int intervalField;

        private int expiredField;

        private int delayField;

        private bool delayFieldSpecified;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Interval
        {
            get
            {
                return this.intervalField;
            }
            set
            {
                this.intervalField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Expired
        {
            get
            {
                return this.expiredField;
            }
            set
            {
                this.expiredField = value;
            }
        }

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Delay
        {
            get
            {
                return this.delayField;
            }
            set
            {
                this.delayField = value;
            }
        }

        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DelaySpecified
        {
            get
            {
                return this.delayFieldSpecified;
            }
            set
            {
                this.delayFieldSpecified = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PolicyActionArgumentDefinition
    {

        private int indexField;

        private string valueField;

        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int Index
        {
            get
            {
                return this.indexField;
            }
            set
            {
                this.indexField = value;
            }
        }

        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get
            {
                return this.valueField;
            }
            set
            {
                this.valueField = value;
            }
        }
    }

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class PolicyActionDefinition
    {

        private string nameField;

        private PolicyActionArgumentDefinition[] argumentsField;

        public string Name
        {
            get
            {
                return this.nameField;
            }
            set
            {
                this.nameField = value;
            }
        }

        [System.Xml.Serialization.XmlArrayItemAttribute("Argument", IsNullable = false)]
        public PolicyActionArgumentDefinition[] Arguments
        {
            get
            {
                return this.argumentsField;
            }
            set
            {
                this.argumentsField = value;
            }
        }
    }
}
