/*
 * Prepares a machine's profile for storage in the configuration database, then adds custom
 * properties to it, links its computer-system part to a scenario, or deletes the profile tied to a
 * scenario. The profile is either looked up by machine or passed in by the caller. Create strips
 * machine-specific values from that object in place before storing it. Each database step opens
 * its own transaction. Connect uses the computer-system profile that a successful Create saves in
 * a field, so on one instance Create must run first.
 */
using System;
using System.Collections.Generic;
using ZenvoNor;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using Transaction = ZenvoNor.ConfigurationManagement.Transaction;

namespace ZenvoNor.ActionSequence {
    /// <summary>
    /// Every method works on the same profile object, so a profile passed in by the caller is
    /// changed in place by Create.
    /// </summary>
    internal class MachineProfileController {
        /// <summary>
        /// Assigned only after Create commits. It stays null if no profile was loaded or Create
        /// threw, and then Connect only logs a warning.
        /// </summary>
        private ComputerSystemProfile compSysProfile;
        public ComputerSystemProfile CompSysProfile {
            get {
                return compSysProfile;
            }
        }

        public MachineProfile MachineProfile {
            get;
            private set;
        }

        /// <summary>
        /// The lookup runs in a short transaction that is disposed without a commit.
        /// </summary>
        public MachineProfileController(Machine machine) {
            using (Transaction tran = Cmdb.Default.GetTransaction()) {
                var dao = tran.GetDao<ConfigurationManagement.Dao.MachineProfile>();
                MachineProfile = dao.GetMachineProfile(machine);
            }
        }

        public MachineProfileController(MachineProfile profile) {
            MachineProfile = profile;
        }

        /// <summary>
        /// Returns null without touching the database when no profile is loaded. The conversion
        /// steps run before dao.Create so that the stored record holds the cleaned values.
        /// </summary>
        private MachineProfile Create() {
            MachineProfile machinePro = MachineProfile;
            if (null == machinePro) {
                PartsLog.Logger(DLevel.WARN, "MachineProfile does not exists.");
                return null;
            }

            using (Transaction tran = Cmdb.Default.GetTransaction()) {
                var dao = tran.GetDao<ConfigurationManagement.Dao.MachineProfile>();

                ConvertComputerSystemProfile(machinePro);

                LogCpuProfile(machinePro);

                LogMemoryProfile(machinePro);

                ConvertStorageProfile(machinePro);

                ConvertNetworkProfile(machinePro);

                dao.Create(machinePro);
                tran.Commit();
                compSysProfile = machinePro.ComputerSystemProfile;
            }
            return machinePro;
        }

        /// <summary>
        /// Uses two separate transactions. The profile is committed first and its custom properties
        /// are rebuilt in a second transaction, so a failure there leaves the profile stored
        /// without them.
        /// </summary>
        public void Create(IList<CustomProperty> properties) {
            MachineProfile machinePro = Create();
            if (null == machinePro) {
                return;
            }

            // New CustomProperties
            using (Transaction tran = Cmdb.Default.GetTransaction()) {
                var dao = tran.GetDao<ConfigurationManagement.Dao.CustomSettingProfile>();
                dao.ReconstructCustomProperty(machinePro, properties);
                tran.Commit();
            }
        }

        /// <summary>
        /// Looks up the profile by the scenario alone and ignores the loaded MachineProfile. A
        /// missing profile, or one with an empty identifier, counts as unrelated. Returning inside
        /// the using block skips the commit.
        /// </summary>
        public void Delete(Scenario template) {
            if (null == template) {
                PartsLog.Logger(DLevel.WARN, "template is invalid.");
                return;
            }
            using (Transaction tran = Cmdb.Default.GetTransaction()) {
                var dao = tran.GetDao<ConfigurationManagement.Dao.MachineProfile>();

                var machinePro = dao.GetMachineProfileByScenario(template);
                if (null == machinePro || machinePro.Identifier == Guid.Empty) {
                    PartsLog.Logger(DLevel.WARN, "MachineProfile was not related to template.");
                    return;
                }

                dao.Delete(machinePro);
                tran.Commit();
            }
        }

        /// <summary>
        /// Needs an earlier successful Create on this instance, because compSysProfile is set
        /// nowhere else.
        /// </summary>
        public void Connect(Scenario template) {
            if (null == template || null == compSysProfile) {
                PartsLog.Logger(DLevel.WARN, "template or compSysProfile is invalid.");
                return;
            }
            using (Transaction tran = Cmdb.Default.GetTransaction()) {
                var dao = tran.GetDao<ConfigurationManagement.Dao.ComputerSystemProfile>();
                dao.Connect(template, compSysProfile);
                tran.Commit();
            }
        }

