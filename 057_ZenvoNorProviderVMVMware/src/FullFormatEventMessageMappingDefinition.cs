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
    public class FullFormatEventMessageMappingDefinition : EventMappingDefinition
    {
        Regex pattern;

        private LocalizedMessageDefinition localizedMessageField;

        /// <remarks/>
        public LocalizedMessageDefinition LocalizedMessage
        {
            get
            {
                return this.localizedMessageField;
            }
            set
            {
                this.localizedMessageField = value;
            }
        }

        internal override bool Valid()
        {
            if (this.LocalizedMessage == null) { return false; }
            if (this.LocalizedMessage.Message == null ||
                this.LocalizedMessage.Message.Length == 0) { return false; }
            if (string.IsNullOrEmpty(this.LocalizedMessage.ToString())) { return false; }
            return true;
        }

        internal override void Prepare()
        {
            pattern = new System.Text.RegularExpressions.Regex(this.LocalizedMessage.ToString());
        }

        internal static FullFormatEventMessageMappingDefinition Get(VimApi.Event item, VMwareEventMonitorBase monitor)
        {
            if (item == null || string.IsNullOrEmpty(item.fullFormattedMessage)) { return null; }
            if (monitor.FullFormatEventMessageTable == null) { return null; }

            string val = item.fullFormattedMessage;
            foreach (var kv in monitor.FullFormatEventMessageTable)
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
            return string.Format("{0} --> {1}", this.LocalizedMessage.ToString(), this.Identifier);
        }
    }
    #pragma warning restore 1591
}
