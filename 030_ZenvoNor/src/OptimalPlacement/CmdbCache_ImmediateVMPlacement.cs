/*
 * Adds overloads that find the running group from a VM's primary machine or a host's machine. It
 * also adds a fault-tolerance check that keeps a VM's primary off the host holding its FT
 * secondary; that secondary host is looked up once per VM through GetValue.
 */
using System;
using System.Collections.Generic;

using ZenvoNor.Model;

namespace ZenvoNor.OptimalPlacement
{
    public class CmdbCache_ImmediateVMPlacement : CmdbCache
    {
        public ServerGroup GetRunningGroup(VirtualMachinePerformance vm)
        {
            return GetRunningGroup(vm.PrimaryMachine);
        }

        public ServerGroup GetRunningGroup(HostMachinePerformance host)
        {
            return GetRunningGroup(host.Machine);
        }

        Dictionary<Guid, Machine> vmToFTSecondaryHost = new Dictionary<Guid, Machine>();
        
        private Machine GetFTSecondaryHost(Machine vm)
        {
            if (vm == null)
            {
                return null;
            }

            return GetValue(vmToFTSecondaryHost, vm.Identifier, () => RetrieveFTSecondaryHost(vm));
        }

        private Machine RetrieveFTSecondaryHost(Machine vm)
        {
            using (var txn = MyTransaction.Begin())
            {
                return txn.GetFTSecondaryHost(vm);
            }
        }

        /// <summary>
        /// A VM with no FT secondary host (or a null vm) may go on any host. Otherwise the host
        /// must differ from the secondary's host.
        /// </summary>
        public bool IsAvailableForFTPrimary(Machine host, Machine vm)
        {
            var ftSecondaryHost = GetFTSecondaryHost(vm);
            if (ftSecondaryHost == null)
            {
                return true;
            }
            return ftSecondaryHost.Identifier != host.Identifier;
        }

        public bool IsAvailableForFTPrimary(HostMachinePerformance host, VirtualMachinePerformance vm)
        {
            return IsAvailableForFTPrimary(host.Machine, vm.Machine);
        }
    }
}
