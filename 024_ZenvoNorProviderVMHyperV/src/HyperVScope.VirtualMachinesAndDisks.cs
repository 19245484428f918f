/*
 * Keeps the host's table of known virtual machines in step with what Hyper-V reports, and gathers
 * the disks and volumes that can hold or back virtual machine storage. GetVMList locks vmtable and
 * compares it with a fresh list from GetVMListByGUID. It adds new machines, renames changed ones
 * and drops machines that have gone. Volume discovery combines local mount points, SMB partitions
 * from the database and raw disks passed through to machines, and each volume with ISO enabled
 * gets its ISO file list. The VM create, delete and VHD methods check whether the host is Windows
 * Server 2012 or 2012 R2 or later, then call HyperVWMIV2 for newer hosts or HyperVWMI for older
 * ones.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.IO;
using System.Threading;
using System.Management;
using System.Runtime.InteropServices;
using System.Collections;
using ZenvoNor;
using ZenvoNor.Model;
using ZenvoNor.Provider;

namespace ZenvoNor.Provider.VM.HyperV
{
    internal partial class HyperVScope : HyperVWMIBase, IHyperVMachine
    {
        /// <summary>
        /// Returns the current machines keyed by Uuid and brings vmtable up to date in the same
        /// step. Setting data is always requested, even if the caller left that flag out. The whole
        /// comparison runs under the vmtable lock, so RegisterVM and UnregisterVM cannot change the
        /// table partway through.
        /// </summary>
        internal Dictionary<Guid, HyperVVM> GetVMList(RequiredVMInfo r)
        {
            TraceAll.Log("Started.");
            Debug.Log("Flag: {0}", r);

            if ((r & RequiredVMInfo.Setting) != RequiredVMInfo.Setting)
            {
                r |= RequiredVMInfo.Setting;
            }

            lock (vmtable)
            {
                Dictionary<string, HyperVVM> tmptable = GetVMListByGUID(r);
                Dictionary<Guid, HyperVVM> vmlist = new Dictionary<Guid, HyperVVM>();

                // Starts with every known Uuid. Each machine still reported is taken out of this
                // list, so what remains at the end is the set of machines that no longer exist and
                // must be removed from vmtable.
                List<Guid> removelist = new List<Guid>(vmtable.Keys);

                // The NIC flag alone decides this value. When it is set, MAC addresses are checked
                // right away. When it is not set, new machines are only queued, and a later call
                // that asks for NIC data will check them.
                bool before2012 = (r & RequiredVMInfo.NIC) == RequiredVMInfo.NIC;

                foreach (HyperVVM vm in tmptable.Values)
                {
                    vmlist[vm.Uuid] = vm;

                    Guid name;
                    if (vmtable.TryGetValue(vm.Uuid, out name))
                    {
                        // A known machine whose Name has changed gets the new value written back,
                        // so vmtable always holds the latest Name for each Uuid.
                        if (name != vm.Name)
                        {
                            vmtable[vm.Uuid] = vm.Name;
                        }

                        if (removelist.Remove(vm.Uuid))
                        {
                            continue;
                        }
                    }
                    else
                    {
                        Debug.Log("New VM found: {0}({1})", vm.Uuid, vm.ElementName);

                        // On the NIC path a new machine has its MAC address checked immediately.
                        // Otherwise its Uuid waits in newVmQueue, which persists between calls.
                        if (before2012)
                        {
                            vm.CheckMacAddress();
                        }
                        else
                        {
                            Trace.Log("VM Queue Add: {0}", vm.ElementName);
                            newVmQueue.Enqueue(vm.Uuid);
                        }

                        ////　MAC アドレスを取得しない仮想マシン（別の仮想マシン）のUuidも登録する。
                        ////　VM 登録完了前に getAllSettings のチェックが動いてしまうケースが発生するため。
                        try
                        {
                            vmtable.Add(vm.Uuid, vm.Name);
                        }
                        catch (ThreadAbortException)
                        {
                            throw;
                        }
                        catch (Exception e)
                        {
                            Debug.Log(e.StackTrace);
                            throw new OperationException(Resources.MSG_VM_REGISTER_ERROR + e.Message);
                        }
                    }

                }

                ////　キューに登録された仮想マシンのMacAddressを取得する。
                if (before2012)
                {
                    // Empties the whole queue, including entries left by earlier calls. A queued
                    // Uuid that is missing from this call's vmlist is dequeued and dropped without
                    // a MAC check.
                    while (newVmQueue.Count != 0)
                    {
                        Guid key = newVmQueue.Dequeue();
                        HyperVVM vm;
                        if (vmlist.TryGetValue(key, out vm))
                        {
                            Debug.Log("Checking MAC Address: {0}", vm.ElementName);
                            vm.CheckMacAddress();
                        }
                    }
                }

                foreach (Guid oldVm in removelist)
                {
                    Debug.Log("Removed VM: {0}", oldVm);
                    vmtable.Remove(oldVm);
                }

                TraceAll.Log("Ended.");
                return vmlist;
            }
        }

        /// <summary>
        /// Builds machine objects keyed by their WMI Name. Each one is first created with
        /// RequiredVMInfo.None. SetSettingData and SetOSInfo then fill in the data that r asks for,
        /// and cluster data is added only when both the IsClustered flag and a cluster are present.
        /// </summary>
        internal Dictionary<string, HyperVVM> GetVMListByGUID(RequiredVMInfo r)
        {
            Dictionary<string, HyperVVM> retlist = new Dictionary<string, HyperVVM>();
            HyperVVM hypervvm = null;
            using (ManagementObjectCollection col = HyperVWMI.GetAllComputerSystem(this.Scope))
            {
                List<string> replVmList = new List<string>();
                // The list of replication machines is fetched only on 2012 or later. On older
                // hosts it stays empty, so no machine is skipped for replication.
                if (IsLaterWS2012)
                {
                    replVmList = HyperVWMI.GetReplicationVirtualMachine(this);
                }

                string vmname = null;
                foreach (ManagementObject cmo in col)
                {
                    vmname = null;
                    try
                    {
                        vmname = GetString(cmo, PROPERTY_ELEMENT_NAME);
                        string name = GetString(cmo, PROPERTY_NAME);
                        // A computer system whose Name equals its ElementName is not collected as
                        // a machine.
                        if (name == vmname)
                        {
                            continue;
                        }

                        if ((IsLaterWS2012) && (replVmList.Contains(name)))
                        {
                            TraceAll.Log("VM in replication mode is no need to collect. VM:{0}({1})", vmname, name);
                            continue;
                        }

                        hypervvm = new HyperVVM(cmo, this, RequiredVMInfo.None);
                        // If two entries share a Name, Add throws. The general catch below logs
                        // the error and skips the second entry, so the first one is kept.
                        retlist.Add(name, hypervvm);
                    }
                    catch (ThreadAbortException)
                    {
                        throw;
                    }
                    catch (COMException e)
                    {
                        // 削除保留中は例外を無視する
                        if (e.ErrorCode == (int)ERROR_DELETE_PENDING)
                        {
                            Debug.Log("Failed to initialize VM({0}): {1}",
                                vmname, e);
                            continue;
                        }
                        throw; // それ以外の例外は再度スローする
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Failed to initialize VM({0}): {1}",
                            vmname, e.Message);
                    }
                }
            }

            Debug.Log("CS creation finished.");

            SetSettingData(retlist, r);

            SetOSInfo(retlist, r);

            if ((r & RequiredVMInfo.IsClustered) == RequiredVMInfo.IsClustered)
            {
                if (this.cluster != null)
                {
                    cluster.SetClusterInfo(retlist);
                }
            }

            return retlist;
        }

        /// <summary>
        /// Returns null when there is no manager or no user id. An id that already contains a
        /// backslash or an at sign is returned unchanged. Otherwise the host name is added in
        /// front, so user "admin" on host "hv01" becomes "hv01\admin".
        /// </summary>
        internal static string GetUserID(Manager m)
        {
            if ((m == null) || (m.UserId == null))
            {
                return null;
            }
            else if (m.UserId.Contains(@"\") || m.UserId.Contains("@"))
            {
                return m.UserId;
            }

            return m.HostName + @"\" + m.UserId;
        }

        /// <summary>
        /// Splits the stored user id into user name and domain. It uses the cluster's manager when
        /// this host belongs to a cluster, and the host's own manager otherwise. The password is
        /// decoded first, in every case.
        /// </summary>
        internal void GetManagerInfo(out string userName, out string domain, out string password)
        {
            string id = null;

            if (this.Cluster != null)
            {
                id = GetUserID(this.Cluster.Manager);
                password = Encoding.Decode(this.Cluster.Manager.Password);
            }
            else
            {
                id = GetUserID(this.Manager);
                password = Encoding.Decode(this.Manager.Password);
            }

            // With no id, user name and domain are both null, but the decoded password is still
            // returned.
            if (string.IsNullOrEmpty(id))
            {
                userName = null;
                domain = null;
            }
            else if (id.Contains(@"\"))
            {
                // Only the first two parts of the split are used. For "CORP\admin", domain is
                // "CORP" and user name is "admin".
                string[] words = id.Split('\\');
                domain = words[0];
                userName = words[1];
            }
            else if (id.Contains(@"@"))
            {
                string[] words = id.Split('@');
                userName = words[0];
                domain = words[1];
            }
            else
            {
                // When the id has neither separator, all three outputs are cleared, the password
                // included.
                userName = null;
                domain = null;
                password = null;
            }
        }

        internal ManagementObject GetPhysicalDisk(uint index)
        {
            return HyperVWMI.GetPhysicalDisk(this.Win32Scope, index);
        }

        /// <summary>
        /// Lists local, non-CSV volumes from Win32_MountPoint. For each one it records the mount
        /// path, boot flag, sizes and SCSI-based unique id, and fills in its ISO files. Any unique
        /// id that more than one volume shares is cleared before the list is returned.
        /// </summary>
        private List<VolumeInfo> GetMountedVolumeList()
        {
            string dir = string.Empty;
            List<VolumeInfo> list = new List<VolumeInfo>();
            using (ManagementObjectCollection cologvol = HyperVWMI.GetAllInstances(this.win32scope, CLASS_WIN32_MOUNT_POINT, null))
            {
                ManagementObject os = HyperVWMI.GetOperatingSystem(this);
                // The system drive with a backslash added is the form that mount points take after
                // parsing, so the boot volume can be found by a plain string comparison.
                string sys = GetString(os, PROPERTY_SYSTEM_DRIVE) + @"\";
                os.Dispose();
                foreach (ManagementObject iogvol in cologvol)
                {
                    try
                    {
                        string volume;
                        // Both reference strings are copied out before iogvol is disposed.
                        // Everything after this point works only on those copies.
                        using (iogvol) { dir = (string)iogvol["Directory"]; volume = (string)iogvol["Volume"]; }

                        // Removes the prefix plus one more character from the front and one
                        // character from the end, then turns doubled backslashes into single ones.
                        // For example, a prefix of length 20 and a value of length 27 give pos 21,
                        // and 27 − 21 − 1 = 5 characters are kept.
                        int pos = WIN32_MOUNT_POINT_DIRECTORY_PREFIX.Length + 1;
                        string mountPoint = dir.Substring(pos, dir.Length - pos - 1).Replace(@"\\", @"\");

                        // Trims the Volume reference in the same way to get the DeviceID that the
                        // Win32_Volume query below needs.
                        int postion = WIN32_MOUNT_POINT_VOLUME_PREFIX.Length + 1;
                        string deviceid = volume.Substring(postion, volume.Length - postion - 1);

                        //Win32_MountPoint.Volume に該当するインスタンスの取得
                        string query = "DeviceID='" + deviceid + "'";
		                using (ManagementObject iogMountPoint = HyperVWMI.GetSelectedInstance(this.win32scope, CLASS_WIN32_VOLUME, query))
                        {
                            // Only volumes with drive type 3 whose file system is not the CSV type
                            // are kept. A missing Win32_Volume entry skips the mount point.
                            if ((iogMountPoint != null)
                                && ((uint)iogMountPoint[PROPERTY_DRIVE_TYPE] == 3)
                                && (!GetString(iogMountPoint, PROPERTY_FILE_SYSTEM).Equals(FILE_SYSTEM_TYPE_CSV)))
                            {
                                VolumeInfo info = new VolumeInfo();

                                if (string.Equals(sys, mountPoint))
                                {
                                    info.BootVolume = true;
                                }

                                // Names always end in a backslash. GetVolume relies on this when
                                // it matches datastore paths against volume names.
                                if (!mountPoint.EndsWith(@"\")) mountPoint += @"\";
                                info.Name = mountPoint;
                                info.isRawDeviceMapping = false;

                                // An empty file system means the volume is unformatted, so its
                                // capacity and free space stay at their defaults.
                                if (!string.IsNullOrEmpty(GetString(iogMountPoint, PROPERTY_FILE_SYSTEM)))
                                {
                                    info.TotalSizeByte = GetValue<ulong>(iogMountPoint, PROPERTY_CAPACITY);
                                    info.FreespaceByte = GetValue<ulong>(iogMountPoint, PROPERTY_FREESPACE);
                                }
                                else
                                {
                                    Debug.Log("Get VolumeInfo {0} Warning: The disk({1}) is not formatted.", dir, mountPoint);
                                }

                                string driveLetter = GetString(iogMountPoint, PROPERTY_DRIVE_LETTER);

                                // The SCSI address and unique id can be found only through a drive
                                // letter, because it leads to the partition and then to the
                                // physical disk index. A volume mounted only on a folder gets no
                                // unique id.
                                if (!string.IsNullOrEmpty(driveLetter))
                                {
                                    ManagementObject diskpartition = HyperVWMI.GetDiskPartition(this.Win32Scope, driveLetter);
                                    try
                                    {
                                        if (diskpartition != null)
                                        {
                                            uint index = GetValue<uint>(diskpartition, PROPERTY_DISK_INDEX);
                                            ManagementObject physicaldisk = HyperVWMI.GetPhysicalDisk(this.Win32Scope, index);
                                            try
                                            {
                                                info.SCSIPort = GetValue<ushort>(physicaldisk, PROPERTY_SCSI_PORT);
                                                info.SCSIBus = GetValue<uint>(physicaldisk, PROPERTY_SCSI_BUS);
                                                info.SCSITargetId = GetValue<ushort>(physicaldisk, PROPERTY_SCSI_TARGET_ID);
                                                info.SCSILogicalUnit = GetValue<ushort>(physicaldisk, PROPERTY_SCSI_LOGICAL_UNIT);
                                                using (ManagementClass rClass = HyperVWMI.GetRegClass(this))
                                                {
                                                    info.UniqueId = GetDiskDriveIdentifier(rClass,
                                                        info.SCSIPort,
                                                        info.SCSIBus,
                                                        info.SCSITargetId,
                                                        info.SCSILogicalUnit).Identifier;
                                                }
                                            }
                                            finally
                                            {
                                                if (physicaldisk != null) physicaldisk.Dispose();
                                            }
                                        }
                                    }
                                    finally
                                    {
                                        if (diskpartition != null) diskpartition.Dispose();
                                    }
                                }

                                info.IsoAvailable = true;

                                UpdateISODatastore(ref info);
                                list.Add(info);
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        Debug.Log("Get VolumeInfo{0} Error:{1}", dir, e.Message);
                    }
                }
            }
            return this.CleanDuplicateUniqueId(list.ToArray());
        }

        /// <summary>
        /// Counts how many times each non-empty unique id appears, then sets to null every id that
        /// appears more than once. For ids A, A and B, both A entries become null and B is kept.
        /// The array elements are changed in place before they are copied into the new list.
        /// </summary>
        private List<VolumeInfo> CleanDuplicateUniqueId(VolumeInfo[] volumeList)
        {
            Dictionary<string, int> duplicate = new Dictionary<string, int>();

            // 各Unique IDの使用数をカウント
            foreach (var volume in volumeList)
            {
                if (!(string.IsNullOrEmpty(volume.UniqueId)))
                {
                    if (duplicate.ContainsKey(volume.UniqueId))
                    {
                        duplicate[volume.UniqueId] = duplicate[volume.UniqueId] + 1;
                    }
                    else
                    {
                        duplicate[volume.UniqueId] = 1;
                    }
                }
            }

            // 重複しているUnique IDは取得しない
            for (int i = 0; i < volumeList.Length; i++)
            {
                if (!(string.IsNullOrEmpty(volumeList[i].UniqueId))
                    && (duplicate.ContainsKey(volumeList[i].UniqueId))
                    && (duplicate[volumeList[i].UniqueId] > 1))
                {
                    volumeList[i].UniqueId = null;
                }
            }

            return new List<VolumeInfo>(volumeList);
        }

        /// <summary>
        /// Adds a volume to volumeList for each SMB partition that the database has for this host
        /// and that has ISO enabled. Each volume is refreshed through the Windows API and given its
        /// ISO files first. Nothing happens when the host or its partitions cannot be found in the
        /// database.
        /// </summary>
        internal void UpdateSMBDatastore()
        {
            Machine machine = DaoUtility.GetMachineByHostManager(manager);
            if (machine == null)
            {
                Logger.Info.Log("This VM server is not in Database. VM server:{0}", manager.HostName);
                return;
            }

            List<DiskPartition> diskpartitionlist = DaoUtility.GetDiskPartitions(machine);
            if (diskpartitionlist == null)
            {
                Trace.Log("Can not get diskpartitions of machine:{0}", machine.Name);
                return;
            }

            foreach (DiskPartition dp in diskpartitionlist)
            {
                if (dp.FileSystem.Equals(FileSystemType.CommonInternetFileSystem) && dp.IsoAvailable)
                {
                    VolumeInfo info = this.ToVolumeInfo(dp);
                    HyperVWinAPI.UpdateVolumeInfo(ref info);
                    this.UpdateISODatastore(ref info);
                    volumeList.Add(info);
                }
            }
        }

        /// <summary>
        /// Does nothing unless IsoAvailable is set. It collects ISO files from the datastore
        /// directory and from the ISO subfolder named in the registry, and appends both to
        /// DatastoreFiles, which it creates first if it is null. Because info is passed by ref, the
        /// caller's own value receives the list.
        /// </summary>
        internal void UpdateISODatastore(ref VolumeInfo info)
        {
            if (info.IsoAvailable)
            {
                string directory = this.GetDatastoreDirectory(info);
                Trace.Log("Get file list from {0}. File type is {1}", directory, FILE_EXTENSION_ISO);
                List<DatastoreFile> flist = HyperVWMI.GetAllFiles(this.Win32Scope, directory, FILE_EXTENSION_ISO, false, false);

                string ISOFolder = GetStringFromRegistry(KEY_REGISTRY_ISO_FOLDER, DEFAULT_ISO_FOLDER);
                // A registry folder name that contains invalid path characters falls back to the
                // default, so the path built below stays valid.
                if (0 <= ISOFolder.IndexOfAny(Path.GetInvalidPathChars()))
                {
                    Error.Log("The specified ISO folder name is incorrect. It contains an invalid character. Folder:{0}", ISOFolder);
                    ISOFolder = DEFAULT_ISO_FOLDER;
                }
                // Exactly one backslash separates the directory and the folder, whether or not the
                // directory already ends with one.
                string ISODirectory = directory.EndsWith(@"\") ? directory + ISOFolder : directory + @"\" + ISOFolder;
                Trace.Log("Get file list from {0}. File type is {1}", ISODirectory, FILE_EXTENSION_ISO);
                flist.AddRange(HyperVWMI.GetAllFiles(this.Win32Scope, ISODirectory, FILE_EXTENSION_ISO, true, false));

                if (info.DatastoreFiles == null)
                {
                    info.DatastoreFiles = new List<DatastoreFile>();
                }
                info.DatastoreFiles.AddRange(flist);
            }
        }

        /// <summary>
        /// A name starting with two backslashes is a UNC share, so its directory is built from
        /// RemoteHostName and MountPoint. Any other name is used directly as the directory.
        /// </summary>
        private string GetDatastoreDirectory(VolumeInfo info)
        {
            string directory = string.Empty;
            if (info.Name.StartsWith(@"\\"))
            {
                directory = info.RemoteHostName + info.MountPoint;
            }
            else
            {
                directory = info.Name;
            }

            return directory;
        }

        /// <summary>
        /// Turns a database partition into a VolumeInfo. Size and Usage are multiplied by 1024 ×
        /// 1024, so Size 100 and Usage 40 give 104,857,600 total bytes and 62,914,560 free bytes.
        /// </summary>
        private VolumeInfo ToVolumeInfo(DiskPartition disk)
        {
            VolumeInfo info = new VolumeInfo();

            info.Name = Converter.GetReallyPath(disk.Name);
            info.MountPoint = disk.MountPoint;
            info.RemoteHostName = disk.RemoteHostName;
            info.TotalSizeByte = (ulong)disk.Size * 1024 * 1024;
            info.FreespaceByte = ((ulong)disk.Size - (ulong)disk.Usage) * 1024 * 1024;
            info.FileSystemType = disk.FileSystem;
            info.IsoAvailable = disk.IsoAvailable;
            info.isRawDeviceMapping = false;
            // BootVolume is true when the SystemDisk bit is set in the partition type, even if
            // other bits are set too.
            info.BootVolume = (DiskType.SystemDisk).Equals(DiskType.SystemDisk & disk.Type);

            return info;
        }

        /// <summary>
        /// Finds the disks that Hyper-V reports with a drive number, which are disks passed
        /// directly to machines. It maps each drive number to the DeviceID of its Hyper-V drive,
        /// then looks up the matching physical disks. On a cluster, only disks whose signature is
        /// in the cluster's list of available disks are kept.
        /// </summary>
        private List<VolumeInfo> GetRawDeviceMappingVolumes()
        {
            List<VolumeInfo> rdmlist = new List<VolumeInfo>();
            List<uint> list = new List<uint>();
            Dictionary<uint, string> devicetable = new Dictionary<uint, string>();
            using (ManagementObjectCollection cols = HyperVWMI.GetSelectedInstances(this.Scope, CLASS_MSVM_DISKDRIVE))
            {
                foreach (ManagementObject msvm in cols)
                {
                    using (ManagementObject i = msvm)
                    {
                        uint? num = GetNullableValue<uint>(msvm, PROPERTY_DIRVE_NUMBER);
                        if (num.HasValue)
                        {
                            // Every drive number here must be unique, because Add throws on a
                            // repeat. The Win32 query is skipped when no drive has a number.
                            list.Add(num.Value);
                            devicetable.Add(num.Value, GetString(msvm, PROPERTY_DEVICEID));
                        }
                    }
                }
            }

            if (list.Count != 0)
            {
                using (ManagementObjectCollection cols = HyperVWMI.GetRawDeviceMappingDisk(this.Win32Scope, list.ToArray()))
                {
                    if (this.cluster != null)
                    {
                        List<uint> avalSignature = Cluster.GetDiskSignatureOfAvailableDisk();
                        foreach (ManagementObject dm in cols)
                        {
                            using (ManagementObject i = dm)
                            {
                                uint? signature = GetNullableValue<uint>(dm, PROPERTY_SIGNATURE);
                                if (signature.HasValue &&
                                    avalSignature.Contains(signature.Value))
                                {
                                    SetRawDeviceMappingVolume(rdmlist, devicetable, dm);
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (ManagementObject dm in cols)
                        {
                            using (dm)
                            {
                                SetRawDeviceMappingVolume(rdmlist, devicetable, dm);
                            }
                        }

                    }
                }
            }

            return rdmlist;
        }

        /// <summary>
        /// Builds one raw-mapped volume from a physical disk. Its Index is used to find the Hyper-V
        /// DeviceID, so an index missing from DeviceIdTable throws. Name is set as "Caption
        /// (type.id)" only when the identifier has a type, and is left unset otherwise.
        /// </summary>
        private void SetRawDeviceMappingVolume(List<VolumeInfo> volumeList, Dictionary<uint, string> DeviceIdTable, ManagementObject rdm)
        {
            VolumeInfo rvol = new VolumeInfo();

            DiskIdentifier IDs = GetUniqueID(rdm);
            rvol.UniqueId = IDs.Identifier;

            rvol.DeviceID = DeviceIdTable[GetValue<uint>(rdm, PROPERTY_INDEX)];

            string type = IDs.Type();

            if (!string.IsNullOrEmpty(type))
            {
                rvol.Name = string.Format("{0} ({1}.{2})",
                    (string)rdm[PROPERTY_CAPTION],
                    type,
                    rvol.UniqueId);
            }
            rvol.isRawDeviceMapping = true;
            rvol.TotalSizeByte = GetValue<ulong>(rdm, PROPERTY_SIZE);
            volumeList.Add(rvol);
            Debug.Log("RDM Disk: {0} on {1}", rdm[PROPERTY_NAME], this.hostname);
        }

        /// <summary>
        /// Searches rawDeviceMappingVolumeList one entry at a time for the matching DeviceID. A
        /// new, empty VolumeInfo is returned when the id is empty or nothing matches.
        /// </summary>
        internal VolumeInfo GetRawDeviceMappingVolume(string DeviceId)
        {
            if (!(String.IsNullOrEmpty(DeviceId)))
            {
                foreach (VolumeInfo rvol in this.rawDeviceMappingVolumeList)
                {
                    if (rvol.DeviceID == DeviceId)
                    {
                        return rvol;
                    }
                }
            }
            return new VolumeInfo();
        }

        /// <summary>
        /// Finds the physical disk with the same Index and reads its identifier from the registry.
        /// Both WMI objects are disposed before the identifier is returned.
        /// </summary>
        private DiskIdentifier GetUniqueID(ManagementObject disk)
        {
            uint index = GetValue<uint>(disk, PROPERTY_INDEX);
            using (ManagementObject physicaldisk = this.GetPhysicalDisk(index))
            {
                using (ManagementClass rClass = HyperVWMI.GetRegClass(this))
                {
                    return GetDiskDriveIdentifier(rClass, physicaldisk);
                }
            }
        }

        /// <summary>
        /// Same lookup as the overload below, with the disk signature thrown away.
        /// </summary>
        internal ManagementObject GetDiskInVMDriveByUniqueID(string TargetUniqueID)
        {
            uint drivenumber;
            return GetDiskInVMDriveByUniqueID(TargetUniqueID, out drivenumber);
        }

        /// <summary>
        /// Goes through the Hyper-V disk drives and returns the first one whose physical disk
        /// identifier exactly matches the target, with case counting. The returned object is not
        /// disposed here, so the caller owns it. Signature stays 0 until a match is found, and the
        /// method throws if the id is empty or no drive matches.
        /// </summary>
        internal ManagementObject GetDiskInVMDriveByUniqueID(string TargetUniqueID, out uint Signature)
        {
            if (string.IsNullOrEmpty(TargetUniqueID))
            {
                throw new OperationException(string.Format(Resources.MSG_PARAMETER_NULL,"UniqueID"));
            }

            Signature = 0;

            using (ManagementClass rClass = HyperVWMI.GetRegClass(this))
            {
                using (ManagementObjectCollection cols = HyperVWMI.GetAllInstances(this.Scope, CLASS_MSVM_DISKDRIVE, null))
                {
                    foreach (ManagementObject virtuaDriLogoci in cols)
                    {
                        uint drivenumber = GetValue<uint>(virtuaDriLogoci, PROPERTY_DIRVE_NUMBER);
                        ManagementObject physicaldisk = GetPhysicalDisk(drivenumber);
                        try
                        {
                            string deviceId = GetDiskDriveIdentifier(rClass, physicaldisk).Identifier;

                            // Disks with no identifier can never match, so they are disposed and
                            // skipped.
                            if (string.IsNullOrEmpty(deviceId))
                            {
                                virtuaDriLogoci.Dispose();
                                continue;
                            }

                            if (TargetUniqueID.Equals(deviceId))
                            {
                                Signature = GetValue<uint>(physicaldisk, PROPERTY_SIGNATURE);
                                Debug.Log("{0} ID: {1} Signature: {2}", this.hostname, deviceId, Signature);
                                return virtuaDriLogoci;
                            }
                                }
                        finally
                        {
                            if (physicaldisk != null) physicaldisk.Dispose();
                        }
                    }

                    throw new OperationException(string.Format(Resources.MSG_VM_DISK_NOT_FIND, this.Hostname, TargetUniqueID));
                }
            }
        }

        /// <summary>
        /// Searches all Win32 disk drives for an identifier that matches the target while ignoring
        /// case, and returns that disk's Index. It throws OperationException when no drive matches.
        /// </summary>
        internal uint GetDiskDriveInVmsByUniqueID(string TargetUniqueID)
        {
            using (ManagementClass rClass = HyperVWMI.GetRegClass(this))
            {
                using (ManagementObjectCollection cols = HyperVWMI.GetSelectedInstances(Win32Scope, CLASS_WIN32_DISKDRIVE))
                {
                    foreach (ManagementObject genernalDisk in cols)
                    {
                        using (genernalDisk)
                        {
                            string deviceId = GetDiskDriveIdentifier(rClass, genernalDisk).Identifier;

                            if (string.IsNullOrEmpty(deviceId))
                            {
                                continue;
                            }

                            if (TargetUniqueID.Equals(deviceId, StringComparison.OrdinalIgnoreCase))
                            {
                                uint number = GetValue<uint>(genernalDisk, PROPERTY_INDEX);
                                Debug.Log("{0} Disk{1:D} ID: {2}",
                                    this.hostname,
                                    number,
                                    deviceId);
                                return number; ;
                            }
                        }
                    }

                    throw new OperationException(string.Format(Resources.MSG_VM_DISK_NOT_FIND, this.Hostname, TargetUniqueID));
                }
            }
        }

        /// <summary>
        /// Picks the volume whose Name appears in the VHD's datastore path, ignoring case, and
        /// prefers the longest such name. With volumes "D:\" and "D:\VMs\" and datastore
        /// "D:\VMs\a", it picks "D:\VMs\". On equal lengths the later entry wins, because of the
        /// &gt;= test. It returns an empty VolumeInfo when there is no datastore or no match.
        /// </summary>
        internal VolumeInfo GetVolume(VHDInfo vinfo, List<VolumeInfo> vlist)
        {
            VolumeInfo vol = new VolumeInfo();

            if (vinfo.DataStore == null)
            {
                return vol;
            }

            Trace.Log("DatastoreName:" + vinfo.DataStore + " Path:" + vinfo.Path);

            foreach (VolumeInfo list in vlist)
            {
                if (vinfo.DataStore.ToLower().Contains(list.Name.ToLower()))
                {
                    if (vol.Name == null || list.Name.Length >= vol.Name.Length)
                    {
                        Trace.Log("matched:" + list.Name);
                        vol = list;
                    }
                }
            }
            return vol;
        }

        /// <summary>
        /// Defines a new machine and returns the status from the WMI define call, with the created
        /// system and its job passed out. On 2012 R2 or later, the newer setting class is used with
        /// ConfigurationDataRoot and the Generation 2 subtype. Older hosts use the global setting
        /// class with ExternalDataRoot and ignore isGeneration2.
        /// </summary>
        internal uint CreateVM(string name, string rootPath, string[] resourceSetting, bool isGeneration2, out ManagementObject csmo, out HyperVJob job)
        {
            if (IsLaterWS2012R2)
            {
                using (ManagementObject settingData = HyperVWMI.CreateInstance(this.Scope, CLASS_SETTING_DATA))
                {
                    settingData[PROPERTY_ELEMENT_NAME] = name;
                    if (rootPath != null)
                    {
                        // rootPath and name are joined with no separator, so rootPath needs to end
                        // with one. If the joined path is longer than defaultDirectoryMaxLength,
                        // the method throws before the machine is defined.
                        string fullPath = rootPath + name;
                        settingData[PROPERTY_CONFIGURATION_DATA_ROOT] = fullPath;

                        if (fullPath.Length > defaultDirectoryMaxLength)
                        {
                            throw new OperationException(string.Format(Resources.MSG_INVALID_Default_Directory_Length,
                                new String[]{ defaultDirectoryMaxLength.ToString(), fullPath}));
                        }
                    }
                    if (isGeneration2)
                    {
                        settingData[PROPERTY_VIRTUAL_SYSTEM_SUB_TYPE] = VIRTUAL_SYSTEM_SUBTYPE_GENERATION2;
                    }
                    return HyperVWMIV2.DefineSystem(this, resourceSetting, settingData, out csmo, out job);
                }
            }
            else
            {
                using (ManagementObject settingData = HyperVWMI.CreateInstance(this.Scope, CLASS_GLOBAL_SETTING_DATA))
                {
                    settingData[PROPERTY_ELEMENT_NAME] = name;
                    if (rootPath != null)
                    {
                        string fullPath = rootPath + name;
                        settingData[PROPERTY_EXTERNAL_DATA_ROOT] = fullPath;

                        if (fullPath.Length > defaultDirectoryMaxLength)
                        {
                            throw new OperationException(string.Format(Resources.MSG_INVALID_Default_Directory_Length,
                                new String[] { defaultDirectoryMaxLength.ToString(), fullPath }));
                        }
                    }
                    return HyperVWMI.DefineVirtualSystem(this, resourceSetting, settingData, out csmo, out job);
                }
            }
        }

        /// <summary>
        /// Wraps the created system in a machine object that collects its data, then registers it.
        /// </summary>
        internal HyperVVM RegisterVM(ManagementObject csmo)
        {
            return RegisterVM(new HyperVVM(csmo, this, RequiredVMInfo.Collect));
        }

        /// <summary>
        /// Adds the machine's Uuid to vmtable under the same lock that GetVMList uses. If the Uuid
        /// is already there with a different Name, only a warning is logged and the stored Name is
        /// kept. The same object that was passed in is returned.
        /// </summary>
        internal HyperVVM RegisterVM(HyperVVM vm)
        {
            Guid uuid = vm.Uuid;

            lock (vmtable)
            {
                if (vmtable.ContainsKey(uuid))
                {
                    if (vmtable[uuid] != vm.Name)
                    {
                        Warning.Log("New VM's uuid is duplicated: {0}", uuid);
                    }
                }
                else
                {
                    vmtable.Add(uuid, vm.Name);
                    Debug.Log("New VM's uuid is registered to {0}: {1}", this.hostname, uuid);
                }
            }

            return vm;
        }

        internal uint DeleteVM(HyperVVM vm, out HyperVJob job)
        {
            return DeleteVM(vm.CSPath,out job);
        }

        /// <summary>
        /// Removes the machine definition using the newer service on 2012 R2 or later and the older
        /// service otherwise. vmtable is not changed here, so UnregisterVM must be called for that.
        /// </summary>
        internal uint DeleteVM(ManagementPath csPath, out HyperVJob job)
        {
            if (IsLaterWS2012R2)
            {
                return HyperVWMIV2.DestroySystem(this, csPath, out job);
            }
            else
            {
                return HyperVWMI.DestroyVirtualSystem(this, csPath, out job);
            }
        }

        /// <summary>
        /// Removes the Uuid from vmtable under lock. A Uuid that is already gone is only logged.
        /// </summary>
        internal void UnregisterVM(Guid uuid)
        {
            lock (vmtable)
            {
                if (vmtable.ContainsKey(uuid))
                {
                    vmtable.Remove(uuid);
                    Debug.Log("VM was unregistered from {0}: {1}", this.hostname, uuid);
                }
                else
                {
                    Debug.Log("VM was already deleted from {0}: {1}", this.hostname, uuid);
                }
            }
        }

        internal ManagementObject GetDiskDrive(ManagementPath path)
        {
            return HyperVWMI.GetDiskDrive(this.Scope, path);
        }

        /// <summary>
        /// Returns null when the WMI query gives no result. Otherwise it reads the VHD type,
        /// maximum size and parent path from the returned setting XML. Any property that is missing
        /// is left at its default.
        /// </summary>
        internal VHDInfo GetVirtualHardDiskInfo(string diskpath)
        {
            VHDInfo info = new VHDInfo();
            XmlDocument doc = new XmlDocument();

            string result = null;
            if (IsLaterWS2012R2)
            {
                result = HyperVWMIV2.GetVirtualHardDiskSettingData(this, diskpath);
            }
            else
            {
                // On older hosts the image management service object is passed by ref, so the call
                // can set or replace the one this class keeps.
                result = HyperVWMI.GetVirtualHardDiskInfo(this, diskpath, ref ImageManagementService);
            }

            if (result != null)
            {
                info.Path = diskpath;

                doc.LoadXml(result);
                string value = Converter.GetProperty(doc.DocumentElement, PROPERTY_TYPE);
                if (value != null)
                {
                    // The type value is parsed as a ushort and cast straight to VHDType. Text that
                    // is not a number makes Parse throw.
                    info.VHDType = (VHDType)ushort.Parse(value);
                }

                if (IsLaterWS2012R2)
                {
                    //　ファイルサイズ（FileSize）の取得方法を変更
                    //　getのパラメータにget_VHDAction::GetVirtualHardDiskInfoを:指定すると、
                    //　動的拡張ディスクのファイルサイズが SettingData の最大サイズと同じ値になってしまう。
                    //　仮想ディスクファイルサイズ取得には、別のメソッドを使用する。
                    string stateData = HyperVWMIV2.GetVirtualHardDiskState(this, diskpath);
                    if (stateData != null)
                    {
                        XmlDocument stateDoc = new XmlDocument();
                        stateDoc.LoadXml(stateData);
                        value = Converter.GetProperty(stateDoc.DocumentElement, PROPERTY_FILE_SIZE);
                        if (value != null)
                        {
                            info.FileSize = ulong.Parse(value);
                        }
                    }
                }
                else
                {
                    value = Converter.GetProperty(doc.DocumentElement, PROPERTY_FILE_SIZE);
                    if (value != null)
                    {
                        info.FileSize = ulong.Parse(value);
                    }
                }

                value = Converter.GetProperty(doc.DocumentElement, PROPERTY_MAX_INTERNAL_SIZE);
                if (value != null)
                {
                    info.Size = ulong.Parse(value);
                }
                info.ParentPath = Converter.GetProperty(doc.DocumentElement, PROPERTY_PARENT_PATH);
            }
            else
            {
                return null;
            }
            return info;
        }

        /// <summary>
        /// CheckVHDPath can rewrite the path, and the final path goes back to the caller through
        /// ref. The size is converted from megabytes to bytes, so 10 becomes 10,485,760. This
        /// method, like the fixed version below, changes service at 2012 rather than 2012 R2.
        /// </summary>
        internal uint CreateDynamicVirtualHardDisk(ref string path, ulong size_mb, out HyperVJob job)
        {
            this.CheckVHDPath(ref path);
            if (this.IsLaterWS2012)
            {
                return HyperVWMIV2.CreateVirtualHardDisk(this, VHDType.Dynamic, path, null, size_mb * 1024 * 1024, out job);
            }
            return HyperVWMI.CreateDynamicVirtualHardDisk(this, path, size_mb * 1024 * 1024, out job);
        }

        /// <summary>
        /// Works like the dynamic version above but creates a fixed-size disk, with the same path
        /// check and megabyte-to-byte conversion.
        /// </summary>
        internal uint CreateFixedVirtualHardDisk(ref string path, ulong size_mb, out HyperVJob job)
        {
            this.CheckVHDPath(ref path);
            if (this.IsLaterWS2012)
            {
                return HyperVWMIV2.CreateVirtualHardDisk(this, VHDType.Fixed, path, null, size_mb * 1024 * 1024, out job);
            }
            return HyperVWMI.CreateFixedVirtualHardDisk(this, path, size_mb * 1024 * 1024, out job);
        }

    }
}
