/*
 * Exports the system disk of a Hyper-V VM into a directory as a single virtual-disk file.
 * WorkerImpl first validates the format, finds the system disk and prepares a unique export path.
 * While holding a lock on the host scope, it resolves which configuration or snapshot state to
 * export. For a running VM on newer hosts it takes a temporary snapshot. It then converts snapshot
 * chains, differencing disks or fixed disks into a temporary dynamic disk. Outside the lock, it
 * checks the file size and free space and copies the result over a UNC path under impersonation.
 * It then deletes any temporary file and records the exported file name in the directory contents.
 */
using System;
using System.IO;
using System.Management;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Threading;
using ZenvoNor.Model;

namespace ZenvoNor.Provider.VM.HyperV
{
    public class ExportVM : HyperVMachineOperation, IExportVM
    {
        private static readonly string KEY_OPERATION_TIMEOUT = "ExportVMOperationTimeout";
        private static readonly string KEY_DOWNLOAD_TIMEOUT = "DownloadTimeout";
        private static readonly int defaultOperationTimeout = 3600;
        private static readonly int defaultDownloadTimeout = 3600;

        private Machine vm;

        public Machine VM
        {
            get { return vm; }
        }

        private VirtualMachineFormat format;

        public VirtualMachineFormat Format
        {
            get { return format; }
        }

        private DirectoryContents contents;

        public DirectoryContents Contents
        {
            get { return contents; }
        }

        private Snapshot snapshot;

        public Snapshot Snapshot
        {
            get { return snapshot; }
        }

        private HyperVVM hvvm;

        private string systemVHDPath;

        private string exportFileName;

        private string exportFileFullPath;

        /// <summary>
        /// The timeout is the sum of two configured values, scaled by 1000. With both defaults the
        /// sum is 3600 + 3600 = 7200, which gives 7,200,000.
        /// </summary>
        public ExportVM(Manager manager, Machine vm, VirtualMachineFormat format, DirectoryContents contents, Snapshot snapshot)
            : base(manager, vm, (HyperVOperation.GetTimeout(KEY_OPERATION_TIMEOUT, defaultOperationTimeout)
                + HyperVOperation.GetTimeout(KEY_DOWNLOAD_TIMEOUT, defaultDownloadTimeout)) * 1000)
        {
            this.vm = vm;
            this.format = format;
            this.contents = contents;
            this.snapshot = snapshot;
        }

