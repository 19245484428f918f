/*
 * Checks whether a virtual disk file may be attached, given which machines already use it, and
 * decides whether disk and datastore records can be removed. It also loads the host's processor
 * and memory capability ranges into processorData and memoryData. On newer hosts, migration limits
 * come from the Hyper-V capabilities; registry values read through GetIntFromRegistry can lower
 * them, and the semaphore timeout comes from the registry. Most other members are thin wrappers
 * that forward to HyperVWMI or HyperVWMIV2. They pick the V2 call or a different WMI scope (Scope,
 * scopeV2 or Win32Scope) from the host's Windows Server version flags.
 */
using System.Collections.Generic;

namespace ZenvoNor.Provider.VM.HyperV
{
    using System;
    using System.Management;

    using ZenvoNor.Model;
    using ZenvoNor.Provider;

    internal partial class HyperVScope : HyperVWMIBase, IHyperVMachine
    {
        /// <summary>
        /// Returns normally when the disk may be attached and throws OperationException otherwise.
        /// A missing file throws. A disk unknown to DaoUtility, or used by no machine, passes. A
        /// disk already in use throws unless all of these hold: the host is WS2012R2 but not
        /// WS2016, the controller is IDE, the path is UNC or under the cluster CSV path, sharing is
        /// supported, and no using VM is powered off. In that case a warning is sent through notify
        /// instead.
        /// </summary>
        internal void CheckShareVirtualDiskFile(ControllerType type, string filePath, NotifyMessageDelegate notify)
        {
            // Real file path ( or UNC value )
            string realFilePath = Converter.GetReallyPath(filePath);
            // Exist file?
            if (!IsExistFile(realFilePath))
            {
                throw new OperationException(string.Format(Resources.MSG_VIRTUAL_DISK_FILE_NOT_FOUND, filePath));
            }
            // Check file
            DiskPartition diskPartition = DaoUtility.GetDiskPartitionByName(filePath);
            if (diskPartition == null)
            {
                Debug.Log("Specified disk is not existed in cmdb. disk:{0}", filePath);
                return;
            }
            List<Machine> machineList = DaoUtility.GetMachines(diskPartition);
            if (machineList != null && machineList.Count > 0)
            {
                // ~WS2012R2
                if (!IsLaterWS2012R2)
                {
                    throw new OperationException(string.Format(Resources.MSG_VIRTUAL_DISK_ALREADY_USED, filePath));
                }
                // Multi WindowsServer 2012R2 or later, IDE
                if (type == ControllerType.IDE)
                {
                    // Only UNC paths (a leading double backslash) and paths under the CSV root are
                    // considered for sharing; local paths fall through to the already-used error
                    // below.
                    if (realFilePath.StartsWith("\\\\") || IsInCSV(realFilePath))
                    {
                        if (HyperVWMIV2.IsSupportVirtualDiskShare(this, realFilePath))
                        {
                            // WindowsServer 2016: This VHD is used not of VirtualDiskShare and WindowsServer2012R2 VirtualDiskShare.
                            // Because timing of add and result is miss match.
                            if (IsLaterWS2016)
                            {
                                throw new OperationException(Resources.MSG_VIRTUAL_DISK_ALREADY_USED_WS2016);
                            }
                            else
                            {
                                // Multi VM on Windows Server 2012R2 Virtual Disk Share
                                foreach (Machine targetMachine in machineList)
                                {
                                    // Each machine using the disk is queried only for its power
                                    // state, and a single powered-off VM rejects the attach.
                                    HyperVVM hyperVVM = GetVM(targetMachine, RequiredVMInfo.PowerStatus);
                                    if (hyperVVM.PowerStatus == PowerStatus.PowerOff)
                                    {
                                        throw new OperationException(string.Format(Resources.MSG_VM_SHARED_DISK_INVALID_POWER_STATE, realFilePath, hyperVVM.ElementName));
                                    }
                                }
                                // Sharing is accepted here but reported as a warning, and the
                                // early return skips the final throw.
                                notify.Invoke(EventHistoryLevel.Warning, string.Format(Resources.MSG_VM_SHARED_DISK_WARNING, realFilePath));
                                return;
                            }
                        }
                        else
                        {
                            // WindowsServer 2016: This is not shared parameter.
                            if (IsLaterWS2016)
                            {
                                throw new OperationException(Resources.MSG_VIRTUAL_DISK_ALREADY_USED_WS2016);
                            }
                            else
                            {
                                throw new OperationException(string.Format(Resources.MSG_VM_SHARED_DISK_SETTING, filePath));
                            }
                        }
                    }
                }
                // Reached for SCSI and other non-IDE controllers, and for IDE disks outside UNC or
                // CSV locations.
                throw new OperationException(string.Format(Resources.MSG_VIRTUAL_DISK_ALREADY_USED, filePath));
            }
            else
            {
                Debug.Log("Specified disk is not be used in taltanor. disk:{0}", filePath);
            }
        }

