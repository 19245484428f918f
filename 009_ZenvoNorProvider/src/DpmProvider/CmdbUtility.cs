/*
 * Writes data reported by DPM into the CMDB for a set of machines and returns those whose update
 * finished. Each machine is handled on its own under a writer-mode Reservation. The first
 * transaction reloads the machine and may reserve it. It then either strips the group location
 * from a deleted machine or updates its details and NIC parts, and commits. A second transaction
 * syncs installed hotfixes and applications, plus the OS name for KVM types. Any exception is
 * logged and yields null, and the reservation is released on every exit; GetMachineList and
 * GetNicParts(Machine) are separate read helpers with their own transactions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZenvoNor.ConfigurationManagement;
using ZenvoNor.Model;
using ZenvoNor.Provider.DpmProvider.DpmLibWrapper;

namespace ZenvoNor.Provider.DpmProvider
{
    /// <summary>
    /// Cmdbの操作を行うクラスです。
    /// </summary>
    internal class CmdbUtility
    {
        /// <summary>
        /// Owner recorded on each machine's reservation and passed again to DeleteReservation in
        /// the finally block, so both places must use this same value.
        /// </summary>
        private const string OWNER = "WinlinuxDpmProvider";
        /// <summary>
        /// Extended-parameter key for the DPM group path: UpdateDetail overwrites it on each update
        /// and the deleted-machine path removes it.
        /// </summary>
        private const string DPM_GROUP_LOCATION = "DPM_GroupLocation";

        /// <summary>
        /// DPMから取得した情報でマシンを更新します。
        /// </summary>
        /// <param name="machines"></param>
        internal static List<Machine> UpdateMachines(Dictionary<Machine, DpmTgtData> machines)
        {
            // Default mode: reserve the machine in the database and keep NIC parts that DPM no
            // longer reports.
            return UpdateMachines(machines, true, false);
        }

        /// <summary>
        /// DPMから取得した情報でマシンを更新します。
        /// </summary>
        /// <param name="machines"></param>
        /// <param name="isReserveDb"></param>
        /// <param name="isDeleteNic"></param>
        internal static List<Machine> UpdateMachines(Dictionary<Machine, DpmTgtData> machines, bool isReserveDb, bool isDeleteNic)
        {
            // Only machines for which UpdateMachine returned non-null are collected, so the result
            // can be shorter than the input and is empty for an empty dictionary.
            List<Machine> updatedMachines = new List<Machine>();

            foreach (KeyValuePair<Machine, DpmTgtData> machine in machines)
            {
                // Each entry gets its own reservation and transactions, so a failure on one
                // machine is logged there and does not stop the loop or undo machines already
                // committed.
                Machine updateMachine = UpdateMachine(machine.Key, machine.Value, isReserveDb, isDeleteNic);
                if (updateMachine != null)
                {
                    updatedMachines.Add(updateMachine);
                }
            }
            return updatedMachines;
        }

        internal static Machine UpdateMachine(Machine machine, DpmTgtData dpmTgtData)
        {
            // Same defaults as the list overload: reserve in the database, do not delete
            // unreported NICs.
            return UpdateMachine(machine, dpmTgtData, true, false);
        }

        internal static Machine UpdateMachine(Machine machine, DpmTgtData dpmTgtData, bool isReserveDb, bool isDeleteNic)
        {
            string MethodName = Utility.GetMethodName();

            // The reservation object is disposed when this block ends, after the finally below has
            // released this machine's entry.
            using (Reservation reserve = new Reservation(MappedFileMode.Writer))
            {
                // Built before the try so the finally can always pass it to DeleteReservation,
                // even when isReserveDb is false or TryCreate fails.
                Model.Reservation reservation = new Model.Reservation(machine.Identifier, OWNER);
                try
                {
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        // Decisions below are made on the state stored in the CMDB, refreshed
                        // through the machine Dao, not on whatever the caller's object held.
                        Reload(session, ref machine);

                        if (isReserveDb)
                        {
                            // When the reservation cannot be taken, the method returns null before
                            // any write; the finally still runs.
                            if (!reserve.TryCreate(new Model.Reservation[] { reservation }))
                            {
                                DpmProviderLog.Warning(MethodName, string.Format("Could not get reservation of the machine({0}). (UUID:{1})", Utility.GetServerName(machine), machine.Uuid.ToString()));
                                return null;
                            }
                        }

                        // For a machine judged deleted, only the group-location parameter is
                        // removed and committed; details, NICs and software are left alone and the
                        // machine is not reported as updated.
                        if (Utility.IsDeletedMachine(machine, dpmTgtData))
                        {
                            DeleteExtendedParameters(session, machine, DPM_GROUP_LOCATION);
                            session.Commit();
                            return null;
                        }

                        // Returns before Commit, so nothing is written for a machine whose data
                        // Utility.CanGetData rejects.
                        if (!Utility.CanGetData(machine, dpmTgtData))
                        {
                            return null;
                        }

                        // Details and NIC parts are written in the same transaction and committed
                        // together.
                        UpdateDetail(session, machine, dpmTgtData);
                        UpdateNic(session, machine, dpmTgtData, isDeleteNic);
                        session.Commit();
                    }

                    // Software is committed separately: if this step throws, the detail and NIC
                    // changes already committed above remain, while the machine is still logged
                    // and null is returned.
                    using (Transaction session = Cmdb.Default.GetTransaction())
                    {
                        UpdateInstalledSoftware(session, machine, dpmTgtData);


                        // The OS name is synced only for machine types accepted by Utility.IsKvm.
                        if (Utility.IsKvm(machine.Type))
                        {
                            UpdateOsName(session, machine, dpmTgtData.OSName);
                        }
                        session.Commit();
                    }

                    // The same machine object passed in, now holding the values set by
                    // UpdateDetail, including any UUID filled in.
                    return machine;
                }
                catch (Exception e)
                {
                    // Exceptions from either transaction land here; the warning names the machine
                    // and its UUID, and control falls through to return null.
                    DpmProviderLog.Warning(MethodName, string.Format("Could not update the machine({0}). Cause:{1} (UUID:{2})",
                                                                      Utility.GetServerName(machine), e.Message, machine.Uuid.ToString()));
                }
                finally
                {
                    // Runs on every exit from the try, including the early null returns.
                    Utility.DeleteReservation(machine.Identifier, OWNER, reserve, reservation);
                }
            }
            return null;
        }

        #region Update

        private static void UpdateDetail(Transaction session, Machine machine, DpmTgtData dpmTgtData)
        {
            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            string MethodName = Utility.GetMethodName();

            // A UUID is filled in only when the machine has none and DPM reports one; UpdateUuid
            // can still decline it.
            if (machine.Uuid == Guid.Empty && !string.IsNullOrEmpty(dpmTgtData.Uuid))
            {
                UpdateUuid(session, ref machine, dpmTgtData.Uuid);
            }

            // Name, power status and OS status are taken from DPM only when every manager of the
            // machine is of type Deploy.
            if (IsManagedOnlyByDpm(session, machine))
            {
                machine.Name = Utility.GetMachineName(dpmTgtData);
                // The raw DPM power value is first converted, then combined with the machine's
                // current state by the two-argument overload.
                machine.PowerStatus = Utility.GetPowerStatus(machine, Utility.GetPowerStatus(dpmTgtData.PowerStatus));
                machine.OperatingSystemStatus = Utility.GetOperatingSystemStatus(dpmTgtData.PowerStatus);
            }

            if (Utility.IsDeletePending(machine))
            {
                Utility.ClearDeletePending(machine);
            }

            // The lost flag is cleared only when the machine's running server group is of type
            // Physical.
            if (IsPhysicalModel(session, machine) && Utility.IsLost(machine))
            {
                Utility.ClearLost(machine);
            }

            // The group path is overwritten on every update, and this single Update writes all
            // field changes made above.
            machine.ExtendedParameters[DPM_GROUP_LOCATION] = dpmTgtData.GroupPath;
            machineDao.Update(machine);
        }

        private static void UpdateUuid(Transaction session, ref Machine machine, string uuid)
        {
            Guid machineUuid = Guid.Empty;
            // If the string does not convert to a GUID, the machine's UUID stays empty.
            if(Utility.TryConvert(uuid, ref machineUuid))
            {
                 // An empty GUID, or one already held by any machine in the CMDB, is skipped so
                 // that no two machines share a UUID.
                 if (machineUuid == Guid.Empty || IsExistUuid(session, machineUuid))
                    {
                        return;
                    }
                DpmProviderLog.Trace(Utility.GetMethodName(),string.Format("Update UUID: {0}", uuid.ToString()));
                machine.Uuid = machineUuid;
            }
        }

        private static void UpdateNic(Transaction session, Machine machine, DpmTgtData dpmTgtData, bool isDelete)
        {
            // With no MAC addresses nothing changes, not even deletion when isDelete is true.
            if (dpmTgtData.MacAddressList == null || dpmTgtData.MacAddressList.Count() == 0)
            {
                return;
            }

            PartsGroup partsGroup = GetPartsGroup(session, machine);
            if (partsGroup == null)
            {
                // PartsGroupがないデータに対しPartsを作成するとDB内のデータが壊れるので最初に作成する。
                CreatePartsGroup(session, machine);
                // Re-read after creation so the parts created below connect to the stored group.
                partsGroup = GetPartsGroup(session, machine);
            }

            // Example: "00-1a-2b-3c-4d-5e" becomes "00:1A:2B:3C:4D:5E". Stored addresses are
            // compared by plain string equality, so this must happen before any lookup.
            List<string> macAddressList = new List<string>();
            foreach (string s in dpmTgtData.MacAddressList)
            {
                // 大文字 ＆ ":"区切りに変換する。
                macAddressList.Add(s.ToUpper().Replace('-',':'));
            }

            // The first reported address is treated as the primary NIC.
            UpdatePrimaryNicParts(session, machine, macAddressList[0], partsGroup);

            for (int i = 1; i < macAddressList.Count; i++)
            {
                // IsExistNic is also true when another machine owns the address; UpdateOwner then
                // finds no part on this machine and does nothing, so no duplicate part is created.
                if (IsExistNic(session, machine, macAddressList[i]))
                {
                    // すでに存在する場合、BMCMACが変わっている可能性があるため
                    // DpmがManignしているという印だけつける
                    UpdateOwner(session, machine, macAddressList[i]);
                    continue;
                }
                CreateNicParts(session, machine, macAddressList[i], partsGroup);
            }

            // Deletion receives the full normalized list, primary address included, so every
            // reported address is kept.
            if (isDelete)
            {
                DeleteNicParts(session, machine, macAddressList);
            }
        }

        private static void UpdatePrimaryNicParts(Transaction session, Machine machine, string primaryMacAddress, PartsGroup partsGroup)
        {
            // The primary part is the NIC whose Location is "Primary" or "1".
            Parts primaryNicParts = GetPrimaryNicParts(session, machine);
            if (primaryNicParts == null)
            {
                // With no primary part, one is created only if the address is not already on this
                // machine or any other.
                if (!IsExistNic(session, machine, primaryMacAddress))
                {
                    CreatePrimaryNicParts(session, machine, primaryMacAddress, partsGroup);
                }
                return;
            }

            // A primary part with no address gets the reported address and the DPM mark.
            if (primaryNicParts.Address == null)
            {
                UpdateNicParts(session, primaryNicParts, primaryMacAddress);
                return;
            }

            // When the primary part holds a different address, the new address is added as an
            // ordinary NIC instead of replacing it; an equal address needs no change.
            if (primaryNicParts.Address != primaryMacAddress && !IsExistNic(session, machine, primaryMacAddress))
            {
                CreateNicParts(session, machine, primaryMacAddress, partsGroup);
            }
        }

        #region InstalledSoftware

        private static void UpdateInstalledSoftware(Transaction session, Machine machine, DpmTgtData dpmTgtData)
        {
            // Stored hotfixes and applications are indexed by name. Entries still left after
            // matching against DPM are deleted. Two stored entries of one type with the same name
            // make Add throw, which UpdateMachine catches and logs.
            Dictionary<string, InstalledSoftware> hfList = new Dictionary<string, InstalledSoftware>();
            Dictionary<string, InstalledSoftware> appList = new Dictionary<string, InstalledSoftware>();
            ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware installwrdSoftwareDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware>();

            // Records of other types, such as the OS record, are not indexed, so this method never
            // deletes them.
            foreach (InstalledSoftware software in installwrdSoftwareDao.Enumerate(machine))
            {
                if (software.Type == SoftwareType.HotFix)
                {
                    hfList.Add(software.Name, software);
                }
                else if (software.Type == SoftwareType.Application)
                {
                    appList.Add(software.Name, software);
                }
            }

            bool isUpdate = false;

            // Shared by both loops, so a name is handled once. Example: hotfixes ["KB1","KB1"] and
            // applications ["KB1"] handle one hotfix KB1; the application loop skips it, and a
            // stored application named KB1 stays in appList and is deleted.
            List<string> nameList = new List<string>();

            foreach (string hfName in dpmTgtData.HFNameList)
            {
                if (nameList.Contains(hfName))
                {
                    continue;
                }
                nameList.Add(hfName);

                // A match is removed from the index so it survives the deletion pass below.
                if (hfList.ContainsKey(hfName))
                {
                    hfList.Remove(hfName);
                }
                else
                {
                    CreateInstalledSoftware(session, machine, SoftwareType.HotFix, hfName);
                    isUpdate = true;
                }
            }

            foreach (string appName in dpmTgtData.AppNameList)
            {
                if (nameList.Contains(appName))
                {
                    continue;
                }
                nameList.Add(appName);

                if (appList.ContainsKey(appName))
                {
                    appList.Remove(appName);
                }
                else
                {
                    CreateInstalledSoftware(session, machine, SoftwareType.Application, appName);
                    isUpdate = true;
                }
            }

            if (hfList.Count > 0)
            {
                DeleteInstalledSoftware(session, hfList);
                isUpdate = true;
            }

            if (appList.Count > 0)
            {
                DeleteInstalledSoftware(session, appList);
                isUpdate = true;
            }

            // Notification is sent only when something was created or deleted; an unchanged list
            // triggers no call.
            if (isUpdate)
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                machineDao.NotifyCollectSoftware(machine);
            }
        }

        #endregion //InstalledSoftware

        #region Common

        internal static void UpdateOsName(Transaction session, Machine machine, string name)
        {
            string MethodName = Utility.GetMethodName();

            // A null or empty OS name leaves any stored OS record as it is.
            if (string.IsNullOrEmpty(name))
            {
                return;
            }

            // The first record of type OS is taken; if none exists, one is created.
            InstalledSoftware installedSoftware = GetInstalledSoftware(session, machine, SoftwareType.OS);
            if (installedSoftware == null)
            {
                DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("Add OS name({0}) to the machine({1}).", name, Utility.GetServerName(machine)));
                CreateInstalledSoftware(session, machine, SoftwareType.OS, name);
                return;
            }

            // An existing OS record is renamed in place, not replaced.
            if (installedSoftware.Name != name)
            {
                DpmProviderLog.Trace(MethodName, string.Format("The machine({0}) update OS name. OldOsName: ({1}), NewOsName: ({2})",
                                                               Utility.GetServerName(machine), installedSoftware.Name, name));
                UpdateInstalledSoftware(session, installedSoftware, name);
            }
        }

        private static void Reload(Transaction session, ref Machine machine)
        {
            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            machineDao.Reload(machine);
        }

        private static bool IsExistUuid(Transaction session, Guid uuid)
        {
            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            machineDao.ExtendedParameterFlag = false;
            // The GUID is turned into bytes and then into a UUID list for the lookup, and any
            // machine found counts as a match.
            Machine operationTargetMachine = machineDao.ReadByUuidList(ZenvoNor.Utility.CreateUuidList(uuid.ToByteArray()));
            if (operationTargetMachine != null)
            {
                DpmProviderLog.Trace(Utility.GetMethodName(), string.Format("UUID({0}) is already exist. Machine: {1}", uuid.ToString(), Utility.GetServerName(operationTargetMachine)));
                return true;
            }

            return false;
        }

        private static bool IsPhysicalModel(Transaction session, Machine machine)
        {
            ZenvoNor.ConfigurationManagement.Dao.ServerGroup serverGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.ServerGroup>();
            ServerGroup serverGroup = serverGroupDao.GetRunning(machine);
            // True only when a running server group exists and its type is Physical.
            if (serverGroup != null && serverGroup.Type == ServerGroupType.Physical)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 管理者が業者IDのみかどうか
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machine"></param>
        /// <returns></returns>
        private static bool IsManagedOnlyByDpm(Transaction session, Machine machine)
        {
            // Starts false so that a machine with no managers at all is not treated as managed
            // only by DPM.
            bool isOnlyDpm = false;
            ZenvoNor.ConfigurationManagement.Dao.Manager managerDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Manager>();

            foreach (Manager manager in managerDao.Enumerate(machine))
            {
                if (manager.Type == ManagerType.Deploy)
                {
                    isOnlyDpm = true;
                }
                else
                {
                    // Returns false at the first manager of another type. Example: [Deploy,
                    // Deploy] gives true, while [Deploy, other] or an empty list gives false.
                    return false;
                }
            }
            return isOnlyDpm;
        }

        #endregion //Common

        #endregion //Update

        #region Create

        /// <summary>
        /// マシンにぶら下がるパーツグループを作成
        /// </summary>
        /// <param name="session"></param>
        /// <param name="machine"></param>
        private static void CreatePartsGroup(Transaction session, Machine machine)
        {
            ZenvoNor.ConfigurationManagement.Dao.PartsGroup partsGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PartsGroup>();

            PartsGroup partsGroup = new PartsGroup();
            partsGroup.Type = PartsGroupType.Nic;
            // The group is created before it is connected to the machine. Its Nic type lets
            // GetPartsGroup find it afterwards.
            partsGroupDao.Create(partsGroup);
            PartsGroupCollection connectCollection = new PartsGroupCollection();
            connectCollection.Add(partsGroup);
            partsGroupDao.Connect(machine, connectCollection);
        }

        private static void CreatePrimaryNicParts(Transaction session, Machine machine, string macAddress, PartsGroup partsGroup)
        {
            ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();

            Parts nic = new Parts();
            nic.Address = macAddress;
            // Location "1" makes this part the primary for GetPrimaryNicParts and keeps
            // DeleteNicParts from removing it.
            nic.Location = "1";
            nic.Type = PartsType.Nic;
            // New parts are NotManaged with the DPM sub-status, which is what IsManagedByDpm
            // checks later.
            nic.ManagedStatus = ManagedStatus.NotManaged;
            nic.ManagedSubStatus = ManagedSubStatus.ManagedByDpm;
            partsDao.Create(nic);

            PartsCollection connectCollection = new PartsCollection();
            connectCollection.Add(nic);
            partsDao.Connect(partsGroup, connectCollection);
        }

        private static void CreateNicParts(Transaction session, Machine machine, string macAddress, PartsGroup partsGroup)
        {
            ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();

            // No Location is set, which is one of the conditions under which DeleteNicParts may
            // delete the part later.
            Parts nic = new Parts();
            nic.Address = macAddress;
            nic.Type = PartsType.Nic;
            nic.ManagedStatus = ManagedStatus.NotManaged;
            nic.ManagedSubStatus = ManagedSubStatus.ManagedByDpm;
            partsDao.Create(nic);

            PartsCollection connectCollection = new PartsCollection();
            connectCollection.Add(nic);
            partsDao.Connect(partsGroup, connectCollection);
        }

        #endregion //Create

        #region Update

        private static void UpdateNicParts(Transaction session, Parts parts, string macAddress)
        {
            ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();
            // The address is set on the object returned by GetPrimaryNicParts, and Update then
            // stores it together with the DPM mark.
            parts.Address = macAddress;

            if (!Utility.IsManagedByDpm(parts))
            {
                Utility.AddManagedByDpm(parts);
            }
            partsDao.Update(parts);
        }

        private static void UpdateOwner(Transaction session, Machine machine, string macAddress)
        {
            Parts nicParts = GetNicParts(session, machine, macAddress);
            // No NIC on this machine holds the address, for example when it belongs to another
            // machine, so nothing is marked.
            if (nicParts == null)
            {
                return;
            }

            UpdateOwner(session, machine, nicParts);
        }

        private static void UpdateOwner(Transaction session, Machine machine, Parts parts)
        {
            ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();

            if (!Utility.IsManagedByDpm(parts))
            {
                Utility.AddManagedByDpm(parts);
            }
            // Update is issued even when the part already carried the DPM mark.
            partsDao.Update(parts);
        }

        #endregion //Update

        #region Delete

        internal static void DeleteNicParts(Transaction session, Machine machine, List<string> dpmMacAddressList)
        {
            string MethodName = Utility.GetMethodName();
            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

            // Nothing is removed or unmarked while the machine is running.
            if (machineDao.IsRunning(machine))
            {
                return;
            }

            ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();

            foreach (Parts parts in partsDao.Enumerate(machine, PartsType.Nic))
            {
                // Primary parts are never deleted or unmarked here.
                if (parts.Location == "Primary" || parts.Location == "1")
                {
                    continue;
                }
                // Parts whose address DPM still reports are kept unchanged.
                if (dpmMacAddressList.FindAll(delegate(string dpmAddress) { return dpmAddress == parts.Address; }).Count > 0)
                {
                    continue;
                }

                // A part is deleted only if it is managed only by DPM, has no device port, and has
                // an empty Location; otherwise only its DPM mark is cleared, and parts without the
                // mark are untouched.
                if (Utility.IsManagedOnlyByDpm(parts)
                && !IsRelateDevicePort(session, parts)
                && String.IsNullOrEmpty(parts.Location))
                {
                    DpmProviderLog.Trace(MethodName, string.Format("Parts({0}) Delete", parts.Address ?? "null"));
                    partsDao.Delete(parts);
                }
                else if (Utility.IsManagedByDpm(parts))
                {
                    Utility.ClearManagedByDpm(parts);
                    partsDao.Update(parts);
                }
            }
        }
        #endregion //Delete

        #region Get

        private static Parts GetPrimaryNicParts(Transaction session, Machine machine)
        {
            ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();

            Parts primaryNicParts = null;
            // Returns a new Parts object filled from the first NIC found with a primary location,
            // or null if there is none.
            foreach (Parts parts in partsDao.Enumerate(machine, PartsType.Nic))
            {
                if (parts.Location == "Primary" || parts.Location == "1")
                {
                    primaryNicParts = new Parts();
                    primaryNicParts.Copy(parts);
                    break;
                }
            }
            return primaryNicParts;
        }

        private static Parts GetNicParts(Transaction session, Machine machine, string macAddress)
        {
            ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();
            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

            Parts returnParts = null;
            // Searches parts with this address across the CMDB and keeps one connected to this
            // machine. The break ends only the inner loop, so with several matches the last one
            // found is returned.
            foreach (Parts parts in partsDao.Find(macAddress))
            {
                foreach (Machine m in machineDao.Enumerate(parts))
                {
                    if (m.Identifier == machine.Identifier)
                    {
                        returnParts = new Parts();
                        returnParts.Copy(parts);
                        break;
                    }
                }
            }

            return returnParts;
        }

        private static PartsGroup GetPartsGroup(Transaction session, Machine machine)
        {
            ZenvoNor.ConfigurationManagement.Dao.PartsGroup partsGroupDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.PartsGroup>();

            PartsGroup returnPartsGroup = null;
            // Returns a new PartsGroup filled from the first group of type Nic, or null when the
            // machine has none.
            foreach (PartsGroup partsGroup in partsGroupDao.Enumerate(machine))
            {
                if (partsGroup.Type == PartsGroupType.Nic)
                {
                    returnPartsGroup = new PartsGroup();
                    returnPartsGroup.Copy(partsGroup);
                    break;
                }
            }

            return returnPartsGroup;
        }

        private static bool IsExistNic(Transaction session, Machine machine, string macAddress)
        {
            ZenvoNor.ConfigurationManagement.Dao.Parts partsDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();

            // True when this machine already has a NIC with the address.
            foreach (Parts parts in partsDao.Enumerate(machine, PartsType.Nic))
            {
                if (parts.Address == macAddress)
                {
                    return true;
                }
            }

            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();

            // Also true, with an information log, when any machine is found for the address. This
            // keeps one MAC from being added to two machines.
            foreach (Machine tmepMachine in machineDao.Find(macAddress))
            {
                DpmProviderLog.Information(Utility.GetMethodName(), string.Format("NIC({0}) is already exist. Machine:({1}, {2})",
                                                                     macAddress, Utility.GetServerName(tmepMachine), tmepMachine.Uuid.ToString()));
                return true;
            }

            return false;
        }

        #endregion //Get

        #region RelateDevicePort

        private static bool IsRelateDevicePort(Transaction session, Parts parts)
        {
            ZenvoNor.ConfigurationManagement.Dao.DevicePort devicePortDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.DevicePort>();

            // True as soon as the part has any device port; that blocks its deletion in
            // DeleteNicParts.
            foreach (DevicePort devicePort in devicePortDao.Enumerate(parts))
            {
                return true;
            }
            return false;
        }

        #endregion //RelateDevicePort

        #region InstalledSoftware

        private static void CreateInstalledSoftware(Transaction session, Machine machine, SoftwareType type, string name)
        {
            ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware installedSoftwareDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware>();

            InstalledSoftware installedSoftware = new InstalledSoftware();
            // TargetId ties the new record to the machine; UpdateInstalledSoftware and
            // GetInstalledSoftware read records through the machine.
            installedSoftware.TargetId = machine.Identifier;
            installedSoftware.Type = type;
            installedSoftware.Name = name;
            installedSoftwareDao.Create(installedSoftware);
        }

        private static void UpdateInstalledSoftware(Transaction session, InstalledSoftware software, string name)
        {
            ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware installedSoftwareDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware>();

            software.Name = name;
            installedSoftwareDao.Update(software);
        }

        private static void DeleteInstalledSoftware(Transaction session, Dictionary<string, InstalledSoftware> softwareList)
        {
            ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware installedSoftwareDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware>();

            // Deletes every entry left in the dictionary, that is, the stored names DPM no longer
            // reports.
            foreach (KeyValuePair<string, InstalledSoftware> s in softwareList)
            {
                installedSoftwareDao.Delete(s.Value);
            }
        }

        private static InstalledSoftware GetInstalledSoftware(Transaction session, Machine machine, SoftwareType type)
        {
            ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware installedSoftwareDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.InstalledSoftware>();

            InstalledSoftware returnInstalledSoftware = null;
            // Returns a new object filled from the first record of the given type, or null when
            // the machine has none.
            foreach (InstalledSoftware software in installedSoftwareDao.Enumerate(machine))
            {
                if (software.Type == type)
                {
                    returnInstalledSoftware = new InstalledSoftware();
                    returnInstalledSoftware.Copy(software);
                    break;
                }
            }

            return returnInstalledSoftware;
        }

        #endregion //InstalledSoftware

        #region ExtendedParameters

        private static void DeleteExtendedParameters(Transaction session, Machine machine, string propertyName)
        {
            ZenvoNor.ConfigurationManagement.Dao.Machine machineDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
            // The key is removed from the in-memory parameters, and Update then writes the whole
            // machine.
            machine.ExtendedParameters.Remove(propertyName);
            machineDao.Update(machine);
        }

        #endregion //ExtendedParameters


        internal static List<Machine> GetMachineList(ServerGroup serverGroup, Manager manager)
        {
            List<Machine> machines = null;
            // Read-only transaction with no Commit; the list is returned after the session is
            // disposed.
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Machine mdao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Machine>();
                machines = mdao.Enumerate(serverGroup, manager);
            }
            return machines;

        }

        public static List<Parts> GetNicParts(Machine machine)
        {
            List<Parts> nicParts = null;
            using (Transaction session = Cmdb.Default.GetTransaction())
            {
                ZenvoNor.ConfigurationManagement.Dao.Parts pDao = session.GetDao<ZenvoNor.ConfigurationManagement.Dao.Parts>();
                // Uses EnumerateGeneral, not the Enumerate used by the update path, and copies the
                // result into a new list before the session closes.
                nicParts = new List<Parts>(pDao.EnumerateGeneral(machine, PartsType.Nic));
            }
            return nicParts;
        }
    }
}
