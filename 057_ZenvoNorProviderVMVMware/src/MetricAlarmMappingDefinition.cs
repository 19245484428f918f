using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace ZenvoNor.Provider.VM.VMware
{
    #pragma warning disable 1591

    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public class MetricAlarmMappingDefinition : AlarmMappingDefinition
    {
        private MetricAlarmDefinition conditionField;

        /// <remarks/>
        public MetricAlarmDefinition Condition
        {
            get
            {
                return this.conditionField;
            }
            set
            {
                this.conditionField = value;
            }
        }

        internal override bool Valid()
        {
            if (string.IsNullOrEmpty(this.Identifier)) { return false; }
            if (this.Condition == null) { return false; }
            if (string.IsNullOrEmpty(this.Condition.Type)) { return false; }
            if (string.IsNullOrEmpty(this.Condition.CounterName)) { return false; }
            if (string.IsNullOrEmpty(this.Condition.CounterGroup)) { return false; }
            if (string.IsNullOrEmpty(this.Condition.CounterRollup)) { return false; }
            if (string.IsNullOrEmpty(this.Condition.Operator)) { return false; }
            return true;
        }

        public override string ToString()
        {
            return string.Format("({0},{1},{2},{3},{4}) --> {5}",
                this.Condition.Type,
                this.Condition.CounterName,
                this.Condition.CounterGroup,
                this.Condition.CounterRollup,
                this.Condition.Operator,
                this.Identifier);
        }
    }
    #pragma warning restore 1591
}
