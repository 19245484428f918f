using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Text.RegularExpressions;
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
    public class ShortEventMessageMappingDefinition : EventMappingDefinition
    {
        Regex pattern;

        private string messageField;

        /// <remarks/>
        public string Message
        {
            get
            {
                return this.messageField;
            }
            set
            {
                this.messageField = value;
            }
        }

        internal override bool Valid()
        {
            if (this.Message == null) { return false; }
            if (string.IsNullOrEmpty(this.Message)) { return false; }
            return true;
        }

        internal override void Prepare()
        {
            this.pattern = new Regex(this.Message);
        }
        internal static ShortEventMessageMappingDefinition Get(
            GeneralEvent item, VMwareEventMonitorBase monitor)
        {
            if (item == null || string.IsNullOrEmpty(item.message)) { return null; }
            if (monitor.ShortEventMessageTable == null) { return null; }

            string val = item.message;
            foreach (var kv in monitor.ShortEventMessageTable)
            {
                if (kv.Value.pattern.IsMatch(val))
                {
                    return kv.Value;
                }
            }
            return null;
        }

        public override string ToString()
        {
            return string.Format("{0} --> {1}", this.Message, this.Identifier);
        }
    }
    #pragma warning restore 1591
}