        protected override void WorkerImpl()
        {
            // Only the mesvm format is accepted. For a null format, the message argument is an
            // array holding one empty string.
            if ((format == null) || FileExtensionType.mesvm != format.Type)
            {
                throw new NotSupportedException(string.Format(Resources.MSG_EXPORT_TYPE_NOT_SUPPORTED,
                    (format == null) ? new object[] { string.Empty } : format.Extension));
            }

            CheckVM();

            // The VM and its disk list must be loaded before GetSystemDisk and CheckExportContents
            // run, because both use hvvm. CheckExportContents also reads systemVHDPath.
            hvvm = SearchVM(RequiredVMInfo.Disk);

            VMDisk systemDisk = GetSystemDisk();
            if (systemDisk == null)
            {
                throw new OperationException(Resources.MSG_NOT_FOUND_SYSTEM_DISK);
            }

            systemVHDPath = systemDisk.info.Path;

            // Hosts older than Windows Server 2012 R2 can only export a VM that is Off. Newer
            // hosts handle a running VM through the temporary snapshot below.
            if (!Scope.IsLaterWS2012R2)
            {
                PowerStatus powerStatus = hvvm.GetPowerStatus();
                if (powerStatus != PowerStatus.Off)
                {
                    throw new OperationException(string.Format(
                        Resources.MSG_EXPORT_VM_NOT_SUPPORTED_POWER_STATE,
                        powerStatus));
                }
            }

            CheckExportContents();

            // Starts as the real system disk. Each conversion step below may replace it with a
            // temporary file, and the final value is what gets copied.
            string resourceFile = systemVHDPath;

            PreLock();
            // Holding the scope lock keeps snapshot creation and disk conversion from running
            // alongside other operations that lock the same scope object.
            lock (Scope)
            {
                PostLock();

                string currentVirtualSystemFilePath = hvvm.GetCurrentVirtualSystemFilePath();
                // Stays true when no snapshot was requested, when the VM has no current snapshot,
                // or when the requested name equals the current snapshot's ElementName.
                bool isNowCurrent = true;

                if (null != Snapshot)
                {
                    using (ManagementObject currentSnapshot = hvvm.GetCurrentSnapshot())
                    {
                        if ((currentSnapshot != null) &&
                            !Snapshot.Name.Equals(HyperVWMIBase.GetString(currentSnapshot, "ElementName")))
                        {
                            isNowCurrent = false;
                        }
                    }

                    if (!isNowCurrent)
                    {
                        // If the named snapshot is not found, the configuration path of the
                        // current state is kept.
                        ManagementObject targetSnapshot = hvvm.GetSnapshotByName(Snapshot.Name);
                        if (targetSnapshot != null)
                        {
                            currentVirtualSystemFilePath = Scope.GetVirtualSystemFilePath(targetSnapshot.Path);
                        }
                    }
                }

                Snapshot tempSnapshot = null;

                // The temporary snapshot is only taken when a running VM on a newer host is
                // exported in its current state. A failure here aborts the export.
                if (PowerStatus.On.Equals(hvvm.GetPowerStatus()) && Scope.IsLaterWS2012R2)
                {
                    if (isNowCurrent)
                    {
                        tempSnapshot = new Snapshot();
                        tempSnapshot.Name = "exportTemp";
                        tempSnapshot.Description = "Create snapshot for export vm.";

                        if (null != hvvm.GetSnapshotByName(tempSnapshot.Name))
                        {
                            // If a snapshot of that name already exists, the current time in
                            // yyyy-MM-dd HH:mm:ss form is appended directly, with no separator.
                            tempSnapshot.Name = tempSnapshot.Name + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        }

                        CreateSnapshot create = new CreateSnapshot(Manager, Machine, tempSnapshot);
                        try
                        {
                            create.Invoke();
                        }
                        catch (Exception ex)
                        {
                            HyperVOperation.Warning.Log("When export the vm of power on, temp snapshot can not be created. Message:{0}", ex.Message);
                            throw new OperationException(Resources.MSG_EXPORT_POWERON_VM_FAILED);
                        }
                    }
                }
                try
                {
                // Merges the snapshot chain into a temporary disk. If the path is empty or the
                // merge fails, only a warning is raised and the export falls back to the base
                // system disk.
                if (hvvm.HasSnapshots())
                {
                    HyperVOperation.Debug.Log("Snapshot disk file is merged. avhdx:{0}", currentVirtualSystemFilePath);
                    resourceFile = MergeSnapshotToTempFile(currentVirtualSystemFilePath);
                }

                // Feeds the current resourceFile in, so a snapshot merge result is flattened
                // again. The intermediate temporary file is deleted inside
                // MergeDiffDiskToTempFile.
                if (VHDType.Differencing.Equals(systemDisk.info.VHDType))
                {
                    resourceFile = MergeDiffDiskToTempFile(resourceFile);
                }

                // Only a fixed system disk untouched by the steps above is converted. A dynamic
                // disk with no snapshots is copied directly.
                if (resourceFile.Equals(systemVHDPath, StringComparison.OrdinalIgnoreCase) &&
                    VHDType.Fixed.Equals(systemDisk.info.VHDType))
                {
                    resourceFile = ConvertSystemVHDToTempFile();
                }

                }
                finally
                {
                // The temporary snapshot is always removed once conversion ends, even on failure.
                // A delete error is only logged, so it cannot replace the conversion's outcome.
                if (tempSnapshot != null)
                {
                    try
                    {
                        DeleteSnapshot delete = new DeleteSnapshot(Manager, Machine, tempSnapshot);
                        delete.Invoke();
                    }
                    catch (Exception ex)
                    {
                        HyperVOperation.Warning.Log("When export the vm of power on, temp snapshot can not be deleted. Message:{0}", ex.Message);
                    }
                }
                }
            }

            try
            {
                ulong contentsFileSize = Scope.GetFileSize(resourceFile);
                // A size of zero is treated as a failure to read the size, not as an empty disk.
                if (contentsFileSize.Equals(0))
                {
                    HyperVOperation.Debug.Log("Failed to get size of file({0}).", resourceFile);
                    throw new OperationException(string.Format(
                        Resources.MSG_EXPORT_RESOURCE_FILE_GET_FILE_SIZE_ERROR,
                        resourceFile));
                }
                CheckDiskHasFreeSpace(contents.BaseFullPath, contentsFileSize);

                using (HyperVWinAPI.ImpersonateUser(Scope))
                {
                    // The file lives on the Hyper-V host, so it is read through that host's UNC
                    // path under the impersonated account.
                    string systemVhdUncPath = ConvertToUncPath(resourceFile, Scope.Manager.HostName);
                    Scope.CopyFile(systemVhdUncPath, exportFileFullPath, false);
                }
            }
            finally
            {
                try
                {
                    // Only temporary files are deleted; the VM's own system disk is never removed.
                    // A delete failure becomes a notification, with the WMI message added for
                    // ManagementException.
                    if (!resourceFile.Equals(systemVHDPath, StringComparison.OrdinalIgnoreCase))
                    {
                        Scope.DeleteFile(resourceFile);
                    }
                }
                catch (Exception ex)
                {
                    if (ex is ManagementException)
                    {
                        NotifyMessage(
                            string.Format(Resources.MSG_TEMP_FILE_DELETE_ERROR, resourceFile) +
                            string.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, ex.Message));
                    }
                    else
                    {
                        NotifyMessage(Resources.MSG_TEMP_FILE_DELETE_ERROR, resourceFile);
                    }
                }
            }

