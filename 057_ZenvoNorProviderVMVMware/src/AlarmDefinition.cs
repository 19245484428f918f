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
    [XmlIncludeAttribute(typeof(StateAlarmDefinition))]
    [XmlIncludeAttribute(typeof(MetricAlarmDefinition))]
    [GeneratedCodeAttribute("xsd", "4.0.30319.33440")]
    [SerializableAttribute()]
    [DebuggerStepThroughAttribute()]
    [DesignerCategoryAttribute("code")]
    public abstract class AlarmDefinition
    {
        internal bool IsInclude(Alarm alarm)
        {
            if (alarm == null || alarm.AlarmInfo == null || alarm.AlarmInfo.expression == null)
            {
                return false;
            }
            return this.IsInclude(alarm.AlarmInfo.expression);
        }

        internal bool IsInclude(AlarmExpression exp)
        {
            if (exp is AndAlarmExpression)
            {
                return this.IsInclude(exp as AndAlarmExpression);
            }
            else if (exp is OrAlarmExpression)
            {
                return this.IsInclude(exp as OrAlarmExpression);
            }
            return this.IsIncludeInside(exp);
        }

        protected bool IsInclude(AndAlarmExpression exps)
        {
            if (exps.expression == null) { return false; }
            foreach (var exp in exps.expression)
            {
                if (this.IsInclude(exp))
                {
                    return true;
                }
            }
            return false;
        }

        protected bool IsInclude(OrAlarmExpression exps)
        {
            if (exps.expression == null) { return false; }
            foreach (var exp in exps.expression)
            {
                if (this.IsInclude(exp))
                {
                    return true;
                }
            }
            return false;
        }

        protected abstract bool IsIncludeInside(AlarmExpression exp);
    }
    #pragma warning restore 1591
}
