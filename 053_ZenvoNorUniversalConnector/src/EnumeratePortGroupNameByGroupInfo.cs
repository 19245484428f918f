/*
 * Collects distinct port group names usable for a VM group and host. First it adds the name of
 * each non-direct network that has at least one VLAN definition which is distributed or on a
 * virtual switch. It then indexes VM server managers by the machine they are installed on. For
 * each ESX machine that MachineUtility returns for the host and group and that has such a manager,
 * it adds the names of all VLANs on all of that manager's network devices. Names keep first-seen
 * order without duplicates.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;

namespace ZenvoNor.UniversalConnector {

    /// <summary>
    /// グループ情報から利用可能なポートグループ名を列挙します。
    /// </summary>
    internal class EnumeratePortGroupNameByGroupInfo : OperationContract<IEnumerable<string>> {
        /// <summary>
        /// VM group identifier passed to MachineUtility together with hostId.
        /// </summary>
        private Guid vmGroupId;
        private Guid hostId;

        protected override UserAccountType Authority {
            get {
                return UserAccountType.Observer;
            }
        }

        public EnumeratePortGroupNameByGroupInfo(Guid vmModelGroupId, Guid hostId) {
            vmGroupId = vmModelGroupId;
            this.hostId = hostId;
        }

        protected override IEnumerable<string> InvokeImpl() {
            List<string> portGroupNames = new List<string>();
            using (Transaction session = Cmdb.Default.GetTransaction()) {
                Dao.Network networkDao = session.GetDao<Dao.Network>();
                Dao.Manager managerDao = session.GetDao<Dao.Manager>();
                Dao.DeviceVlan vlanDao = session.GetDao<Dao.DeviceVlan>();
                Dao.VlanDefinition vlanDefinitionDao = session.GetDao<Dao.VlanDefinition>();
                Dao.NetworkDevice deviceDao = session.GetDao<Dao.NetworkDevice>();
                Dictionary<Guid, Model.Manager> vmServerManagers = new Dictionary<Guid, Model.Manager>();

                foreach (Model.Network network in networkDao.Enumerate()) {
                    int matchCount = 0;
                    // Skipping names already collected avoids rescanning definitions for networks
                    // that share a name.
                    if (!network.DirectFlag && !portGroupNames.Contains(network.Name)) {
                        foreach (Model.VlanDefinition definition in vlanDefinitionDao.Enumerate(network)) {
                            // Bitwise test: a definition counts if its port group type includes
                            // the Distributed flag, even combined with other flags, or if its
                            // switch type is VirtualSwitch.
                            if ((definition.PortGroupType & NetworkType.Distributed) == NetworkType.Distributed || definition.SwitchType == NetworkDeviceType.VirtualSwitch) {
                                matchCount++;
                            }
                        }
                        // A non-direct network is added when at least one definition matched.
                        // Zero matches exclude it.
                        if (matchCount > 0) {
                            portGroupNames.Add(network.Name);
                        }
                    }
                }

                foreach (Model.Manager manager in managerDao.Enumerate()) {
                    if (ManagerUtility.IsVMServerManager(manager)) {
                        // Keyed by installed machine, so two VM server managers on one machine
                        // would make Add throw.
                        vmServerManagers.Add(manager.InstalledMachineId, manager);
                    }
                }

                foreach (Model.Machine machine in MachineUtility.EnumerateVMServerByGroupInfo(session, hostId, vmGroupId, Guid.Empty)) {
                    // Only machines with the Esx flag and a VM server manager contribute VLAN
                    // names.
                    if ((machine.Type & MachineType.Esx) == MachineType.Esx && vmServerManagers.ContainsKey(machine.Identifier)) {
                        foreach (Model.NetworkDevice device in deviceDao.Enumerate(vmServerManagers[machine.Identifier])) {
                            foreach (Model.DeviceVlan vlan in vlanDao.Enumerate(device)) {
                                if (!portGroupNames.Contains(vlan.Name)) {
                                    portGroupNames.Add(vlan.Name);
                                }
                            }
                        }
                    }
                }
            }
            return portGroupNames;
        }
    }
}
