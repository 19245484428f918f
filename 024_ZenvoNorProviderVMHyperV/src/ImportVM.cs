/*
 * Imports a virtual machine from a single VHD or VHDX file by copying it to the target host and
 * building the VM around that copy instead of cloning a template. WorkerImpl first validates the
 * machine profile, the source file, the datastore's free space and the destination folder, then
 * uploads the file under impersonation. After that, while holding a lock on TargetScope, it reads
 * the uploaded disk's information and creates the VM from the profile. Any failure from the upload
 * onward deletes the uploaded file and its folder before the exception is rethrown. Cluster
 * registration, custom properties and database records follow only after success. CreateSystemVHD
 * copies nothing: it optionally converts the uploaded disk's type in place and hands back its
 * path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Management;
using System.Security.Principal;
using System.Threading;
using ZenvoNor;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    ///     VMインポートシナリオを実行するクラスです。
    /// </summary>
    internal class ImportVM : CloneVMBase, IImportVM
    {
        /// <summary>
        /// Configuration keys for the two timeouts that the constructor adds together into this
        /// scenario's Timeout.
        /// </summary>
        private static readonly string KEY_OPERATION_TIMEOUT = "ImportVMOperationTimeout";
        private static readonly string KEY_UPLOAD_TIMEOUT = "UploadTimeout";
        /// <summary>
        /// Defaults used when the keys give no value; with both defaults, Timeout becomes (3600 +
        /// 3600) * 1000 = 7,200,000.
        /// </summary>
        private static readonly int defaultOperationTimeout = 3600;
        private static readonly int defaultUploadTimeout = 3600;
        private DirectoryContents contents;
        private CustomProfile customProfile;
        /// <summary>
        /// Full path of the source file, built by CheckResourceDirectoryContents from the base path
        /// and the first relative path.
        /// </summary>
        private string importVMResourceFilePath;
        /// <summary>
        /// Destination of the uploaded disk, set by CheckDestinationDirectory; it must be set
        /// before the copy and before any cleanup that deletes it.
        /// </summary>
        private string systemVhdFilePath;
        /// <summary>
        /// Disk information read under the TargetScope lock after the upload; CreateSystemVHD
        /// passes it to ChangeDiskType.
        /// </summary>
        private VHDInfo systemDiskInfo;
        /// <summary>
        /// Volume root chosen in WorkerImpl; ChangeDiskType reuses it for its own free-space check,
        /// so it must be set first.
        /// </summary>
        private string datastoreName;

        public DirectoryContents Contents
        {
            get { return contents; }
        }

        public CustomProfile CustomProfile
        {
            get { return customProfile; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">Managerオブジェクト</param>
        /// <param name="vm">VMのリソース情報</param>
        /// <param name="contents">インポートファイルリソース情報</param>
        /// <param name="machineProfile">CPU,メモリーなどのプロファイル情報</param>
        /// <param name="customProfile">カスタムプロパティ情報</param>
        /// <param name="vmServerManager">VMサーバーオブジェクト</param>
        /// <param name="vmServerMachine">VMサーバーオブジェクト</param>
        /// <param name="datastore">複製先の設定</param>
        public ImportVM(Manager manager, Machine vm, DirectoryContents contents, MachineProfile machineProfile,
            CustomProfile customProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore)
            : base(manager, vm, null, null, machineProfile, vmServerManager, vmServerMachine, datastore)
        {
            this.Timeout = (HyperVOperation.GetTimeout(KEY_OPERATION_TIMEOUT, defaultOperationTimeout) +
                            HyperVOperation.GetTimeout(KEY_UPLOAD_TIMEOUT, defaultUploadTimeout)) * 1000;
            this.contents = contents;
            this.customProfile = customProfile;
        }

        /// <summary>
        ///     シナリオ実行処理。
        /// </summary>
        protected override void WorkerImpl()
        {
            // Fails fast on an incomplete profile before any file or host work begins.
            CheckImportMachineProfile();
            // An empty result means no explicit datastore, and the host's default virtual hard
            // disk path is used instead.
            string path = SpecificRootPath();

            // Must run before CheckDestinationDirectory, which takes the file extension from
            // importVMResourceFilePath.
            CheckResourceDirectoryContents();
            CheckDuplicateVmName(TargetScope, VM.Name);

            var fileInfo = new FileInfo(importVMResourceFilePath);
            // The whole source file size is the free space required on the destination volume.
            ulong resourceFileSize = (ulong) fileInfo.Length;

            if (string.IsNullOrEmpty(path))
            {
                // Reduces the default path to its volume root, e.g. "D:\Hyper-V\Disks" becomes
                // "D:\", matching the trailing-backslash form compared in
                // CheckDatastoreHasFreeSpace.
                datastoreName = Path.GetPathRoot(TargetScope.DefaultVirtualHardDiskPath);
            }
            else
            {
                datastoreName = Converter.GetReallyPath(Datastore.Name);
            }

            CheckDatastoreHasFreeSpace(datastoreName, resourceFileSize);
            // Computes systemVhdFilePath and creates the VM folder, so it has to precede the copy
            // below.
            CheckDestinationDirectory(path);

            try
            {
                string uncPath;
                // The copy runs while impersonating the user returned for TargetScope, and the
                // destination is addressed as a UNC path on the manager's host name.
                using (WindowsImpersonationContext impersonate = HyperVWinAPI.ImpersonateUser(TargetScope))
                {
                    uncPath = ConvertToUncPath(systemVhdFilePath, TargetScope.Manager.HostName);
                    TargetScope.CopyFile(importVMResourceFilePath, uncPath, false);
                }
                // PreLock runs before waiting for the lock and PostLock right after acquiring it,
                // so both hooks bracket the wait.
                PreLock();
                bool lockTaken = false;
                try
                {
                    // Passing lockTaken by ref lets the finally block release the monitor only if
                    // it was actually acquired; other work locking the same TargetScope object is
                    // serialized with disk inspection and VM creation.
                    Monitor.Enter(TargetScope, ref lockTaken);
                    PostLock();
                    systemDiskInfo = TargetScope.GetVirtualHardDiskInfo(systemVhdFilePath);
                    // A null result throws, which also reaches the outer catch and removes the
                    // uploaded file.
                    if (systemDiskInfo == null)
                    {
                        HyperVOperation.Debug.Log("Failed to get information of file({0}).", systemVhdFilePath);
                        throw new OperationException(string.Format(Resources.MSG_FILE_GET_INFO_ERROR, systemVhdFilePath));
                    }
                    // Only dynamic and fixed disks are accepted; any other type reported by the
                    // host is rejected after the upload and then cleaned up.
                    if (!systemDiskInfo.VHDType.Equals(VHDType.Dynamic) && !systemDiskInfo.VHDType.Equals(VHDType.Fixed))
                    {
                        HyperVOperation.Debug.Log("The specified vhd/vhdx file type is not supported to import VM({0}).",importVMResourceFilePath);
                        throw new OperationException(string.Format(Resources.MSG_NOT_SUPPORTED_FILE_TYPE, importVMResourceFilePath, systemDiskInfo.VHDType));
                    }
                
                    DiskPartition systemDisk = Converter.ToDiskPartition(systemDiskInfo);
                    CustomProperty bootTypeCustomProperty;
                    // Sets isGeneration2 from the profile and may return a boot-type property,
                    // which is kept in savedCustomPropertys for later use.
                    isGeneration2 = CheckGeneration2ByMachineProfile(MachineProfile, TargetScope, false, false,
                        out bootTypeCustomProperty);
                    if (bootTypeCustomProperty != null)
                    {
                        savedCustomPropertys.Add(bootTypeCustomProperty);
                    }
                    CreateVMByProfile(systemDisk, path);
                }
                finally
                {
                    if (lockTaken)
                    {
                        Monitor.Exit(TargetScope);
                    }
                }
            }
            catch
            {
                // Cleanup covers every failure from the upload through VM creation; a cleanup
                // error is only reported, so the original exception is what the caller sees.
                try
                {
                    HyperVOperation.Debug.Log("Deleting uploaded file ({0}) and directory.", systemVhdFilePath);
                    DeleteVMFileAndDirectory(systemVhdFilePath);
                }
                catch (Exception ex)
                {
                    // WMI failures add the WMI error text to the notification; other errors report
                    // just the path.
                    if (ex is ManagementException)
                    {
                        base.NotifyMessage(EventHistoryLevel.Error,
                            String.Format(Resources.MSG_FAILED_TO_DELETE_FILE_AND_UPPER_DIRECTORY, systemVhdFilePath) +
                            String.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, ex.Message));
                    }
                    else
                    {
                        base.NotifyMessage(EventHistoryLevel.Error, Resources.MSG_FAILED_TO_DELETE_FILE_AND_UPPER_DIRECTORY,
                            systemVhdFilePath);
                    }
                }

                // A bare rethrow keeps the original exception and its stack trace.
                throw;
            }

            // Cluster work happens only after a successful import and outside the lock; Clustered
            // is set only when registration succeeds, but the heartbeat setting is applied either
            // way.
            if (TargetScope.Cluster != null)
            {
                if (TargetScope.Cluster.RegisterVM(tvm, false))
                {
                    Clustered = true;
                    TargetScope.Cluster.AddVMCacheEntry(tvm);
                }

                SetCheckHeartbeat(TargetScope.Cluster, tvm);
            }

            // Custom properties go to the VM first, then the database entry is created and updated
            // with them.
            SetCustomPropertys(MachineProfile, tvm);
            CreateVMDBCollect();
            UpdateDBCustomPropertys(tvm, MachineProfile);
        }

        /// <summary>
        /// Deletes the uploaded disk, then its folder; used only for rollback in WorkerImpl.
        /// </summary>
        private void DeleteVMFileAndDirectory(string systemVhdFilePath)
        {
            TargetScope.DeleteFile(systemVhdFilePath);

            string dir = Path.GetDirectoryName(systemVhdFilePath);
            // For a UNC folder, RD is run through cmd.exe on the Win32 scope first, and a failure
            // there throws at once; otherwise RemoveDirectoryByCondition is called for every path,
            // and a false result also throws.
            if ((dir.StartsWith(@"\\") && !TargetScope.ExecuteCommands(TargetScope.Win32Scope, "cmd.exe /c RD \"" + dir + "\" /Q"))
                || !TargetScope.RemoveDirectoryByCondition(dir, false))
            {
                throw new Exception(string.Format("Failed to remove directory: {0}", dir));
            }
        }

        /// <summary>
        /// Requires a profile with a CPU and a memory quantity that are both nonzero and at least
        /// one storage profile; each failure is logged and thrown as ArgumentException naming the
        /// bad member.
        /// </summary>
        private void CheckImportMachineProfile()
        {
            if (MachineProfile == null)
            {
                HyperVOperation.Error.Log(Resources.MSG_PARAMETER_INVALID, "MachineProfile");
                throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile"));
            }
            else
            {
                if (MachineProfile.CpuProfile == null || MachineProfile.CpuProfile.VirtualQuantity == 0)
                {
                    HyperVOperation.Error.Log(Resources.MSG_PARAMETER_INVALID, "MachineProfile.CpuProfile");
                    throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile.CpuProfile"));
                }
                if (MachineProfile.MemoryProfile == null || MachineProfile.MemoryProfile.VirtualQuantity == 0)
                {
                    HyperVOperation.Error.Log(Resources.MSG_PARAMETER_INVALID, "MachineProfile.MemoryProfile");
                    throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile.MemoryProfile"));
                }
                if (MachineProfile.StorageProfiles == null || MachineProfile.StorageProfiles.Count < 1)
                {
                    HyperVOperation.Error.Log(Resources.MSG_PARAMETER_INVALID, "MachineProfile.StorageProfiles");
                    throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "MachineProfile.StorageProfiles"));
                }
            }
        }

        /// <summary>
        /// Only the first entry of RelativeFilePathList is used; the source must exist locally,
        /// since File.Exists and FileInfo read it from this process.
        /// </summary>
        private void CheckResourceDirectoryContents()
        {
            if (contents == null)
            {
                HyperVOperation.Error.Log(Resources.MSG_PARAMETER_INVALID, "DirectoryContents");
                throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "DirectoryContents"));
            }
            else
            {
                if (string.IsNullOrEmpty(contents.BaseFullPath))
                {
                    HyperVOperation.Error.Log(Resources.MSG_PARAMETER_INVALID, "DirectoryContents.BaseFullPath");
                    throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "DirectoryContents.BaseFullPath"));
                }
                if (contents.RelativeFilePathList == null || String.IsNullOrEmpty(contents.RelativeFilePathList[0]))
                {
                    HyperVOperation.Error.Log(Resources.MSG_PARAMETER_INVALID, "DirectoryContents.RelativeFilePathList");
                    throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID,"DirectoryContents.RelativeFilePathList"));
                }
                importVMResourceFilePath = Path.Combine(contents.BaseFullPath, contents.RelativeFilePathList[0]);
                if (!File.Exists(importVMResourceFilePath))
                {
                    HyperVOperation.Error.Log("File not found: {0}", importVMResourceFilePath);
                    throw new OperationException(string.Format(Resources.MSG_IMPORT_RESOURCE_FILE_NOT_EXIST, importVMResourceFilePath));
                }

                // The file is accepted in two cases: a ".vhd" extension with content that
                // IsVhdFile accepts, or a ".vhdx" extension with content that IsVhdxFile accepts
                // on a host where IsLaterWS2012 is true. Extensions are compared
                // case-insensitively, so "disk.VHDX" on an older host is rejected.
                if (!(Path.GetExtension(importVMResourceFilePath).Equals(".vhd",StringComparison.OrdinalIgnoreCase) && HyperVWMIBase.IsVhdFile(importVMResourceFilePath)) &&
                       !(Path.GetExtension(importVMResourceFilePath).Equals(".vhdx", StringComparison.OrdinalIgnoreCase) && HyperVWMIBase.IsVhdxFile(importVMResourceFilePath) && TargetScope.IsLaterWS2012))
                {
                    HyperVOperation.Error.Log("Specified file is not a vhd/vhdx file: {0}", importVMResourceFilePath);
                    throw new OperationException(string.Format(Resources.MSG_FILE_FORMAT_ERROR, importVMResourceFilePath));
                }
            }
        }

        /// <summary>
        /// Builds the destination as root\VMName\VMName plus the source extension; e.g. root
        /// "E:\VMs", VM "web01" and source "a.vhdx" give "E:\VMs\web01\web01.vhdx".
        /// </summary>
        private void CheckDestinationDirectory(string rootPath)
        {
            string directory;
            if (!string.IsNullOrEmpty(rootPath))
            {
                directory = Path.Combine(rootPath, VM.Name);
            }
            else
            {
                directory = Path.Combine(TargetScope.DefaultVirtualHardDiskPath, VM.Name);
            }

            systemVhdFilePath = Path.Combine(directory, string.Format("{0}{1}", VM.Name, Path.GetExtension(importVMResourceFilePath)));

            if (!TargetScope.IsExistDirectory(directory))
            {
                // UNC folders are created from this process with Directory.CreateDirectory; local
                // host paths go through TargetScope.
                if (directory.StartsWith(@"\\"))
                {
                    try
                    {
                        Directory.CreateDirectory(directory);
                    }
                    catch (Exception e)
                    {
                        throw new OperationException(string.Format(Resources.MSG_CREATE_IMPORT_DIRECTORY_FAILED, directory), e);
                    }
                }
                else
                {
                    if (!TargetScope.CreateDirectory(directory))
                    {
                        throw new OperationException(string.Format(Resources.MSG_CREATE_IMPORT_DIRECTORY_FAILED, directory));
                    }
                }
            }
            else
            {
                // An existing folder is allowed, but an existing disk file with the target name is
                // refused so that it is not overwritten.
                if (TargetScope.IsExistFile(systemVhdFilePath))
                {
                    HyperVOperation.Error.Log(Resources.MSG_IMPORT_VM_SYSTEMDISK_FILE_ALREADY_EXISTS, systemVhdFilePath);
                    throw new ArgumentException(string.Format(Resources.MSG_IMPORT_VM_SYSTEMDISK_FILE_ALREADY_EXISTS,
                        systemVhdFilePath));
                }
            }
        }

        /// <summary>
        /// Refreshes the host volume list and adds cluster shared volumes when clustered. Volume
        /// names get a trailing backslash and are compared case-insensitively, and the first match
        /// decides: free bytes must be strictly greater than the required size. When no volume
        /// matches, the datastore name is reported as invalid.
        /// </summary>
        private void CheckDatastoreHasFreeSpace(string datastoreName, ulong resourceFileSize)
        {
            TargetScope.UpdateVolumeList();
            List<VolumeInfo> volumeList = new List<VolumeInfo>();
            volumeList.AddRange(TargetScope.VolumeList);

            if (TargetScope.Cluster != null)
            {
                volumeList.AddRange(TargetScope.Cluster.GetCSVInfoList());
            }

            foreach (var volumeInfo in volumeList)
            {
                string name = volumeInfo.Name.EndsWith("\\") ? volumeInfo.Name : volumeInfo.Name + "\\";
                if (name.Equals(datastoreName, StringComparison.OrdinalIgnoreCase))
                {
                    if (volumeInfo.FreespaceByte > resourceFileSize)
                    {
                        return;
                    }
                    HyperVOperation.Debug.Log("The specified datastore({0}) does not have enough space to upload file.",
                        datastoreName);
                    throw new OperationException(string.Format(Resources.MSG_DATASTORE_FOR_IMPORT_VM_NOT_ENOUGH_SPACE,
                        datastoreName));
                }
            }
            throw new OperationException(string.Format(Resources.MSG_INVALID_DATASTORE_NAME, datastoreName));
        }

        private void ChangeDiskType(HyperVScope scope, VHDInfo diskInfo, VHDType newDiskType)
        {
            HyperVOperation.Debug.Log("Disk type changing: {0} -> {1}", diskInfo.VHDType, newDiskType);
            // Asks for 10% headroom over the disk size, e.g. a size of 100 GB needs more than 110
            // GB free.
            CheckDatastoreHasFreeSpace(datastoreName, (ulong)(diskInfo.Size * 1.1));

            // Produces a sibling name with a lowercased extension, e.g. "E:\VMs\web01\web01.VHDX"
            // becomes "E:\VMs\web01\web01-temp.vhdx".
            string tmpPath = BulidFileName(diskInfo.Path, "-temp");
            if (string.IsNullOrEmpty(tmpPath))
            {
                HyperVOperation.Debug.Log("Invalid disk file type: {0}", diskInfo.Path);
                base.NotifyMessage(EventHistoryLevel.Error, Resources.MSG_PARAMETER_INVALID, diskInfo.Path);
                return;
            }

            // The original is renamed to the temp name and converted back into a new file at the
            // original path. For local host paths the security descriptor is captured first so
            // that the finally block can reapply it to the new file.
            ManagementBaseObject file_security_descriptor = null;
            if (diskInfo.Path.StartsWith(@"\\"))
            {
                //wmi不可
                if (!string.IsNullOrEmpty(tmpPath))
                {
                    FileInfo fileInfo = new FileInfo(diskInfo.Path);
                    // UNC paths are renamed with local file I/O rather than through the scope.
                    fileInfo.MoveTo(tmpPath);
                }
            }
            else
            {
                file_security_descriptor = scope.GetFileSecurityDescriptor(diskInfo.Path);
                scope.ModifyFileName(diskInfo.Path, tmpPath);
            }

            try
            {
                uint retValue = scope.ConvertVirtualHardDisk(diskInfo.Path, tmpPath, newDiskType, out job);
                WaitForJobCompleted(retValue);
                HyperVOperation.Debug.Log("Type of virtual machine has been changed.");
            }
            catch (Exception e)
            {
                // On failure, any partial output at the original path is removed and the temp file
                // is renamed back, restoring the disk that was there before; the error is then
                // rethrown.
                HyperVOperation.Debug.Log("Failed to modify the disk({0}) type, return VHD file name ", diskInfo.Path);
                if (scope.IsExistFile(diskInfo.Path))
                {
                    scope.DeleteFile(diskInfo.Path);
                    ConfirmFileNotExist(scope, diskInfo.Path);
                }

                scope.ModifyFileName(tmpPath, diskInfo.Path);
                ConfirmFileExists(scope, diskInfo.Path);
                throw e;
            }
            finally
            {
                // Removes the leftover temp file after a successful conversion; after a failure
                // the temp file has already been renamed back, so it no longer exists.
                if (diskInfo.Path.StartsWith(@"\\"))
                {
                    if (File.Exists(tmpPath))
                    {
                        File.Delete(tmpPath);
                    }
                }
                else
                {
                    using (ManagementBaseObject outParams = scope.SetFileSecurity(diskInfo.Path, file_security_descriptor))
                    {
                        // A nonzero ReturnValue from setting the security is only logged and does
                        // not fail the conversion.
                        uint flag = Convert.ToUInt32(outParams["ReturnValue"]);
                        if (flag != 0)
                        {
                            HyperVOperation.Debug.Log("Set File({0}) security Error.ErrorCode:{1}", diskInfo.Path, flag);
                        }
                    }

                    if ((scope.IsExistFile(tmpPath)))
                    {
                        scope.DeleteFile(tmpPath);
                    }
                }
            }
        }

        private string BulidFileName(string sourceName, string insertString)
        {
            // Reassembles directory, base name, inserted text and lowercased extension with a
            // backslash separator.
            string extensionType = Path.GetExtension(sourceName).ToLower();
            string renameTarget = Path.GetDirectoryName(sourceName) + "\\" + Path.GetFileNameWithoutExtension(sourceName);

            return renameTarget + insertString + extensionType;
        }

        /// <summary>
        /// No copy is made: DetermineCreateMethod decides from the requested type and the disk's
        /// current type whether to convert. A conversion error is only reported, so the import
        /// continues with the uploaded disk in its original type, and NewVHDPath is always the
        /// uploaded file's path.
        /// </summary>
        internal override void CreateSystemVHD(ref string NewVHDPath, DiskPartition SystemDisk, DiskType type)
        {
            VHDType diskType;
            VHDType originalType = GetDiskType(SystemDisk);
            bool convert = HyperVMachineOperation.DetermineCreateMethod(type, out diskType, originalType);

            if (convert)
            {
                try
                {
                    ChangeDiskType(TargetScope, systemDiskInfo, diskType);
                }
                catch (Exception e)
                {
                    base.NotifyMessage(EventHistoryLevel.Error, e.Message);
                }
            }

            NewVHDPath = systemVhdFilePath;
        }

        /// <summary>
        /// A resize failure is reported as an error event instead of aborting the import.
        /// </summary>
        internal override void ChangeDiskSize(string NewVHDPath, DiskPartition SystemDisk, StorageProfile disk)
        {
            try
            {
                base.ChangeDiskSize(NewVHDPath, SystemDisk, disk);
            }
            catch (Exception e)
            {
                base.NotifyMessage(EventHistoryLevel.Error, e.Message);
            }
        }

        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.Identified; }
        }

        /// <summary>
        /// Imported machines are always recorded with the Generation1 subtype.
        /// </summary>
        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.Generation1; }
        }


        /// <summary>
        /// VMインポートシナリオでは、ディスクのコピーは行われません。
        /// したがって、このメソッドでは何も行いません。
        /// </summary>
        /// <param name="NewVHDPath"></param>
        /// <param name="OriginalPath"></param>
        internal override void CreateVHD(ref string NewVHDPath, string OriginalPath)
        {

        }
    }
}
