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
    public class MetricAlarmDefinition : AlarmDefinition
    {
        private string typeField;

        private string counterNameField;

        private string counterGroupField;

        private string counterRollupField;

        private int yellowField;

        private int redField;

        private string operatorField;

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

        /// <remarks/>
        public string CounterName
        {
            get
            {
                return this.counterNameField;
            }
            set
            {
                this.counterNameField = value;
            }
        }

        /// <remarks/>
        public string CounterGroup
        {
            get
            {
                return this.counterGroupField;
            }
            set
            {
                this.counterGroupField = value;
            }
        }

        /// <remarks/>
        public string CounterRollup
        {
            get
            {
                return this.counterRollupField;
            }
            set
            {
                this.counterRollupField = value;
            }
        }

        /// <remarks/>
        public int Yellow
        {
            get
            {
                return this.yellowField;
            }
            set
            {
                this.yellowField = value;
            }
        }

        /// <remarks/>
        public int Red
        {
            get
            {
                return this.redField;
            }
            set
            {
                this.redField = value;
            }
        }

        /// <remarks/>
        public string Operator
        {
            get
            {
                return this.operatorField;
            }
            set
            {
                this.operatorField = value;
            }
        }

        int counter = -1;
        internal int Counter
        {
            get
            {
                return this.counter;
            }
            set
            {
                this.counter = value;
            }
        }

        protected override bool IsIncludeInside(AlarmExpression exp)
        {
            var metric = exp as MetricAlarmExpression;
            if (metric == null)
            {
                return false;
            }

            if (string.Compare(metric.type, this.Type, true) != 0)
            {
                return false;
            }

            if (metric.metric.counterId != this.Counter)
            {
                return false;
            }

            if (string.Compare(metric.@operator.ToString(), this.Operator, true) != 0)
            {
                return false;
            }

            return true;
        }

        internal PerfCounterSpec CreatePerfCounterSpec()
        {
            var counterName  = VMwareEnum.ConvertToPerfCounterNameType(this.CounterName);
            var counterGroup = VMwareEnum.ConvertToPerfCounterGroupType(this.CounterGroup);
            var counterRollup = VMwareEnum.ConvertToPerfCounterSummaryType(this.CounterRollup);

            return new PerfCounterSpec(counterName, counterGroup, counterRollup);
        }
    }
    #pragma warning restore 1591
}
