/*
 * Collects, for one VM GUID, the host entries that report that VM and sorts them into four buckets
 * by status: OS running, powered on, suspended, and everything else. A Degraded operational status
 * always lands in the last bucket. GetPrimarySelectManagerSpec picks the primary host from these
 * buckets and falls back to the first host whose machine list holds the VM. TotalSpecList builds a
 * fresh list in bucket order on each access, and that order decides which entry the lookups return
 * first.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    class SelectManagerSpecList
    {
        Guid name;
        internal Guid Name
        {
            get { return name; }
        }

        string elementName;
        internal string ElementName
        {
            get { return elementName; }
        }

        internal List<SelectManagerSpec> OsOnSpecList;

        internal List<SelectManagerSpec> PowerOnSpecList;

        internal List<SelectManagerSpec> SuspendSpecList;

        internal List<SelectManagerSpec> OtherSpecList;

        internal List<SelectManagerSpec> TotalSpecList
        {
            get
            {
                var list = new List<SelectManagerSpec>();
                list.AddRange(OsOnSpecList);
                list.AddRange(PowerOnSpecList);
                list.AddRange(SuspendSpecList);
                list.AddRange(OtherSpecList);
                return list;
            }
        }

        SelectManagerSpec primarySpec;
        internal SelectManagerSpec PrimarySpec
        {
            get { return primarySpec; }
        }

        internal SelectManagerSpecList(Guid name)
        {
            this.name = name;
            OsOnSpecList = new List<SelectManagerSpec>();
            PowerOnSpecList = new List<SelectManagerSpec>();
            SuspendSpecList = new List<SelectManagerSpec>();
            OtherSpecList = new List<SelectManagerSpec>();
        }

        /// <summary>
        /// Entries need SetInfo applied first, since the classification reads the copied status.
        /// ElementName takes the value from the most recently added entry.
        /// </summary>
        internal void Add(SelectManagerSpec spec)
        {
            if (spec.OperatingSystemStatus == OperatingSystemStatus.OsOn && spec.PowerStatus == PowerStatus.PowerOn && spec.OperationalStatus != OperationalStatus.Degraded)
            {
                OsOnSpecList.Add(spec);
            }
            else if (spec.PowerStatus == PowerStatus.PowerOn && spec.OperationalStatus != OperationalStatus.Degraded)
            {
                PowerOnSpecList.Add(spec);
            }
            else if (spec.PowerStatus == PowerStatus.Suspend && spec.OperationalStatus != OperationalStatus.Degraded)
            {
                SuspendSpecList.Add(spec);
            }
            else
            {
                OtherSpecList.Add(spec);
            }

            this.elementName = spec.VirtualMachine.ElementName;
        }

        internal SelectManagerSpec GetPrimarySelectManagerSpec()
        {
            // A bucket decides only when it holds exactly one entry, checked in the order OS on,
            // powered on, suspended. Two OS-on hosts and one powered-on host give the powered-on
            // one. Two OS-on hosts with no single-entry bucket fall through to the machine lookup.
            if (OsOnSpecList.Count == 1)
            {
                primarySpec = OsOnSpecList[0];
                Logger.Debug.Log("Th virtual machine({0}) is OS on in {1}", ElementName, primarySpec.HostSpec.Machine.Name);
                return primarySpec;
            }
            else if (PowerOnSpecList.Count == 1)
            {
                primarySpec = PowerOnSpecList[0];
                Logger.Debug.Log("Th virtual machine({0}) is power on in {1}", ElementName, primarySpec.HostSpec.Machine.Name);
                return primarySpec;
            }
            else if (SuspendSpecList.Count == 1)
            {
                primarySpec = SuspendSpecList[0];
                Logger.Debug.Log("Th virtual machine({0}) is suspend in {1}", ElementName, primarySpec.HostSpec.Machine.Name);
                return primarySpec;
            }

            // The fallback returns the first entry in TotalSpecList order whose host's machine
            // list contains this GUID, or null.
            primarySpec = FindSelectManagerSpecByVmMachine();
            if (primarySpec != null)
            {
                Logger.Debug.Log("Th virtual machine({0}) is connected to {1} in CMDB. ",ElementName ,primarySpec.HostSpec.Machine.Name);
            }
            return primarySpec;
        }

        /// <summary>
        /// Returns the first matching machine record across the hosts, searched in bucket order, or
        /// null.
        /// </summary>
        internal Machine FindVmMachine(Guid name)
        {
            foreach (var spec in TotalSpecList)
            {
                var machine = spec.HostSpec.FindVmMachine(name);
                if (machine != null)
                {
                    return machine;
                }
            }

            return null;
        }

        private SelectManagerSpec FindSelectManagerSpecByHostMachine(Guid uuid)
        {
            foreach (SelectManagerSpec spec in TotalSpecList)
            {
                if (uuid.Equals(spec.HostSpec.Machine.Uuid))
                {
                    return spec;
                }
            }

            return null;
        }

        private SelectManagerSpec FindSelectManagerSpecByVmMachine()
        {
            foreach (SelectManagerSpec spec in TotalSpecList)
            {
                var machine = spec.HostSpec.FindVmMachine(this.name);

                if (machine != null)
                {
                    return spec;
                }
            }

            return null;
        }
    }
}
