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
    [XmlIncludeAttribute(typeof(MetricAlarmMappingDefinition))]
    [XmlIncludeAttribute(typeof(StateAlarmMappingDefinition))]
    [GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public abstract class AlarmMappingDefinition : EventMappingDefinition
    {
        internal override void Prepare()
        {
        }

        internal static AlarmMappingDefinition Get(
            AlarmStatusChangedEvent item, VMwareEventMonitorBase monitor)
        {
            if (item == null || item.alarm == null || item.alarm.alarm == null) return null;
            if (monitor.AlarmTable == null) return null;
            if (!monitor.AlarmTable.ContainsKey(item.alarm.alarm.Value)) return null;

            return monitor.AlarmTable[item.alarm.alarm.Value];
        }
    }
    #pragma warning restore 1591
}