        /// <summary>
        /// Sets the cost to zero and clears the UUID. If there is no computer-system profile, this
        /// only logs a warning, and Create still stores the rest.
        /// </summary>
        private void ConvertComputerSystemProfile(MachineProfile machinePro) {
            if (null == machinePro.ComputerSystemProfile) {
                PartsLog.Logger(DLevel.WARN, "ComputerSystemProfile does not exist.");
                return;
            }
            machinePro.ComputerSystemProfile.Cost = 0;
            machinePro.ComputerSystemProfile.Uuid = Guid.Empty;

            PartsLog.Logger(DLevel.TRACE, "computerPro.Name[{0}]", machinePro.ComputerSystemProfile.Name);
            PartsLog.Logger(DLevel.TRACE, "computerPro.OperatingSysteme[{0}]", machinePro.ComputerSystemProfile.OperatingSystem);
            PartsLog.Logger(DLevel.TRACE, "computerPro.Cost[{0}]", machinePro.ComputerSystemProfile.Cost);
            PartsLog.Logger(DLevel.TRACE, "computerPro.Uuid[{0}]", machinePro.ComputerSystemProfile.Uuid);
        }

        /// <summary>
        /// Only traces the CPU settings and changes nothing. A null CPU profile is skipped without
        /// a warning.
        /// </summary>
        private void LogCpuProfile(MachineProfile machinePro) {
            if (null != machinePro.CpuProfile) {
                PartsLog.Logger(DLevel.TRACE, "cpuPro.VirtualQuantity[{0}]", machinePro.CpuProfile.VirtualQuantity);
                PartsLog.Logger(DLevel.TRACE, "cpuPro.ResourceType[{0}]", machinePro.CpuProfile.ResourceType);
                PartsLog.Logger(DLevel.TRACE, "cpuPro.Weight[{0}]", machinePro.CpuProfile.Weight);
                PartsLog.Logger(DLevel.TRACE, "cpuPro.Limit[{0}]", machinePro.CpuProfile.Limit);
                PartsLog.Logger(DLevel.TRACE, "cpuPro.Reservation[{0}]", machinePro.CpuProfile.Reservation);
            }
        }

        private void LogMemoryProfile(MachineProfile machinePro) {
            if (null != machinePro.MemoryProfile) {
                PartsLog.Logger(DLevel.TRACE, "memoryPro.ResourceType[{0}]", machinePro.MemoryProfile.ResourceType);
                PartsLog.Logger(DLevel.TRACE, "memoryPro.VirtualQuantity[{0}]", machinePro.MemoryProfile.VirtualQuantity);
                PartsLog.Logger(DLevel.TRACE, "memoryPro.Weight[{0}]", machinePro.MemoryProfile.Weight);
                PartsLog.Logger(DLevel.TRACE, "memoryPro.Limit[{0}]", machinePro.MemoryProfile.Limit);
                PartsLog.Logger(DLevel.TRACE, "memoryPro.Reservation[{0}]", machinePro.MemoryProfile.Reservation);
            }
        }

        /// <summary>
        /// Keeps only GENERAL storage entries, with their location and address cleared, and removes
        /// every other type from the list.
        /// </summary>
        private void ConvertStorageProfile(MachineProfile machinePro) {
            if (null == machinePro.StorageProfiles || 0 == machinePro.StorageProfiles.Count) {
                PartsLog.Logger(DLevel.WARN, "StorageProfiles does not exist.");
                return;
            }
            // The loop runs backwards so that each removal shifts only indices already visited.
            // Example: [GENERAL, X, GENERAL] keeps index 2, then removes index 1 to give [GENERAL,
            // GENERAL], then keeps index 0.
            for (var index = machinePro.StorageProfiles.Count - 1; index >= 0; index--) {
                if (machinePro.StorageProfiles[index].Type == StorageType.GENERAL) {
                    machinePro.StorageProfiles[index].Location = null;
                    machinePro.StorageProfiles[index].Address = null;

                    PartsLog.Logger(DLevel.TRACE, "storagePro.Type[{0}]", machinePro.StorageProfiles[index].Type);
                    PartsLog.Logger(DLevel.TRACE, "storagePro.Size[{0}]", machinePro.StorageProfiles[index].Size);
                    PartsLog.Logger(DLevel.TRACE, "storagePro.DiskType[{0}]", machinePro.StorageProfiles[index].DiskType);
                }
                else {
                    machinePro.StorageProfiles.Remove(machinePro.StorageProfiles[index]);
                }
            }
        }

        /// <summary>
        /// Applies the storage rule to networks: GENERAL entries keep their connected device and
        /// index but lose their IP address and address, and other types are removed.
        /// </summary>
        private void ConvertNetworkProfile(MachineProfile machinePro) {
            if (null == machinePro.NetworkProfiles || 0 == machinePro.NetworkProfiles.Count) {
                PartsLog.Logger(DLevel.WARN, "NetworkProfiles does not exist.");
                return;
            }
            // Runs in reverse for the same reason as the storage loop.
            for (var index = machinePro.NetworkProfiles.Count - 1; index >= 0; index--) {
                if (machinePro.NetworkProfiles[index].Type == NetworkType.GENERAL) {
                    machinePro.NetworkProfiles[index].IpAddress = null;
                    machinePro.NetworkProfiles[index].Address = null;

                    PartsLog.Logger(DLevel.TRACE, "networkPro.ConnectedDevice[{0}]", machinePro.NetworkProfiles[index].ConnectedDevice);
                    PartsLog.Logger(DLevel.TRACE, "networkPro.IndexId[{0}]", machinePro.NetworkProfiles[index].IndexId);
                }
                else {
                    machinePro.NetworkProfiles.Remove(machinePro.NetworkProfiles[index]);
                }
            }
        }
    }
}
