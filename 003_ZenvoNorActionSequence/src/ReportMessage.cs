using System;
using System.Collections.Generic;
using System.Globalization;

namespace ZenvoNor.DataAccess
{
    /// <summary>
    /// Text of a report (event log entry, mail) about an event and the action that handled it:
    /// the event lines come from the EventHistory, the action lines from the job, the action and
    /// its parameters.
    /// </summary>
    public class ReportMessage
    {
        /// <summary>One parameter of the action: its name, description and value.</summary>
        public class ActionParameterModel
        {
            public string ParameterName { get; set; }
            public string Discription { get; set; }
            public object ModelObject { get; set; }
            public string DeviceName { get; set; }
            public string Identifier { get; set; }

            internal string ValueText
            {
                get
                {
                    if (!string.IsNullOrEmpty(this.DeviceName) || !string.IsNullOrEmpty(this.Identifier))
                    {
                        return string.Format(CultureInfo.CurrentCulture, "{0}({1})", this.DeviceName, this.Identifier);
                    }
                    ZenvoNor.Model.ModelBase model = this.ModelObject as ZenvoNor.Model.ModelBase;
                    if (model != null)
                    {
                        return string.Format(CultureInfo.CurrentCulture, "{0}({1})", model.GetType().Name, model.ElementId);
                    }
                    return this.ModelObject == null ? string.Empty : this.ModelObject.ToString();
                }
            }
        }

        private ZenvoNor.Model.EventHistory eventHistory;

        public ReportMessage()
        {
        }

        public ReportMessage(ZenvoNor.Model.EventHistory eventHistory)
        {
            this.eventHistory = eventHistory;
        }

        /// <summary>Report of a job: its event history is the one the CMDB keeps under the job's number, if any.</summary>
        public ReportMessage(string jobId)
        {
            this.JobId = jobId;
            if (string.IsNullOrEmpty(jobId)) return;
            using (ZenvoNor.ConfigurationManagement.Transaction tran = ZenvoNor.ConfigurationManagement.Cmdb.Default.GetTransaction())
            {
                foreach (ZenvoNor.Model.EventHistory history in tran.GetDao<ZenvoNor.ConfigurationManagement.Dao.EventHistory>().EnumerateByJobNumber(jobId))
                {
                    this.eventHistory = history;
                    break;
                }
            }
        }

        /// <summary>Report of a policy's escalation: the policy, the group and the resource manager head the event lines.</summary>
        public ReportMessage(string policyName, string groupName, string resourceManagerName)
        {
            this.PolicyName = policyName;
            this.GroupName = groupName;
            this.ResourceManagerName = resourceManagerName;
        }

        public string PolicyName { get; set; }
        public string GroupName { get; set; }
        public string ResourceManagerName { get; set; }

        /// <summary>Entry type of the event log entry the report goes with.</summary>
        public System.Diagnostics.EventLogEntryType ReportType { get; set; }

        public string JobId { get; set; }
        public string ActionSummary { get; set; }
        public string ActionDescription { get; set; }
        public Exception HappenedException { get; set; }
        public ActionParameterModel[] InputParameter { get; set; }
        public ActionParameterModel[] OutputParameter { get; set; }

        /// <summary>Number of the event, or null without an event.</summary>
        public string EventNumber
        {
            get { return this.eventHistory == null ? null : this.eventHistory.EventNumber; }
        }

        /// <summary>Lines about the event; none without an event.</summary>
        public string[] EventInformationMessage
        {
            get
            {
                List<string> lines = new List<string>();
                if (!string.IsNullOrEmpty(this.PolicyName)) lines.Add("Policy: " + this.PolicyName);
                if (!string.IsNullOrEmpty(this.GroupName)) lines.Add("Group: " + this.GroupName);
                if (!string.IsNullOrEmpty(this.ResourceManagerName)) lines.Add("ResourceManager: " + this.ResourceManagerName);
                if (this.eventHistory != null)

                {
                    lines.Add("EventNumber: " + this.eventHistory.EventNumber);
                    lines.Add("Event: " + this.eventHistory.Message);
                    lines.Add("Target: " + this.eventHistory.TargetInformation);
                    lines.Add("OccurredDate: " + this.eventHistory.OccurredDate.ToString(CultureInfo.CurrentCulture));
                }
                return lines.ToArray();
            }
        }

        /// <summary>Lines about the job, the action, its parameters and its exception.</summary>
        public string[] ActionInformationMessage
        {
            get
            {
                List<string> lines = new List<string>();
                if (!string.IsNullOrEmpty(this.JobId)) lines.Add("JobId: " + this.JobId);
                if (!string.IsNullOrEmpty(this.ActionSummary)) lines.Add("Action: " + this.ActionSummary);
                if (!string.IsNullOrEmpty(this.ActionDescription)) lines.Add("Description: " + this.ActionDescription);
                AddParameters(lines, "Input", this.InputParameter);
                AddParameters(lines, "Output", this.OutputParameter);
                if (this.HappenedException != null) lines.Add("Exception: " + this.HappenedException.Message);
                return lines.ToArray();
            }
        }

        /// <summary>The event and action lines, each on its own line after a line break.</summary>
        public string InfomationMessage
        {
            get
            {
                string text = string.Empty;
                foreach (string line in this.EventInformationMessage) text += Environment.NewLine + line;
                foreach (string line in this.ActionInformationMessage) text += Environment.NewLine + line;
                return text;
            }
        }

        private static void AddParameters(List<string> lines, string kind, ActionParameterModel[] parameters)
        {
            if (parameters == null) return;
            foreach (ActionParameterModel parameter in parameters)
            {
                if (parameter == null) continue;
                lines.Add(string.Format(CultureInfo.CurrentCulture, "{0}: {1}[{2}] {3}", kind, parameter.Discription, parameter.ParameterName, parameter.ValueText));
            }
        }
    }
}
