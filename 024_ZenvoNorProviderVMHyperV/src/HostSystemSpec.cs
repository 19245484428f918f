/*
 * Holds one Hyper-V host together with its manager and the machine list that DaoUtility returns
 * for that manager, fetched once in the constructor. Lookups by VM GUID search that stored list.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;
using ZenvoNor.Provider.VM.HyperV;

namespace ZenvoNor.Provider.VM.HyperV
{
    class HostSystemSpec
    {
        Manager manager;

        internal Manager Manager
        {
            get { return manager; }
        }

        Machine machine;

        internal Machine Machine
        {
            get { return machine; }
        }

        List<Machine> VmList;

        internal Machine[] VmArray
        {
            get { return VmList.ToArray(); }
        }

        internal HostSystemSpec(Manager manager, Machine machine)
        {
            this.manager = manager;
            this.machine = machine;
            VmList = DaoUtility.GetMachines(manager);
        }

        internal Machine FindVmMachine(Guid name)
        {
            return VmList.Find(MatchMachineByGuidName(name));
        }

        private Predicate<Machine> MatchMachineByGuidName(Guid name)
        {
            return delegate(Machine machine)
            {
                // Compares the GUID's default hyphenated text with the GUID part of the machine's
                // WMI path, ignoring case. Find returns the first match, or null when none
                // matches.
                return name.ToString().Equals(HyperVWMIBase.GetGuidFromWMIPath(machine.Path), StringComparison.OrdinalIgnoreCase);
            };
        }
    }
}
