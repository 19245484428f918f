using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using VimApi;

namespace ZenvoNor.Provider.VM.VMware
{
    #pragma warning disable 1591

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class EventExMappingDefinition : EventMappingDefinition
    {
        private string eventTypeIdField;

        /// <remarks/>
        public string EventTypeId
        {
            get
            {
                return this.eventTypeIdField;
            }
            set
            {
                this.eventTypeIdField = value;
            }
        }

        internal override bool Valid()
        {
            if (string.IsNullOrEmpty(this.Identifier)) { return false; }
            if (string.IsNullOrEmpty(this.EventTypeId)) { return false; }
            return true;
        }

        internal override void Prepare()
        {
            // nothing to do
        }

        internal static EventExMappingDefinition Get(EventEx item, VMwareEventMonitorBase monitor)
        {
            if (item == null || string.IsNullOrEmpty(item.eventTypeId)) { return null; }
            if (monitor.EventExTable == null) { return null; }
            if (!monitor.EventExTable.ContainsKey(item.eventTypeId.ToLower())) { return null; }

            return monitor.EventExTable[item.eventTypeId.ToLower()];
        }

        public override string ToString()
        {
            return string.Format("{0} --> {1}", this.EventTypeId, this.Identifier);
        }
    }
    #pragma warning restore 1591
}
