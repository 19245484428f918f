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
    public class TaskMappingDefinition : EventMappingDefinition
    {
        private string taskField;

        /// <remarks/>
        public string Task
        {
            get
            {
                return this.taskField;
            }
            set
            {
                this.taskField = value;
            }
        }

        internal override bool Valid()
        {
            if (string.IsNullOrEmpty(this.Identifier)) { return false; }
            if (string.IsNullOrEmpty(this.Task)) { return false; }
            return true;
        }

        internal override void Prepare()
        {
            // nothing to do
        }

        internal static TaskMappingDefinition Get(TaskEvent item, VMwareEventMonitorBase monitor)
        {
            if (item == null) { return null; }
            if (monitor.TypeTable == null) { return null; }
            if (!monitor.TaskTable.ContainsKey(item.info.descriptionId.ToLower())) { return null; }

            return monitor.TaskTable[item.info.descriptionId.ToLower()];
        }

        public override string ToString()
        {
            return string.Format("{0} --> {1}", this.Task, this.Identifier);
        }
    }
    #pragma warning restore 1591
}