            // Reached only after a successful copy. The list then holds exactly one entry: the
            // export file name relative to BaseFullPath.
            contents.RelativeFilePathList =
                new string[] {
                    exportFileName
                };
        }

        /// <summary>
        /// Returns the path of a dynamic disk built from the given snapshot state. On an empty path
        /// or a conversion error, it warns and returns the base system disk path instead.
        /// </summary>
        private string MergeSnapshotToTempFile(string snapshotVirtualSystemFilePath)
        {
            if (string.IsNullOrEmpty(snapshotVirtualSystemFilePath))
            {
                NotifyMessage(EventHistoryLevel.WARNING, Resources.MSG_NOT_FOUND_CURRENT_SNAPSHOT_FILE_PATH);
            }
            else
            {
                try
                {
                    return ConvertDisk(snapshotVirtualSystemFilePath);
                }
                catch (Exception e)
                {
                    NotifyMessage(EventHistoryLevel.WARNING, e.Message);
                }
            }

            return systemVHDPath;
        }
        
        /// <summary>
        /// Unlike the other helpers, conversion errors here propagate and abort the export. The
        /// input is deleted only when it is a temporary file, never when it is the system disk.
        /// </summary>
        private string MergeDiffDiskToTempFile(string VHDPath)
        {
            string resourcePath = ConvertDisk(VHDPath);
            try
            {
                if (!VHDPath.Equals(systemVHDPath, StringComparison.OrdinalIgnoreCase))
                {
                    Scope.DeleteFile(VHDPath);
                }
            }
            catch (Exception ex)
            {
                if (ex is ManagementException)
                {
                    NotifyMessage(
                        string.Format(Resources.MSG_TEMP_FILE_DELETE_ERROR, VHDPath) +
                        string.Format(Resources.MSG_MESSAGE_PREFIX_WMI_ERROR, ex.Message));
                }
                else
                {
                    NotifyMessage(Resources.MSG_TEMP_FILE_DELETE_ERROR, VHDPath);
                }
            }
            return resourcePath;
        }

        private string ConvertSystemVHDToTempFile()
        {
            try
            {
                return ConvertDisk(systemVHDPath);
            }
            catch (Exception e)
            {
                NotifyMessage(EventHistoryLevel.WARNING, e.Message);
            }
            return systemVHDPath;
        }
        
        /// <summary>
        /// Returns the first disk whose type is System, or null, which WorkerImpl turns into an
        /// error.
        /// </summary>
        private VMDisk GetSystemDisk()
        {
            foreach (VMDisk disk in hvvm.VMDiskList)
            {
                if (DiskType.System.Equals(disk.info.Type))
                {
                    return disk;
                }
            }

            return null;
        }

