/*
 * Pairs each machine with its summary from a dictionary keyed by machine identifier, producing
 * records that hold the id, summary and machine together. GetMachineSummaryInfo walks the machine
 * collection and keeps only machines that have a summary, and GetDiskUsage then totals storage
 * usage from the attached summary.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace WebConsole.Business
{
    public class MachineSummaryInfo
    {
        private Guid IdField;

        private MachineSummary SummaryField;

        private Machine MachineField;

        public Guid Id
        {
            get
            {
                return this.IdField;
            }
            set
            {
                this.IdField = value;
            }
        }

        public MachineSummary Summary
        {
            get
            {
                return this.SummaryField;
            }
            set
            {
                this.SummaryField = value;
            }
        }

        public Machine Machine
        {
            get
            {
                return this.MachineField;
            }
            set
            {
                this.MachineField = value;
            }
        }

        /// <summary>
        /// Adds only positive Usage values, so zero or negative entries are skipped; for example,
        /// usages 10, -1 and 5 give 15. Returns 0 when Storages is null or empty, and requires
        /// Summary to be set first.
        /// </summary>
        public float GetDiskUsage()
        {
            float usage = 0;
            if (this.SummaryField.Storages != null && this.SummaryField.Storages.Length > 0)
            {
                for (int j = 0; j < this.SummaryField.Storages.Length; j++)
                {
                    if (this.SummaryField.Storages[j].Usage > 0)
                    {
                        usage = usage + this.SummaryField.Storages[j].Usage;
                    }
                }
            }

            return usage;
        }

        public static MachineSummaryInfo[] GetMachineSummaryInfo(Dictionary<Guid,MachineSummary> summarys, MachineDetailCollection machines)
        { 
            List<MachineSummaryInfo> retList = new List<MachineSummaryInfo>();
            // With an empty dictionary, an empty array is returned before the machines collection
            // is read at all.
            if (summarys.Count <= 0)
            {
                return new MachineSummaryInfo[0]; 
            }
                

            // Output follows the machines' order. Machines without a summary are dropped, and
            // summaries with no matching machine are ignored.
            foreach (MachineDetail item in machines)
            {
                if (summarys.ContainsKey(item.Machine.Identifier))
                {
                    MachineSummaryInfo info = new MachineSummaryInfo();
                    info.Id = item.Machine.Identifier;
                    info.Summary = summarys[item.Machine.Identifier];
                    info.Machine = item.Machine;
                    retList.Add(info);
                }
            }

            return retList.ToArray();
        }
    }
}
