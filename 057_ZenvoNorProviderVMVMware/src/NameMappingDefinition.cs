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
    public class NameMappingDefinition : EventMappingDefinition
    {
        private string nameField;

        /// <remarks/>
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

        internal override bool Valid()
        {
            if (string.IsNullOrEmpty(this.Identifier)) { return false; }
            if (string.IsNullOrEmpty(this.Name)) { return false; }
            return true;
        }

        internal override void Prepare()
        {
            // nothing to do
        }

        internal static NameMappingDefinition Get(AlarmEvent item, VMwareEventMonitorBase monitor)
        {
            if (item == null || item.alarm == null || string.IsNullOrEmpty(item.alarm.name)) { return null; }
            if (monitor.NameTable == null) { return null; }

            var key = item.alarm.name.ToLower();

            if (!monitor.NameTable.ContainsKey(key)) { return null; }

            return monitor.NameTable[key];
        }

        public override string ToString()
        {
            return string.Format("{0} --> {1}", this.Name, this.Identifier);
        }
    }
    #pragma warning restore 1591
}
