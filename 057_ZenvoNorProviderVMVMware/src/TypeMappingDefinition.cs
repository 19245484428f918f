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
    public class TypeMappingDefinition : EventMappingDefinition
    {
        private string typeField;

        /// <remarks/>
        public string Type
        {
            get
            {
                return this.typeField;
            }
            set
            {
                this.typeField = value;
            }
        }

        internal override bool Valid()
        {
            if (string.IsNullOrEmpty(this.Identifier)) { return false; }
            if (string.IsNullOrEmpty(this.Type)) { return false; }
            return true;
        }

        internal override void Prepare()
        {
            // nothing to do
        }

        internal static TypeMappingDefinition Get(VimApi.Event item, VMwareEventMonitorBase monitor)
        {
            if (item == null) { return null; }
            if (monitor.TypeTable == null) { return null; }

            for (var type = item.GetType(); type != typeof(VimApi.DynamicData); type = type.BaseType)
            {
                if (monitor.TypeTable.ContainsKey(type.Name.ToLower()))
                {
                    return monitor.TypeTable[type.Name.ToLower()];
                }
            }
            return null;
        }

        public override string ToString()
        {
            return string.Format("{0} --> {1}", this.Type, this.Identifier);
        }
    }
    #pragma warning restore 1591
}
