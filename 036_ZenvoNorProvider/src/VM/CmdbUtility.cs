/*
 * Gives the rest of the provider one static entry point for reading and writing VM managers,
 * datacenters, VM servers, VMs, disk templates, VLANs and machine summaries in the CMDB. Each
 * public method follows the same path: it rejects null arguments through CheckArgumentIsNotNull,
 * writes a start trace, opens a CmdbController inside a using block, makes exactly one call on it,
 * and writes an end trace. Most create and update methods, plus DeleteGarbageVM and the first
 * CreateTemplate overload, hold the shared SystemCommonMutex.CreateMachine monitor for the
 * controller's whole lifetime. The other methods do not take that lock. The overloads only fill in
 * default arguments and forward to the fullest version.
 */
using System;
using System.Collections.Generic;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM
{
    /// <summary>
    /// Provide the way to access to the cmdb database that contains cluster and resource group settings
    /// </summary>
    public static class CmdbUtility
    {
        /// <summary>
        /// Specify that do not update the settings when updating the cmdb database
        /// </summary>
        public static int NotUpdate = Int32.MinValue;

        /// <summary>
        /// Specify primary disk types
        /// </summary>
        public static DiskType PrimaryDiskTypes =
            DiskType.SNAPSHOT1 | DiskType.SNAPSHOT2 | DiskType.SNAPSHOT3 |
            DiskType.SYSTEM | DiskType.APP | DiskType.BOOT_SOURCE | DiskType.OTHER;

        #region  VMManager
        /// <summary>
        /// Registers a new VM manager; the whole controller lifetime, including its construction
        /// and Dispose, runs while holding the shared CreateMachine monitor, so two creates or
        /// updates from different threads in this class never interleave.
        /// </summary>
        public static void CreateVMManager(VMManagerStructure create, NotifyMessageDelegate notify)
        {
            // The null check runs before the start trace, so a rejected call throws
            // ArgumentNullException with ParamName "create" and leaves no Cmdb trace at all.
            CheckArgumentIsNotNull(create, "create");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "CreateVMManager");
            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                // The controller receives the caller's notify delegate, so any progress messages
                // it raises go back to the caller while the lock is still held.
                using (CmdbController accessor = new CmdbController(notify))
                {
                    accessor.CreateVMManager(create);
                }
            }
            // Reached only when the controller returns normally; if CreateVMManager or Dispose
            // throws, the exception leaves the method and no end trace is written.
            Logger.Cmdb.Trace(Resource.Cmdb_End, "CreateVMManager");
        }

        /// <summary>
        /// Removes a VM manager without taking the CreateMachine lock, so it can run at the same
        /// time as a locked create or update elsewhere in this class.
        /// </summary>
        public static void DeleteVMManager(Manager vmManager, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(vmManager, "vmManager");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "DeleteVMManager");
            using (CmdbController accessor = new CmdbController(notify))
            {
                // The second argument is fixed to true here, and this wrapper offers callers no
                // way to pass false.
                accessor.DeleteVMManager(vmManager, true);
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "DeleteVMManager");
        }

        /// <summary>
        /// Convenience overload: forwards with isOnlyVMServer set to false, so a call without the
        /// flag behaves exactly like passing false explicitly.
        /// </summary>
        public static void UpdateVMManager(Manager vmManager, VMManagerStructure update, NotifyMessageDelegate notify)
        {
            UpdateVMManager(vmManager, update, false, notify);
        }

        /// <summary>
        /// Both vmManager and update are required; the isOnlyVMServer flag passes through unchanged
        /// to the controller.
        /// </summary>
        public static void UpdateVMManager(Manager vmManager, VMManagerStructure update, bool isOnlyVMServer, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(vmManager, "vmManager");
            CheckArgumentIsNotNull(update, "update");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "UpdateVMManager");
            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                using (CmdbController accessor = new CmdbController(notify))
                {
                    accessor.UpdateVMManager(vmManager, update, isOnlyVMServer);
                }
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "UpdateVMManager");
        }

        /// <summary>
        /// Writes only the network part through UpdateNetworks and takes no lock, unlike
        /// UpdateVMManager, even though both receive the same VMManagerStructure.
        /// </summary>
        public static void UpdateNetworks(Manager vmManager, VMManagerStructure update, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(vmManager, "vmManager");
            CheckArgumentIsNotNull(update, "update");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "UpdateNetworks");
            using (CmdbController accessor = new CmdbController(notify))
            {
                accessor.UpdateNetworks(vmManager, update);
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "UpdateNetworks");
        }
        #endregion

        #region  Datacenter
        /// <summary>
        /// The datacenter is created under an existing manager, so both the description and that
        /// manager must be non-null before any trace or lock happens.
        /// </summary>
        public static void CreateDatacenter(DatacenterStructure create, Manager vmManager, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(create, "create");
            CheckArgumentIsNotNull(vmManager, "vmManager");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "CreateDatacenter");
            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                using (CmdbController accessor = new CmdbController(notify))
                {
                    accessor.CreateDatacenter(create, vmManager);
                }
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "CreateDatacenter");
        }

        /// <summary>
        /// Deletion takes no lock and always passes true as the controller's second argument.
        /// </summary>
        public static void DeleteDatacenter(PhysicalGroup datacenter, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(datacenter, "datacenter");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "DeleteDatacenter");
            using (CmdbController accessor = new CmdbController(notify))
            {
                accessor.DeleteDatacenter(datacenter, true);
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "DeleteDatacenter");
        }

        /// <summary>
        /// Forwards with isOnlyVMServer false.
        /// </summary>
        public static void UpdateDatacenter(PhysicalGroup datacenter, DatacenterStructure update, Manager vmManager, NotifyMessageDelegate notify)
        {
            UpdateDatacenter(datacenter, update, vmManager, false, notify);
        }

        /// <summary>
        /// All three object arguments are required here, including vmManager, which
        /// DeleteDatacenter does not need.
        /// </summary>
        public static void UpdateDatacenter(PhysicalGroup datacenter, DatacenterStructure update, Manager vmManager, bool isOnlyVMServer, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(datacenter, "datacenter");
            CheckArgumentIsNotNull(update, "update");
            CheckArgumentIsNotNull(vmManager, "vmManager");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "UpdateDatacenter");
            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                using (CmdbController accessor = new CmdbController(notify))
                {
                    accessor.UpdateDatacenter(datacenter, update, vmManager, isOnlyVMServer);
                }
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "UpdateDatacenter");
        }
        #endregion

        #region  VMServer
        /// <summary>
        /// The manager and the target datacenter must both be supplied; the trace, lock and
        /// controller pattern matches the other create methods.
        /// </summary>
        public static void CreateVMServer(VMServerMachineStructure create, Manager vmManager, PhysicalGroup datacenter, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(create, "create");
            CheckArgumentIsNotNull(vmManager, "vmManager");
            CheckArgumentIsNotNull(datacenter, "datacenter");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "CreateVMServer");
            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                using (CmdbController accessor = new CmdbController(notify))
                {
                    // The controller takes the datacenter before the manager, the reverse of this
                    // method's parameter order, so swapping the arguments here would pass objects
                    // of the wrong types.
                    accessor.CreateVMServer(create, datacenter, vmManager);
                }
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "CreateVMServer");
        }

        /// <summary>
        /// Convenience overload that passes deleteInUse as true.
        /// </summary>
        public static void DeleteVMServer(Machine vmServer, Manager vmManager, NotifyMessageDelegate notify)
        {
            DeleteVMServer(vmServer, vmManager, true, notify);
        }

        /// <summary>
        /// No lock is taken; deleteInUse is the only behaviour switch a caller can set, and it
        /// reaches the controller unchanged.
        /// </summary>
        public static void DeleteVMServer(Machine vmServer, Manager vmManager, bool deleteInUse, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(vmServer, "vmServer");
            CheckArgumentIsNotNull(vmManager, "vmManager");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "DeleteVMServer");
            using (CmdbController accessor = new CmdbController(notify))
            {
                accessor.DeleteVMServer(vmServer, vmManager, deleteInUse);
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "DeleteVMServer");
        }

        /// <summary>
        /// The UpdateVMServer overloads all end in the six-argument version; unspecified arguments
        /// default to dstDatacenter null, isOnlyVMServer false and reserveRequest false.
        /// </summary>
        public static void UpdateVMServer(Machine vmServer, VMServerMachineStructure update, NotifyMessageDelegate notify)
        {
            UpdateVMServer(vmServer, update, null, false, notify);
        }

        /// <summary>
        /// Same as the two-argument form, but with a destination datacenter; still isOnlyVMServer
        /// false and reserveRequest false.
        /// </summary>
        public static void UpdateVMServer(Machine vmServer, VMServerMachineStructure update, PhysicalGroup dstDatacenter, NotifyMessageDelegate notify)
        {
            UpdateVMServer(vmServer, update, dstDatacenter, false, notify);
        }

        public static void UpdateVMServer(Machine vmServer, VMServerMachineStructure update, bool isOnlyVMServer, NotifyMessageDelegate notify)
        {
            UpdateVMServer(vmServer, update, null, isOnlyVMServer, notify);
        }

        /// <summary>
        /// Example of the chain: a call with a datacenter and isOnlyVMServer true reaches the full
        /// method as (vmServer, update, dstDatacenter, true, false, notify).
        /// </summary>
        public static void UpdateVMServer(Machine vmServer, VMServerMachineStructure update, PhysicalGroup dstDatacenter, bool isOnlyVMServer, NotifyMessageDelegate notify)
        {
            UpdateVMServer(vmServer, update, dstDatacenter, isOnlyVMServer, false, notify);
        }

        /// <summary>
        /// Keeps the datacenter null while letting the caller set both flags.
        /// </summary>
        public static void UpdateVMServer(Machine vmServer, VMServerMachineStructure update, bool isOnlyVMServer, bool reserveRequest, NotifyMessageDelegate notify)
        {
            UpdateVMServer(vmServer, update, null, isOnlyVMServer, reserveRequest, notify);
        }

        /// <summary>
        /// Only vmServer and update are checked for null; dstDatacenter may be null, because the
        /// shorter overloads pass null for it.
        /// </summary>
        public static void UpdateVMServer(Machine vmServer, VMServerMachineStructure update, PhysicalGroup dstDatacenter, bool isOnlyVMServer, bool reserveRequest, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(vmServer, "vmServer");
            CheckArgumentIsNotNull(update, "update");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "UpdateVMServer");
            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                using (CmdbController accessor = new CmdbController(notify))
                {
                    accessor.UpdateVMServer(vmServer, update, dstDatacenter, isOnlyVMServer, reserveRequest);
                }
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "UpdateVMServer");
        }
        #endregion

        #region  VM
        /// <summary>
        /// The VM server is typed as Manager here rather than Machine, and all three object
        /// arguments are required.
        /// </summary>
        public static void CreateVM(VMStructure create, Manager vmManager, Manager vmServer, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(create, "create");
            CheckArgumentIsNotNull(vmManager, "vmManager");
            CheckArgumentIsNotNull(vmServer, "vmServer");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "CreateVM");
            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                using (CmdbController accessor = new CmdbController(notify))
                {
                    // The controller takes the server before the manager, the reverse of this
                    // method's parameter order.
                    accessor.CreateVM(create, vmServer, vmManager);
                }
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "CreateVM");
        }

        /// <summary>
        /// Removes a VM without taking the lock, always passing true as the controller's second
        /// argument.
        /// </summary>
        public static void DeleteVM(Machine vm, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(vm, "vm");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "DeleteVM");

            using (CmdbController accessor = new CmdbController(notify))
            {
                accessor.DeleteVM(vm, true);
            }

            Logger.Cmdb.Trace(Resource.Cmdb_End, "DeleteVM");
        }

        /// <summary>
        /// Forwards with dstVMServer null and reserveRequest false.
        /// </summary>
        public static void UpdateVM(Machine vm, VMStructure update, ManagerType vmServerType,
                                    NotifyMessageDelegate notify)
        {
            UpdateVM(vm, update, null, vmServerType, notify);
        }

        public static void UpdateVM(Machine vm, VMStructure update, Manager dstVMServer, ManagerType vmServerType,
                                    NotifyMessageDelegate notify)
        {
            UpdateVM(vm, update, dstVMServer, vmServerType, false, notify);
        }

        /// <summary>
        /// Keeps the destination server null while passing the caller's reserveRequest.
        /// </summary>
        public static void UpdateVM(Machine vm, VMStructure update, ManagerType vmServerType,
                                    bool reserveRequest, NotifyMessageDelegate notify)
        {
            UpdateVM(vm, update, null, vmServerType, reserveRequest, notify);
        }

        /// <summary>
        /// dstVMServer may be null; only vm and update are checked.
        /// </summary>
        public static void UpdateVM(Machine vm, VMStructure update, Manager dstVMServer, ManagerType vmServerType,
                                    bool reserveRequest, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(update, "update");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "UpdateVM");

            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                using (CmdbController accessor = new CmdbController(notify))
                {
                    // Four values reach the controller: vm, update, dstVMServer and
                    // reserveRequest.
                    accessor.UpdateVM(vm, update, dstVMServer, reserveRequest);
                }
            }

            Logger.Cmdb.Trace(Resource.Cmdb_End, "UpdateVM");
        }

        /// <summary>
        /// Takes no notify delegate, so the controller is built with its parameterless constructor;
        /// no lock is taken, and the destination server must be non-null.
        /// </summary>
        public static void MoveVM(Machine vm, Manager dstVMServer, ManagerType vmServerType)
        {
            CheckArgumentIsNotNull(vm, "vm");
            CheckArgumentIsNotNull(dstVMServer, "dstVMServer");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "MoveVM");

            using (CmdbController accessor = new CmdbController())
            {
                accessor.MoveVM(vm, dstVMServer);
            }

            Logger.Cmdb.Trace(Resource.Cmdb_End, "MoveVM");
        }

        /// <summary>
        /// Runs under the CreateMachine lock, so this cleanup for the given manager cannot
        /// interleave with a locked create or update from this class.
        /// </summary>
        public static void DeleteGarbageVM(Manager vmManager, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(vmManager, "vmManager");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "DeleteGarbageVM");
            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                using (CmdbController accessor = new CmdbController(notify))
                {
                    accessor.DeleteGarbageVM(vmManager);
                }
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "DeleteGarbageVM");
        }
        #endregion

        #region  DiskTemplate
        /// <summary>
        /// customProfile is not null-checked, so a null profile reaches the controller unchanged;
        /// only template and manager are required.
        /// </summary>
        public static void CreateTemplate(Scenario template, CustomProfile customProfile, Manager manager, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(template, "template");
            CheckArgumentIsNotNull(manager, "manager");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "CreateTemplate");
            // CMDBに対して書き込みを行うチェック処理とリソース作成処理は
            // 一連の処理として実行する必要があるため、
            // CmdbUtilityの直下でロックする。
            lock (SystemCommonMutex.CreateMachine)
            {
                using (CmdbController accessor = new CmdbController(notify))
                {
                    accessor.CreateTemplate(template, customProfile, manager);
                }
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "CreateTemplate");
        }

        /// <summary>
        /// The master-VM overload checks masterVM as well but, unlike the other CreateTemplate
        /// overload, takes no lock.
        /// </summary>
        public static void CreateTemplate(Scenario template, CustomProfile customProfile, Machine masterVM, Manager manager, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(template, "template");
            CheckArgumentIsNotNull(masterVM, "masterVM");
            CheckArgumentIsNotNull(manager, "manager");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "CreateTemplate");
            using (CmdbController accessor = new CmdbController(notify))
            {
                accessor.CreateTemplate(template, customProfile, masterVM, manager);
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "CreateTemplate");
        }

        /// <summary>
        /// Deletion always passes true as the controller's second argument; no lock is taken.
        /// </summary>
        public static void DeleteTemplate(Scenario template, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(template, "template");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "DeleteTemplate");
            using (CmdbController accessor = new CmdbController(notify))
            {
                accessor.DeleteTemplate(template, true);
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "DeleteTemplate");
        }

        /// <summary>
        /// Saves the changed template object itself; there is no separate update structure.
        /// </summary>
        public static void UpdateTemplate(Scenario template, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(template, "template");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "UpdateTemplate");
            using (CmdbController accessor = new CmdbController(notify))
            {
                accessor.UpdateTemplate(template);
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "UpdateTemplate");
        }
        #endregion

        #region DeviceVlan
        /// <summary>
        /// Creates a VLAN under the given virtual switch; both arguments are required and no lock
        /// is taken.
        /// </summary>
        public static void CreateVlan(DeviceVlanStructure create, NetworkDevice vswitch, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(create, "create");
            CheckArgumentIsNotNull(vswitch, "vswitch");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "CreateVlan");
            using (CmdbController accessor = new CmdbController(notify))
            {
                accessor.CreateVlan(create, vswitch);
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "CreateVlan");
        }
        /// <summary>
        /// Passes only the VLAN to the controller, with no extra flag, unlike the other delete
        /// methods.
        /// </summary>
        public static void DeleteVlan(DeviceVlan vlan, NotifyMessageDelegate notify)
        {
            CheckArgumentIsNotNull(vlan, "vlan");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "DeleteVlan");
            using (CmdbController accessor = new CmdbController(notify))
            {
                accessor.DeleteVlan(vlan);
            }
            Logger.Cmdb.Trace(Resource.Cmdb_End, "DeleteVlan");
        }
        #endregion

        #region ReadStructure

        /// <summary>
        /// Read the VM manager settiongs from cluster and resource group database
        /// </summary>
        /// <param name="vmManager">Specify the manager to be read</param>
        /// <returns>VMManagerStructure to contain the settings</returns>
        public static VMManagerStructure ReadStructure(Manager vmManager)
        {
            // ReadStructure writes no start or end trace, unlike the create, update and delete
            // wrappers.
            CheckArgumentIsNotNull(vmManager, "vmManager");

            using (CmdbController accessor = new CmdbController())
            {
                // Returning inside the using block still disposes the controller after
                // ReadVMManager has produced its result and before the caller receives it.
                return accessor.ReadVMManager(vmManager);
            }
        }
        #endregion

        #region  Update
        /// <summary>
        /// マネージャをデータベースに保存します。
        /// </summary>
        /// <param name="manager">Specify the manager to be update</param>
        /// <param name="updatePassword">パスワードを更新するなら<c>true</c></param>
        public static void UpdateManager(Manager manager, bool updatePassword)
        {
            // Neither a trace nor a lock is used, and the controller gets no notify delegate;
            // updatePassword goes through unchanged.
            CheckArgumentIsNotNull(manager, "manager");

            using (CmdbController accessor = new CmdbController())
            {
                accessor.UpdateManager(manager, updatePassword);
            }
        }

        /// <summary>
        /// Same untraced, unlocked pattern as UpdateManager, for a physical group.
        /// </summary>
        public static void UpdatePhysicalGroup(PhysicalGroup physicalGroup)
        {
            CheckArgumentIsNotNull(physicalGroup, "physicalGroup");

            using (CmdbController accessor = new CmdbController())
            {
                accessor.UpdatePhysicalGroup(physicalGroup);
            }
        }

        /// <summary>
        /// Same untraced, unlocked pattern, for a single machine.
        /// </summary>
        public static void UpdateMachine(Machine machine)
        {
            CheckArgumentIsNotNull(machine, "machine");

            using (CmdbController accessor = new CmdbController())
            {
                accessor.UpdateMachine(machine);
            }
        }
        #endregion

        #region  Infra-VM
        /// <summary>
        /// Both the partition and the destination server are required; the call is traced but not
        /// locked and receives no notify delegate.
        /// </summary>
        public static void SwitchVMServerStorage(DiskPartition diskPartition, Machine dstVMServer)
        {
            CheckArgumentIsNotNull(diskPartition, "diskPartition");
            CheckArgumentIsNotNull(dstVMServer, "dstVMServer");

            Logger.Cmdb.Trace(Resource.Cmdb_Start, "SwitchVMServerStorage");

            using (CmdbController accessor = new CmdbController())
            {
                accessor.SwitchVMServerStorage(diskPartition, dstVMServer);
            }

            Logger.Cmdb.Trace(Resource.Cmdb_End, "SwitchVMServerStorage");
        }
        #endregion

        #region  Other
        /// <summary>
        /// Get summary information(Memory, relations between server and core) of machines from cmdb
        /// </summary>
        /// <param name="machines">machines for getting summary information</param>
        /// <param name="machineSummary">summary (target server -> source servers )</param>
        public static void ComplementMachineSummary(ICollection<Machine> machines, Dictionary<Guid, MachineSummary> machineSummary)
        {
            // Both collections must be non-null, but an empty machines collection is not rejected
            // and is forwarded as is.
            CheckArgumentIsNotNull(machines, "machines");
            CheckArgumentIsNotNull(machineSummary, "machineSummary");

            using (CmdbController accessor = new CmdbController())
            {
                // The dictionary is a reference type, so whatever the controller adds to it or
                // changes in it is visible to the caller after the call; the method itself returns
                // nothing.
                accessor.ComplementMachineSummary(machines, machineSummary);
            }
        }
        #endregion

        /// <summary>
        /// Takes object, so a value-type argument would be boxed and never count as null; only
        /// reference arguments can fail this check.
        /// </summary>
        private static void CheckArgumentIsNotNull(object value, string parameterName)
        {
            if (value == null)
            {
                // The thrown exception's ParamName is the string the caller passed in, so each
                // wrapper must pass its own parameter name to report the right argument.
                throw new ArgumentNullException(parameterName);
            }
        }
    }
}