        /// <summary>
        /// Prefix match of the path against cluster.CSVPath; with no cluster object the answer is
        /// false and a debug line is logged.
        /// </summary>
        private bool IsInCSV(string FilePath)
        {
            if (cluster != null)
            {
                return FilePath.StartsWith(cluster.CSVPath);
            }
            else
            {
                Debug.Log("Specified server is not cluster. server:{0}", Hostname);
            }
            return false;
        }

        /// <summary>
        /// Returns true when the file may be deleted, that is when the profile list is null or
        /// empty, or no profile's ParentId is reported as related. The first related profile ends
        /// the scan with false.
        /// </summary>
        internal bool IsDeleteVirtualDiskFile(string diskFilePath)
        {
            List<StorageProfile> storageProfileList = DaoUtility.GetStorageProfilesByName(diskFilePath);
            if (storageProfileList == null)
            {
                Trace.Log("There is no storageProfiles of diskFile:{0}", diskFilePath);
                return true;
            }

            foreach (StorageProfile storageProfile in storageProfileList)
            {
                if (DaoUtility.IsRelatedTarget(storageProfile.ParentId))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Names match case-insensitively, and only the first matching record is deleted. A miss,
        /// or a null list, is only logged, so callers get no indication of the outcome.
        /// </summary>
        internal void DeleteDatastoreFile(string datastoreFileName)
        {
            bool hit = false;
            List<DatastoreFile> datastoreFileList = DaoUtility.GetDatastoreFile();
            if (datastoreFileList == null)
            {
                Trace.Log("Can not get datastoreFiles.");
                return;
            }
            foreach (DatastoreFile datastoreFile in datastoreFileList)
            {
                if (datastoreFileName.Equals(datastoreFile.Name, StringComparison.OrdinalIgnoreCase))
                {
                    DaoUtility.DeleteDatastoreFile(datastoreFile);
                    hit = true;
                    break;
                }
            }

            if (!hit)
            {
                Info.Log("Delete DatastoreFile data is failure. DatastoreFile:{0}", datastoreFileName);
            }
        }

        /// <summary>
        /// Runs the capability load once per subtype, and each call fills only its own field.
        /// WS2012 and later hosts use the V2 subtype names.
        /// </summary>
        private void UpdateProcessorAndMemorySettingData()
        {
            string processorSubType = IsLaterWS2012 ? RESOURCE_SUBTYPE_PROCESSOR_V2 : RESOURCE_SUBTYPE_PROCESSOR;
            SetProcessorMemoryData(processorSubType);

            string memorySubType = IsLaterWS2012 ? RESOURCE_SUBTYPE_MEMORY_V2 : RESOURCE_SUBTYPE_MEMORY;
            SetProcessorMemoryData(memorySubType);
        }

        /// <summary>
        /// Builds one ProcessorMemorySettingDataInfo from the capability rows of the subtype. Each
        /// row's ValueRange tells whether the settings instance at its PartComponent path holds the
        /// maximum, minimum or default values. Rows with another range are ignored. The V2 scope is
        /// used on WS2012 and later. If the query returns null, the method exits before the
        /// assignment at the end, so processorData or memoryData keeps its earlier value.
        /// </summary>
        private void SetProcessorMemoryData(string subType)
        {
            ProcessorMemorySettingDataInfo data = new ProcessorMemorySettingDataInfo();
            ManagementScope scope = IsLaterWS2012 ? scopeV2 : Scope;
            using (ManagementObjectCollection collection = HyperVWMI.GetResourceCapabilities(scope, subType))
            {
                if (collection == null)
                    return;

                foreach (ManagementObject managementObject in collection)
                {
                    using (ManagementObject mo = managementObject)
                    {
                        //Get minimum or maximum
                        ValueRange valueRange = GetValueRange(managementObject, PROPERTY_VALUE_RANGE);
                        using (ManagementObject rasd = new ManagementObject(scope, new ManagementPath(GetString(managementObject, PROPERTY_PART_COMPONENT)), null))
                        {
                            if (rasd == null)
                                return;
                            switch (valueRange)
                            {
                                case ValueRange.Maximum:
                                    // Maximum, minimum and default rows may come in any order,
                                    // because each case writes only its own fields of the shared
                                    // data object.
                                    data.LimitMax = GetValue<ulong>(rasd, PROPERTY_LIMIT);
                                    data.QuantityMax = GetValue<ulong>(rasd, PROPERTY_VIRTUALQUANTITY);
                                    data.ReservationMax = GetValue<ulong>(rasd, PROPERTY_RESERVATION);
                                    //Windows2012's weight value is which 0~100, Windows2008R2's value is 100~10000.
                                    //So , when 2008R2's memory, Weight value converted to 0~100
                                    if (!IsLaterWS2012 && subType == RESOURCE_SUBTYPE_MEMORY)
                                    {
                                        data.WeightMax = WINDOWS2008R2_MEMORY_WEIGHT_MAX;
                                    }
                                    else
                                    {
                                        data.WeightMax = GetValue<uint>(rasd, PROPERTY_WEIGHT);
                                    }
                                    break;
                                case ValueRange.Minimum:
                                    data.QuantityMin = GetValue<ulong>(rasd, PROPERTY_VIRTUALQUANTITY);
                                    data.ReservationMin = GetValue<ulong>(rasd, PROPERTY_RESERVATION);
                                    data.WeightMin = GetValue<uint>(rasd, PROPERTY_WEIGHT);
                                    //When 2008R2, don't have limit's min value
                                    if (!IsLaterWS2012 && subType == RESOURCE_SUBTYPE_MEMORY)
                                    {
                                        // QuantityMin is set just above, so a missing Limit falls
                                        // back to it: a minimum quantity of 512 with no Limit
                                        // property gives LimitMin 512.
                                        data.LimitMin = rasd[PROPERTY_LIMIT] == null ? data.QuantityMin : GetValue<ulong>(rasd, PROPERTY_LIMIT);
                                    }
                                    else
                                    {
                                        data.LimitMin = GetValue<ulong>(rasd, PROPERTY_LIMIT);
                                    }
                                    break;
                                case ValueRange.Default:
                                    data.QuantityDefault = GetValue<ulong>(rasd, PROPERTY_VIRTUALQUANTITY);
                                    data.ReservationDefault = GetValue<ulong>(rasd, PROPERTY_RESERVATION);
                                    //When 2008R2, don't have limit and weight capability 
                                    if (!IsLaterWS2012 && subType == RESOURCE_SUBTYPE_MEMORY)
                                    {
                                        // Same fallback for the default row, using
                                        // QuantityDefault. The default weight comes from the fixed
                                        // 2008R2 constant because this row carries no usable
                                        // weight.
                                        data.LimitDefault = rasd[PROPERTY_LIMIT] == null ? data.QuantityDefault : GetValue<ulong>(rasd, PROPERTY_LIMIT);
                                        data.WeightDefault = WINDOWS2008R2_MEMORY_WEIGHT_DEFAULT;
                                    }
                                    else
                                    {
                                        data.LimitDefault = GetValue<ulong>(rasd, PROPERTY_LIMIT);
                                        data.WeightDefault = GetValue<uint>(rasd, PROPERTY_WEIGHT);
                                    }
                                    break;
                            }
                        }
                    }
                }
            }
            // The subtype picks the target field; a subtype matching neither pair leaves both
            // fields unchanged.
            if (subType == RESOURCE_SUBTYPE_PROCESSOR_V2 || subType == RESOURCE_SUBTYPE_PROCESSOR)
            {
                processorData = data;
            }
            else if (subType == RESOURCE_SUBTYPE_MEMORY_V2 || subType == RESOURCE_SUBTYPE_MEMORY)
            {
                memoryData = data;
            }

        }

        /// <summary>
        /// A null object, a null property name or a null property value yields Unkonwn, which
        /// matches no case in the caller's switch, so that row is skipped.
        /// </summary>
        private ValueRange GetValueRange(ManagementObject mo, string resource)
        {
            if (mo != null && resource != null)
            {
                object obj = mo[resource];
                if (obj != null)
                {
                    return (ValueRange)obj;
                }
            }
            return ValueRange.Unkonwn;
        }

        /// <summary>
        /// Registry key names and their defaults. The timeouts are in seconds and are converted to
        /// milliseconds where used, as GetSemaphoreTimeout shows.
        /// </summary>
        private static readonly string KEY_HOST_INITIALIZING_TIME = "HostInitializingTime";
        private static readonly int defaultHostInitializingTime = 600; //unit: second
        private static readonly int defaultDirectoryMaxLength = 130;
        private static readonly string KEY_COLLECTION_THREAD_COUNT = "CollectionThreadCount";
        private static readonly int DefaultThreadCount = 10;
        private static readonly string KEY_STORAGE_MIGRATION_MAX_PARALLEL = "StorageMigrationMaxParallel";
        private static readonly string KEY_VIRTUAL_SYSTEM_MIGRATION_MAX_PARALLEL = "VirtualSystemMigrationMaxParallel";
        private static readonly string KEY_MIGRATION_SEMAPHORE_TIMEOUT = "MigrationSemaphoreTimeout";
        private static readonly int semaphoreDefaultTimeout = 1800; //unit: second

        /// <summary>
        /// Get max parallel value of migration.
        /// 1.Get from MSVM_VirtualSystemMigrationCapabilities or MSVM_StorageMigrationCapabilities of Windows Server 2012.
        /// 2.Get from registry.
        /// </summary>
        /// <param name="registryKey"></param>
        /// <returns></returns>
        private int GetMigrationMaxParallel(string registryKey)
        {
            // Starts at 1, which stays the ceiling on hosts older than WS2012, where no capability
            // is queried.
            int maxParallel = 1;
            string register = registryKey.Equals(KEY_VIRTUAL_SYSTEM_MIGRATION_MAX_PARALLEL) ? "Virtual System Migration" : "Storage Migration";
            if (IsLaterWS2012)
            {
                if (registryKey.Equals(KEY_VIRTUAL_SYSTEM_MIGRATION_MAX_PARALLEL))
                {
                    maxParallel = (int)HyperVWMIV2.GetVirtualSystemMigrateMaxParallel(this);
                }
                else
                {
                    maxParallel = (int)HyperVWMIV2.GetStorageMigrateMaxParallel(this);
                }
            }
            //Get max parallel from registry
            int regParallel = GetIntFromRegistry(registryKey, 0);
            // A nonzero registry value can only lower the capability limit. For example, with
            // capability 4, a registry value of 2 returns 2, a value of 8 logs a warning and
            // returns 4, and 0 (absent or unreadable) returns 4.
            if (regParallel != 0 && regParallel <= maxParallel)
            {
                maxParallel = regParallel;
            }
            else if (regParallel != 0)
            {
                Warning.Log("The max parallel({0}) in registry is bigger than {1} max parallel({2}).", regParallel, register, maxParallel);
            }
            else
            {
                Debug.Log("The value of migration max parallel is not defined in registry.");
            }
            return maxParallel;        
        }
        
        private int GetSemaphoreTimeout()
        {
            // Converts seconds to milliseconds, so the default of 1800 gives 1,800,000.
            return GetIntFromRegistry(KEY_MIGRATION_SEMAPHORE_TIMEOUT, semaphoreDefaultTimeout) * 1000;
        }

        /// <summary>
        /// Converts through Convert.ToUInt16. A negative value, a value above 65535 or a
        /// non-numeric value therefore throws and is replaced by defaultValue. A valid value is
        /// widened back to int.
        /// </summary>
        internal static int GetIntFromRegistry(string key, int defaultValue)
        {
            try
            {
                return Convert.ToUInt16(registry.GetRegistryValue(key, defaultValue));
            }
            catch
            {
                return defaultValue;
            }
        }

        internal static string GetStringFromRegistry(string key, string defaultValue)
        {
            try
            {
                // Any exception from the registry read or from the conversion returns
                // defaultValue.
                return Convert.ToString(registry.GetRegistryValue(key, defaultValue));
            }
            catch
            {
                return defaultValue;
            }
        }

        #region APIs

        internal ManagementObjectCollection GetResources(ManagementPath sdpath)
        {
            return HyperVWMI.GetResources(this, sdpath);
        }

        internal byte[] GetSnapshotScreenShot(ManagementPath sdPath)
        {
            return HyperVWMI.GetSnapshotScreenShot(this, sdPath);
        }

        /// <summary>
        /// GetInstance, GetInstances and GetSelectedInstance query the Hyper-V Scope. The
        /// selected-instances, directory, volume and directory-removal helpers use Win32Scope.
        /// </summary>
        internal ManagementObject GetInstance(WqlObjectQuery query)
        {
            return HyperVWMI.GetInstance(Scope, query);
        }

        internal ManagementObjectCollection GetInstances(WqlObjectQuery query)
        {
            return HyperVWMI.GetInstances(Scope, query);
        }

        internal ManagementObject GetSelectedInstance(string className, string condition)
        {
            return HyperVWMI.GetSelectedInstance(Scope, className, condition);
        }

        /// <summary>
        /// Unlike GetSelectedInstance, this resolves className in Win32Scope rather than Scope, and
        /// it takes no condition.
        /// </summary>
        internal ManagementObjectCollection GetSelectedInstances(string className)
        {
            return HyperVWMI.GetSelectedInstances(Win32Scope, className);
        }

        internal int GetTerminalServiceListenPort()
        {
            // WS2012R2 and later hosts read the port through the V2 API; older hosts use the
            // original one.
            if (IsLaterWS2012R2)
            {
                return HyperVWMIV2.GetTerminalServiceListenPort(this);
            }
            return HyperVWMI.GetTerminalServiceListenPort(this);
        }

        internal void GetNewProcessorSettingInfo(HyperVVM hvvm, out ulong limit, out ulong reservation)
        {
            HyperVWMI.GetNewProcessorSettingInfo(hvvm, this, out limit, out reservation);
        }

        #region for Eclipse

        internal bool RemoveDirectoryByCondition(string dirName, bool iSForceDetele)
        {
            return HyperVWMI.RemoveDirectoryByCondition(Win32Scope, dirName, iSForceDetele);
        }

        #endregion

        #region for Collection

        /// <summary>
        /// Both migration wrappers pass this scope as the source and return the WMI result code,
        /// with the started operation handed back through job.
        /// </summary>
        internal uint VirtualSystemMigrate(HyperVScope destinationScope, Guid vmName, out HyperVJob job)
        {
            return HyperVWMIV2.VirtualSystemMigrate(this, destinationScope, vmName, out job);
        }

        internal uint StorageMigration(HyperVScope destinationScope, HyperVVM vm, MigrationType type,
            string newLocation, bool onlySystemDisk, NotifyMessageDelegate notify, out HyperVJob job)
        {
            return HyperVWMIV2.StorageMigration(this, destinationScope, vm, type,
                newLocation, onlySystemDisk, notify, out job);
        }

        internal void GetVirtualMachienDataRoot(Guid name, out string configurationDataRoot, out string snapshotDataRoot, out string swapFileDataRoot)
        {
            HyperVWMIV2.GetVirtualMachienDataRoot(name, this, out configurationDataRoot, out snapshotDataRoot, out swapFileDataRoot);
        }

        internal void DeleteSMBDirectory(string path)
        {
            HyperVWMI.DeleteSMBDirectory(path);
        }

        internal void DeleteSMBFile(string path)
        {
            HyperVWMI.DeleteSMBFile(path);
        }

        internal ManagementObject GetDirectory(string fullpath)
        {
            return HyperVWMI.GetDirectory(Win32Scope, fullpath);
        }

        internal VirtualMachineStatus[] GetVirtualMachineStatus()
        {
            return HyperVWMI.GetVirtualMachineStatus(this);
        }

        internal ManagementObjectCollection GetSnapshotsRelations()
        {
            return HyperVWMI.GetSnapshotsRelations(this);
        }

        internal ManagementObject GetVolumeByName(string name)
        {
            return HyperVWMI.GetSelectedInstanceByName(Win32Scope, CLASS_WIN32_VOLUME, name);
        }

        #endregion

        #region for Recovery

        internal uint InjectNonMaskableInterrupt(Guid name, string elementname, out HyperVJob job)
        {
            return HyperVWMIV2.InjectNonMaskableInterrupt(this, name, elementname, out job);
        }

        internal ManagementObject GetSystemSettingData(ManagementPath cspath)
        {
            return HyperVWMI.GetSettingData(this, cspath);
        }

        internal ManagementObject GetSettingData(ManagementPath cspath)
        {
            // Before WS2012R2 the global setting data is returned; from WS2012R2 on this gives the
            // same result as GetSystemSettingData.
            if (!this.IsLaterWS2012R2)
            {
                return HyperVWMI.GetGlobalSettingData(this, cspath);
            }
            return HyperVWMI.GetSettingData(this, cspath);
            
        }

        internal uint ModifySystemSettings(ManagementObject mo, ManagementPath cspath, out HyperVJob job)
        {
            // The V2 call modifies the settings object directly, so cspath is used only on hosts
            // before WS2012R2.
            if (this.IsLaterWS2012R2)
            {
                return HyperVWMIV2.ModifySystemSettings(this, mo, out job);
            }
            return HyperVWMI.ModifyVirtualSystem(this, cspath, mo, out job);
        }

        #endregion

        /// <summary>
        /// LogOff, Shutdown and Reboot are base actions, and Forced and PowerOff are bits added by
        /// OR; for example, Shutdown | Forced is 5.
        /// </summary>
        [Flags]
        public enum Win32PowerFlags
        {
            LogOff = 0,     //Shutdown: Logoff
            Shutdown = 1,   //Shutdown: Shutdown
            Reboot = 2,     //Shutdown: Reboot
            Forced = 4,     //Flag:     optional
            PowerOff = 8,   //Flag:     optional
        }
        #endregion

    }
}
