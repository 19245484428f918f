/*
 * Reorganizes physical groups inside one CMDB transaction. Every existing chassis group is renamed
 * to a numbered Blade name, and any machine in it that is not managed as a physical machine is
 * detached from it. Physical machines are then sorted by type flag into up to three new chassis
 * groups. Each new group is created and filled by ConnectPhysicalGroup. Any failure is rethrown as
 * DbConverterException, and Commit is reached only after every rename, disconnect and connect has
 * returned.
 */
using System;

using ZenvoNor.ConfigurationManagement;
using Dao = ZenvoNor.ConfigurationManagement.Dao;
using ZenvoNor.Model;

namespace ZenvoNor.CmdbConverter
{
    /// <summary>
    /// Convert Physical Group 
    /// </summary>
    class ConvertPhysicalGroup
    {
        /// <summary>
        /// Convert Physical Group For To 4.0
        /// </summary>
        internal static void Execute()
        {
            try
            {
                LogWriter.Start(Converter.GetMethodName(), "ConvertPhysicalGroup.Execute start", LogLevel.Trace);

                // Every rename, disconnect, create and connect below goes through this one
                // session, and it is committed only if ConvertPhysicalTree returns without
                // throwing.
                using (Transaction session = Cmdb.Default.GetTransaction())
                {
                    ConvertPhysicalTree(session);

                    session.Commit();
                }

                LogWriter.End(Converter.GetMethodName(), LogLevel.Trace);
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception, so the caller sees which
                // DAO call failed.
                throw new DbConverterException(Converter.GetMethodName(), e.Message, e);
            }
        }

        /// <summary>
        /// Convert Physical Group Tree
        /// </summary>
        /// <param name="session"></param>
        private static void ConvertPhysicalTree(Transaction session)
        {
            Dao.PhysicalGroup phyDao = session.GetDao<Dao.PhysicalGroup>();
            Dao.Machine machineDao = session.GetDao<Dao.Machine>();

            string bladeName = "Blade";
            string unitaryName = "UnitaryMachines";
            string virtualName = "VirtualMachines";
            string vmServerName = "VMServers";
            // The counter starts at 1 and advances once per chassis, so three chassis enumerated
            // in order become Blade1, Blade2 and Blade3.
            int index = 1;

            MachineCollection conflictMachines = new MachineCollection();
            foreach (PhysicalGroup phyGrp in phyDao.Enumerate(PhysicalGroupType.Chassis))
            {
                //GroupName Change
                phyGrp.Name = string.Format("{0}{1}", bladeName, index);
                phyDao.Update(phyGrp);
                index++;

                //Exclusion only blade
                foreach (Machine disconnectMacine in machineDao.Enumerate(phyGrp))
                {
                    if (disconnectMacine.ManagedStatus != ManagedStatus.PhysicalMachine)
                    {
                        conflictMachines.Add(disconnectMacine);
                        // conflictMachines is reused as a one-element collection and cleared after
                        // each call, so each Disconnect call names only the current machine.
                        machineDao.Disconnect(phyGrp, conflictMachines);
                        conflictMachines.Clear();
                    }
                }
            }

            MachineCollection unitaryMachines = new MachineCollection();
            MachineCollection virtualMachines = new MachineCollection();
            MachineCollection vmServers = new MachineCollection();

            // Only machines whose ManagedStatus is PhysicalMachine are sorted. Machines left in a
            // Blade group by the loop above are enumerated here as well.
            foreach (Machine machine in machineDao.Enumerate())
            {
                if (machine.ManagedStatus != ManagedStatus.PhysicalMachine) continue;

                // Order decides the bucket. A machine with both the Virtual and Normal flags goes
                // to VirtualMachines, and one with none of the three flags joins no new group.
                if ((machine.Type & MachineType.Virtual) == MachineType.Virtual)
                {
                    virtualMachines.Add(machine);
                    continue;
                }

                if ((machine.Type & MachineType.Normal) == MachineType.Normal)
                {
                    unitaryMachines.Add(machine);
                    continue;
                }

                if ((machine.Type & MachineType.VMServer) == MachineType.VMServer)
                {
                    vmServers.Add(machine);
                    continue;
                }
            }

            // Each call is skipped when its collection is empty, so between zero and three new
            // groups are created.
            ConnectPhysicalGroup(phyDao, machineDao, unitaryName, unitaryMachines);
            ConnectPhysicalGroup(phyDao, machineDao, virtualName, virtualMachines);
            ConnectPhysicalGroup(phyDao, machineDao, vmServerName, vmServers);
        }

        /// <summary>
        /// Connect Physical Group
        /// </summary>
        /// <param name="phyDao"></param>
        /// <param name="machineDao"></param>
        /// <param name="name"></param>
        /// <param name="machineCol"></param>
        private static void ConnectPhysicalGroup(Dao.PhysicalGroup phyDao, Dao.Machine machineDao, string name, Model.MachineCollection machineCol)
        {
            // An empty collection returns before Create, so no group without members is written.
            if (machineCol.Count <= 0) return;

            PhysicalGroup newGrp = new PhysicalGroup();
            newGrp.Name = name;
            newGrp.Type = PhysicalGroupType.Chassis;
            newGrp.ManagedStatus = ManagedStatus.PhysicalMachine;
            // Create runs before Connect, so the machines are connected to a group already written
            // in this session.
            phyDao.Create(newGrp);
            machineDao.Connect(newGrp, machineCol);

            return;
        }
    }
}