        private void CheckExportContents()
        {
            if (null == contents)
            {
                HyperVOperation.Error.Log(Resources.MSG_PARAMETER_INVALID, "DirectoryContents");
                throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "DirectoryContents"));
            }

            if (string.IsNullOrEmpty(contents.BaseFullPath))
            {
                HyperVOperation.Error.Log(Resources.MSG_PARAMETER_INVALID, "DirectoryContents.BaseFullPath");
                throw new ArgumentException(string.Format(Resources.MSG_PARAMETER_INVALID, "DirectoryContents.BaseFullPath"));
            }
            // A missing target directory is created. A creation failure is wrapped as an
            // OperationException with the original as inner exception.
            if (!Directory.Exists(contents.BaseFullPath))
            {
                try
                {
                    Directory.CreateDirectory(contents.BaseFullPath);
                }
                catch (Exception e)
                {
                    throw new OperationException(
                        string.Format(Resources.MSG_CREATE_TEMP_DIRECTORY_FAILED_TO_EXPORT_VM, contents.BaseFullPath), e);
                }
            }

            // The name joins the VM's element name with the system disk's extension, so "web01"
            // with a .vhdx disk gives "web01.vhdx". An existing file with that name stops the
            // export rather than being overwritten.
            exportFileName = string.Format("{0}{1}", hvvm.ElementName, Path.GetExtension(systemVHDPath));
            exportFileFullPath = Path.Combine(contents.BaseFullPath, exportFileName);
            if (File.Exists(exportFileFullPath))
            {
                throw new OperationException(string.Format(Resources.MSG_EXPORT_TEMP_FILE_ALREADY_EXISTS, exportFileFullPath));
            }
        }

        private string ConvertDisk(string resourceFile)
        {
            // When no VM data datastore is found, the temporary file goes next to the source disk.
            string datastorePath = GetOptimumDatastorePath();
            if (string.IsNullOrEmpty(datastorePath))
            {
                HyperVOperation.Debug.Log("Nothing is specified as the destination datastore. Export is not executed.");
                datastorePath = Path.GetDirectoryName(resourceFile);
            }

            // The extension always comes from the system disk, whichever file is being converted.
            // CheckVHDPath may rewrite destPath through ref before the conversion.
            string destPath = HyperVWMI.BuildTempFileName(datastorePath, Path.GetExtension(systemVHDPath));

            Scope.CheckVHDPath(ref destPath);

            // Every conversion produces a Dynamic disk, whatever the source type was.
            ConverVirtualHardDisk(Scope, resourceFile, destPath, VHDType.Dynamic);

            // Waits two seconds after the conversion call before the new path is returned to the
            // caller.
            Thread.Sleep(2000);
            return destPath;
        }

        private string GetOptimumDatastorePath()
        {
            DiskPartition datastore = new DiskPartition();
            var datastores = DaoUtility.GetMaxFreeSpaceDatastores(Scope.Manager);

            // Only the VM data partition is considered. If it is missing or null, null is returned
            // and ConvertDisk falls back to the source directory.
            if (datastores.ContainsKey((int)PartitionType.VMData) && (datastores[(int)PartitionType.VMData] != null))
            {
                datastore = datastores[(int)PartitionType.VMData];
            }
            else
            {
                return null;
            }

            string optimumDatastorePath = null;
            // A name such as "[store1] D:\VMs\" matches, and group 2 captures "D:\VMs\". With
            // DefaultDirectory "data" the result is "D:\VMs\data". A name that does not match
            // gives null.
            string regexPattern = @"^\[(.*)] (\w:.*\\)$";
            Match match = Regex.Match(datastore.Name, regexPattern);
            if (match.Success)
            {
                optimumDatastorePath = string.Format(@"{0}{1}", match.Groups[2].Value, datastore.DefaultDirectory);
            }
            return optimumDatastorePath;
        }
        
        private void CheckDiskHasFreeSpace(string TargetDirectoryRootPath, ulong fileSize)
        {
            // Share paths, and paths for which DriveInfo cannot be built, skip the check rather
            // than fail the export.
            if (TargetDirectoryRootPath.StartsWith(@"\\"))
            {
                HyperVOperation.Debug.Log("Specialed destination path in SMB, check freespace skiped.");
                return;
            }

            DriveInfo targetDrive = null;
            try
            {
                targetDrive = new DriveInfo(TargetDirectoryRootPath);
            }
            catch
            {
                HyperVOperation.Debug.Log("Failed to get freespace of the specified drive({0}), check disk freespace skiped.", TargetDirectoryRootPath);
                return;
            }

            ulong remainingSpace = Convert.ToUInt64(targetDrive.TotalFreeSpace);
            // Equal space also fails: a 10 GB file against exactly 10 GB free throws.
            if (remainingSpace <= fileSize)
            {
                HyperVOperation.Debug.Log("The specified datastore({0}) does not have enough space to download file.", TargetDirectoryRootPath);
                throw new OperationException(
                        string.Format(
                            Resources.MSG_DISK_FOR_EXPORT_NOT_ENOUGH_SPACE,
                            Path.GetPathRoot(exportFileFullPath)));
            }
        }
    }
}
