/*
 * Creates a virtual machine on a VMware host from an OVF descriptor with its disk files, or from
 * an .ova archive that is first extracted into a temporary folder. The scenario overrides read the
 * descriptor, have the server's OVF manager build an import spec, then open an HTTP NFC lease,
 * upload each disk file to the lease's device URLs and complete the lease. After creation, storage
 * profiles are bound to the new disks' real file names and, when a customization builder exists,
 * guest customization is run. ContentsInternal is the working copy of the caller's file list and
 * must be built by ValidateArguments before GetVirtualMachineConfig reads it.
 */
namespace ZenvoNor.Provider.VM.VMware
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using VimApi;

    using ZenvoNor;
    using ZenvoNor.Model;
    using ZenvoNor.Ovf;
    using ZenvoNor.Provider;

    /// <summary>
    /// OVFファイル群から仮想マシンを作成する。
    /// </summary>
    public class ImportVM : CreateFromVMScenario, IImportVM
    {
        public DirectoryContents Contents { get; private set; }

        /// <summary>
        /// An .ova entry wins over an .ovf entry: a list holding both "a.ovf" and "b.ova" yields
        /// Ova. Any other list, including an empty one, yields Others.
        /// </summary>
        private ZenvoNor.FileExtensionType Type
        {
            get
            {
                if (Array.Exists(this.Contents.RelativeFilePathList, this.IsOvaExtension))
                {
                    return ZenvoNor.FileExtensionType.Ova;
                }

                if (Array.Exists(this.Contents.RelativeFilePathList, this.IsOvfExtension))
                {
                    return ZenvoNor.FileExtensionType.Ovf;
                }

                return ZenvoNor.FileExtensionType.Others;
            }
        }

        /// <summary>
        /// Working copy of Contents; for an .ova its folder and file list are replaced by the
        /// temporary extraction folder and the extracted files, leaving the caller's Contents
        /// untouched.
        /// </summary>
        private DirectoryContents ContentsInternal;

        private string tempWorkingDir;

        private CustomizationSpecBuilder csMaker;

        private OvfCreateImportSpecResult importSpec;

        /// <summary>
        /// The operation timeout comes from the "Deploy" setting with 3600 as its default. A
        /// customization builder is created only for a vCenter manager with a custom profile, so
        /// guest customization never runs against ESXi.
        /// </summary>
        public ImportVM(Manager manager, Machine vm, DirectoryContents contents, MachineProfile machineProfile, CustomProfile customProfile, Manager vmServerManager, Machine vmServerMachine, DiskPartition datastore) : base(manager, vm, null, null, machineProfile, customProfile, vmServerManager, vmServerMachine, datastore, VMwareOperation.GetTimeout("Deploy", 3600))
        {
            this.Contents = contents;
            if (this.CustomProfile != null && this.Manager.Type == ManagerType.vCenter)
            {
                this.csMaker = new CustomizationSpecBuilder(this.CustomProfile, "changeSID");
            }
            // Storage profiles are reset here, before anything else in the scenario reads
            // MachineProfile.
            this.ChangeStorageProfileRequestInit();
            DEFAULT_PASSWD = DbUtil.GetEnvironmentValiable(PASSWORD_ENV_KEY, "");
        }

        /// <summary>
        /// Path.GetExtension includes the dot and the comparison ignores case, so "Disk.OVF"
        /// matches ".ovf".
        /// </summary>
        private bool IsExtension(string filePath, string extension)
        {
            string ext = System.IO.Path.GetExtension(filePath);
            return string.Compare(ext, extension, true) == 0;
        }

        private bool IsOvaExtension(string filePath)
        {
            return this.IsExtension(filePath, ".ova");
        }

        private bool IsOvfExtension(string filePath)
        {
            return this.IsExtension(filePath, ".ovf");
        }

        /// <summary>
        /// Stays empty when there is no network profile, so every NIC is handed to the
        /// customization spec.
        /// </summary>
        private int[] invalidNics = new int[0];

        /// <summary>
        /// Callable only when csMaker is set, because the builder is used without a null check.
        /// </summary>
        private CustomizationSpec CreateCustomizationSpec()
        {
            if (this.NetworkProfileModel != null)
            {
                this.invalidNics = this.NetworkProfileModel.GetInvalidNicIndexes();
            }

            return this.csMaker.Output(this.createdVM, this.invalidNics);
        }

        #region Override methods

        /// <summary>
        /// CheckDirectoryContents also builds ContentsInternal, which ExtractTarArchive then fills
        /// for an .ova, so these calls must stay in this order and precede GetVirtualMachineConfig.
        /// </summary>
        protected override void ValidateArguments()
        {
            base.ValidateArguments();
            this.CheckDirectoryContents();
            // Rejects a list with neither an .ova nor an .ovf entry.
            if (this.Type == FileExtensionType.Others)
            {
                throw (new ArgumentException("contents.RelativeFilePathList"));
            }
            if (this.csMaker != null)
            {
                this.csMaker.ValidateParameters();
            }
            VMwareOperation.Trace.Log("ok : ");
            this.ExtractTarArchive();
        }

        protected override void GetSrcManagerConnection()
        {
            // For ESXi the source side is the VM server manager on its own connection; otherwise
            // the manager itself is used and the destination connection is reused.
            if (this.Manager.Type == ManagerType.ESXi)
            {
                this.srcManager = this.VMServerManager;
                this.CheckManagerConnectionStatus(this.VMServerManager);
                this.srcConn = GetConnection(this.VMServerManager);
            }
            else
            {
                this.srcManager = this.Manager;
                this.CheckManagerConnectionStatus(this.srcManager);
                this.srcConn = this.dstConn;
            }
        }

        protected override void CheckManagerVersion(Connection conn)
        {
            // Servers for which ValidateManagerVersion40Under holds are rejected, and the reported
            // version goes into the message.
            if (conn.ValidateManagerVersion40Under(conn.ServiceContent.about))
            {
                throw new NotSupportedException(string.Format(Resource.NotSuportVersion, conn.ServiceContent.about.version));
            }
        }

        protected override void FindSourceVirtualMachine()
        {
            // ->インポートなので、何もしない
        }

        protected override void GetVirtualMachineConfig()
        {
            // The first .ovf entry in the working list is the descriptor; for an .ova this is one
            // of the extracted files.
            string descriptor = (this.ContentsInternal.RelativeFilePathList.ToList()).Find(this.IsOvfExtension);
            if (descriptor == null)
            {
                throw new ArgumentException(Resource.NotFoundOvfDescriptor);
            }
            descriptor = Path.Combine(this.ContentsInternal.BaseFullPath, descriptor);
            if (!File.Exists(descriptor))
            {
                throw new FileNotFoundException(descriptor);
            }

            string ovfDescriptor = null;
            using (var Reader = new StreamReader(System.IO.File.OpenRead(descriptor)))
            {
                ovfDescriptor = Reader.ReadToEnd();
            }

            var ovfManager = new OvfManager(this.dstConn, this.dstConn.ServiceContent.ovfManager);

            string[] wanrnings;
            string[] errors;
            // Parse and host-validation warnings and errors are only logged, warnings at Trace1
            // and errors at Trace5; neither stops the import.
            ovfManager.ParseDescriptor(ovfDescriptor, out wanrnings, out errors);
            foreach (string w in wanrnings)
            {
                Logger.Out.Trace1(w);
            }
            foreach (string e in errors)
            {
                Logger.Out.Trace5(e);
            }

            ovfManager.ValidateHost(ovfDescriptor, this.dstHost, out wanrnings, out errors);
            foreach (string w in wanrnings)
            {
                Logger.Out.Trace1(w);
            }
            foreach (string e in errors)
            {
                Logger.Out.Trace5(e);
            }

            OvfCreateImportSpecParams importParam = new OvfCreateImportSpecParams();
            importParam.entityName = vm.Name;
            importParam.hostSystem = this.dstHost.Self;
            // Provisioning type comes from the "ImportDiskType" registry value, "thin" when it is
            // absent.
            importParam.diskProvisioning = RegistryUtility.TryGetSz("ImportDiskType", "thin"); // thin thick      
            importParam.deploymentOption = "";  //高いハードウェアスペックで使用なら、"" 低いハードウェアスペックで使用なら、”Small”
            importParam.locale = "";

            ResourcePool resourcePool = this.dstHost.GetRootResourcePool();
            ComputeResource computSpec = this.FindComputeResource(this.dstConn, this.VMServerMachine);
            computSpec.RefreshAll();
            // FindDatastore sets this.ds, which is then refreshed and used as the import spec's
            // datastore.
            this.FindDatastore(computSpec);
            this.ds.RefreshAll();
            // The resulting importSpec is kept for CreateVirtualMachine and ImportVirtualDisk,
            // which use its import spec and file items.
            importSpec = ovfManager.CreateImportSpec(ovfDescriptor, resourcePool, this.ds, importParam);
        }

        protected override void CreateVirtualMachine()
        {
            ResourcePool resourcePool = this.dstHost.GetRootResourcePool();
            this.dstDC = Datacenter.GetParentDatacenter(this.dstHost);
            // The vApp is imported into the host's root resource pool and the datacenter's VM
            // folder; the returned lease controls the upload.
            HttpNfcLease HTTPNFCLease = resourcePool.ImportVApp(importSpec.importSpec, dstDC.GetVmRootFolder(), this.dstHost);
            try
            {
                HTTPNFCLease.WaitForReady();
                // Progress is reported as 0 once the lease is ready, moves as disks upload, and
                // 100 is set just before the lease is completed.
                HTTPNFCLease.HttpNfcLeaseProgress(0);

                this.ImportVirtualDisk(HTTPNFCLease);

                HTTPNFCLease.RefreshAll();
                // The lease's entity reference becomes the created VM once the uploads have
                // finished.
                this.createdVM = new VirtualMachine(this.dstConn, HTTPNFCLease.NfcInfo.entity);
                this.createdVM.RefreshAll();
                HTTPNFCLease.HttpNfcLeaseProgress(100);
                HTTPNFCLease.HttpNfcLeaseComplete();
            }
            catch (Exception e)
            {
                Logger.Out.Exception(e);
                // The lease is aborted with a generic fault carrying the exception message only
                // when it has not already reported its own error; the exception is then rethrown
                // either way.
                if (HTTPNFCLease.NfcError == null)
                {
                    MethodFault fault = new VimFault();
                    LocalizedMethodFault HTTPError = new LocalizedMethodFault();
                    HTTPError.fault = fault;
                    HTTPError.localizedMessage = e.Message;

                    HTTPNFCLease.HttpNfcLeaseAbort(HTTPError);
                }
                throw;
            }
        }

        /// <summary>
        /// Each device URL is matched to the import spec file item whose deviceId equals its
        /// importKey, and the files found for that item are uploaded to it.
        /// </summary>
        private void ImportVirtualDisk(HttpNfcLease lease)
        {
            lease.RefreshAll();
            int totalProgress = 0;
            var hfa = new HttpFileAccess();
            foreach (HttpNfcLeaseDeviceUrl url in lease.NfcInfo.deviceUrl)
            {
                var item = Array.Find(importSpec.fileItem, o => o.deviceId == url.importKey);
                if (item == null)
                {
                    throw new FileNotFoundException(url.url);
                }
                // A disk path can match more than one file; all sorted matches are passed to a
                // single Upload call.
                string[] files = SearchFilePath(item.path, this.ContentsInternal);
                if (files.Length == 0)
                {
                    throw new FileNotFoundException(item.path);
                }
                foreach (string f in files)
                {
                    Logger.Out.Trace1("find : {0}", f);
                }

                // The "*" host placeholder in the lease URL is replaced with the VM server's host
                // name; the VM server's user and password are used, or the defaults when they are
                // null.
                hfa.Upload(
                    files, url.url.Replace("*", this.VMServerManager.HostName), vmServerManager.UserId ?? DEFAULT_USER,
                    Encoding.Decode(vmServerManager.Password ?? DEFAULT_PASSWD), this.TimeLeft / 1000,
                    (int p) => { this.UpdateProgress(totalProgress, lease, p); });
                // Each device URL advances the base by 100 divided by the URL count, in integer
                // arithmetic: with three URLs the bases are 0, 33 and 66.
                totalProgress += 100 / lease.NfcInfo.deviceUrl.Length;
            }
        }

        /// <summary>
        /// Maps one file's upload percentage into the lease's overall progress and also checks for
        /// timeout and lease errors on every callback.
        /// </summary>
        private void UpdateProgress(int totalProgress, HttpNfcLease lease, int progress)
        {
            try
            {
                if (this.TimeLeft <= 0)
                {
                    // Once TimeLeft reaches zero, this exception leaves the upload callback,
                    // ending the import.
                    throw new OperationException("Canceled");
                }
                lease.RefreshAll();
                if (lease.NfcError != null)
                {
                    throw new OperationException(lease.NfcError.localizedMessage);
                }
                // With three device URLs, the second disk at 50% gives 33 + 50 / 3 = 33 + 16 = 49.
                int totalp = totalProgress + progress / lease.NfcInfo.deviceUrl.Length;
                lease.HttpNfcLeaseProgress(totalp);
                this.InterpolateProgress(totalp);
            }
            catch (OperationException)
            {
                throw;
            }
            catch (Exception e)
            {
                Logger.Out.Trace1(e.Message);
            }
        }

        protected override void PostVirtualMachineCreated()
        {
            // Storage profiles are bound to the created disks before the base post-creation step
            // runs.
            this.ChangeStorageProfileRequestAndType();
            base.PostVirtualMachineCreated();
            // Without a builder (no custom profile, or not vCenter) the machine is left as
            // imported.
            if (this.csMaker == null)
            {
                return;
            }

            WaitForPreBootBeforeSysprep(this.createdVM, this.MachineProfile, this.CustomProfile);

            string message = string.Format(Resource.SysprepStartMessage, vm.Name);
            NotifyMessage(message);
            VMwareOperation.Trace.Log(message);
            CustomizationSpec spec = this.CreateCustomizationSpec();
            // A missing product key only triggers a notice; customization still runs.
            if (!this.csMaker.HasProductKey)
            {
                NotifyMessage(string.Format(Resource.NotSpecifiedProductKey, vm.Name));
            }
            task = createdVM.Customize(spec);
            this.WaitFor(task);
        }

        protected override void PreWriteCMDB()
        {
            // The temporary folder is removed both here and in CleanUpOperation;
            // DeleteTempWorkingDir clears the path afterwards, so a second call does nothing.
            this.DeleteTempWorkingDir();
            base.PreWriteCMDB();
        }

        protected override void CleanUpOperation()
        {
            this.DeleteTempWorkingDir();
            base.CleanUpOperation();
        }

        /// <summary>
        /// Imported machines are recorded as non-managed with the Import subtype.
        /// </summary>
        protected override ManagedStatus MachineManagedstatus
        {
            get { return ManagedStatus.NonManagedMachin; }
        }

        protected override MachineSubType MachineMachineSubType
        {
            get { return MachineSubType.Import; }
        }

        #endregion

        #region Private methods

        private void CheckDirectoryContents()
        {
            if (this.Contents == null)
            {
                throw (new ArgumentNullException("contents"));
            }

            if (string.IsNullOrWhiteSpace(this.Contents.BaseFullPath))
            {
                throw (new ArgumentNullException("contents.BaseFullPath"));
            }

            if (this.Contents.RelativeFilePathList == null)
            {
                throw (new ArgumentNullException("contents.RelativeFilePathList"));
            }

            // Every listed path must match at least one file under BaseFullPath, or a
            // FileNotFoundException names the first path that does not.
            Array.ForEach(
                this.Contents.RelativeFilePathList,
                f =>
                {
                    string[] files = SearchFilePath(f, this.Contents);
                    if (files.Length == 0)
                    {
                        throw new FileNotFoundException(f);
                    }
                });
            this.CreateTempContext();
        }

        // 実ファイルパスを返す
        private string[] SearchFilePath(string path, DirectoryContents contents)
        {
            // Only the file name is used: files starting with that name are searched in all
            // subfolders, filtered by OvfUtility.IsOvfDiskFile, and sorted by full path so the
            // order is stable.
            string filrname = Path.GetFileName(path);

            return Directory.GetFiles(contents.BaseFullPath, filrname + "*", SearchOption.AllDirectories)
                .Where(s => OvfUtility.IsOvfDiskFile(s, filrname))
                .OrderBy(s => s)
                .ToArray();
        }

        private void CreateTempContext()
        {
            this.ContentsInternal = new DirectoryContents();
            this.ContentsInternal.BaseFullPath = this.Contents.BaseFullPath;
            // The list is copied into a new array so later changes to the working list never
            // affect the caller's Contents.
            this.ContentsInternal.RelativeFilePathList = new string[this.Contents.RelativeFilePathList.Length];
            this.Contents.RelativeFilePathList.CopyTo(this.ContentsInternal.RelativeFilePathList, 0);
        }

        private void ExtractTarArchive()
        {
            if (this.Type == FileExtensionType.Ova)
            {
                // Only the first .ova entry is extracted; its list of extracted files replaces the
                // working file list.
                string ovaPath = Contents.RelativeFilePathList.Where(IsOvaExtension)
                    .Select(f => Path.Combine(this.Contents.BaseFullPath, f))
                    .FirstOrDefault();

                this.CreateTempDirectory();
                this.ContentsInternal.RelativeFilePathList = (TarArchiveUtility.Extract(ovaPath, this.tempWorkingDir));
            }
        }

        private void CreateTempDirectory()
        {
            if (this.Type == FileExtensionType.Ova)
            {
                // The base folder comes from the "TempWorkingDir" setting, "%TEMP%" by default,
                // with environment variables expanded; a new GUID subfolder keeps concurrent
                // imports apart.
                string workingDir = DbUtil.GetEnvironmentValiable("TempWorkingDir", "%TEMP%");
                this.tempWorkingDir = Path.Combine(Environment.ExpandEnvironmentVariables(workingDir), Guid.NewGuid().ToString());
                Directory.CreateDirectory(this.tempWorkingDir);
                Logger.Out.Trace1("created {0}", this.tempWorkingDir);

                this.ContentsInternal.BaseFullPath = this.tempWorkingDir;
            }
        }

        private void DeleteTempWorkingDir()
        {
            // Directory.Exists returns false for a null path, so nothing happens when no archive
            // was extracted.
            if (Directory.Exists(this.tempWorkingDir))
            {
                Directory.Delete(this.tempWorkingDir, true);
                Logger.Out.Trace1("deleted {0}", this.tempWorkingDir);
                this.tempWorkingDir = null;
            }
        }

        private void ChangeStorageProfileRequestInit()
        {
            // プロファイル指定もしない。ProfileをImportVMのインスタンスで使用する前に実行する。
            if (this.MachineProfile == null)
            {
                return;
            }
            {
                // The system disk profile is reset to the default request with no name.
                StorageProfile systemProfile = this.MachineProfile.StorageProfiles.FirstOrDefault(p => DbUtil.IsSystemDisk(p));
                if (systemProfile != null)
                {
                    systemProfile.Request = ProfileRequest.Default;
                    systemProfile.Name = null;
                }
            }
            foreach (StorageProfile profile in this.MachineProfile.StorageProfiles.Where(p => DbUtil.IsExtendedDisk(p)))
            {
                // An extended disk profile that has a name but neither a location nor a device
                // name is reset the same way.
                if (!string.IsNullOrWhiteSpace(profile.Name) &&
                    string.IsNullOrWhiteSpace(profile.Location) &&
                    string.IsNullOrWhiteSpace(profile.DeviceName)
                    )
                {
                    profile.Request = ProfileRequest.Default;
                    profile.Name = null;
                }
            }
        }

        /// <summary>
        /// After creation, profiles are pointed at real disk files: the system profile by disk
        /// type, each extended profile by controller and unit position.
        /// </summary>
        private void ChangeStorageProfileRequestAndType()
        {
            // ディスクプロファイルを持っていない場合は何もしない。
            if (this.SystemStorageProfleModel == null)
            {
                return;
            }
            StorageProfile systemProfile = this.SystemStorageProfleModel.GetFirstSystemStorageProfile();
            if (systemProfile != null)
            {
                this.ChangeStorageProfileRequestAndTypeByType(systemProfile);
            }
            foreach (StorageProfile addProfile in this.SystemStorageProfleModel.GetAllExtendedStorageProfiles())
            {
                this.ChangeStorageProfileRequestAndTypeByPosition(addProfile);
            }
        }

        private void ChangeStorageProfileRequestAndTypeByType(StorageProfile profile)
        {
            foreach (var device in createdVM.GetVirtualDevicesWithoutSnapshot<VirtualDisk>())
            {
                DiskType diskType = VirtualDiskObject.GetDiskType(device, createdVM, false);
                // The first disk whose type contains all OSType bits is treated as the system
                // disk; later disks are not checked.
                if ((diskType & DiskType.OSType) == DiskType.OSType)
                {
                    string filePath = VirtualDiskObject.GetDeviceFileName(device);
                    this.SetStorageProfile(profile, filePath);
                    return;
                }
            }
        }

        private void ChangeStorageProfileRequestAndTypeByPosition(StorageProfile profile)
        {
            if (profile == null)
            {
                return;
            }
            VirtualController cont = null;
            // Only IDE, SCSI and SATA controllers are looked up by bus number; any other
            // controller type leaves the profile unchanged.
            if (profile.ControllerType == ControllerType.virtualIDEController)
            {
                cont = this.createdVM.FindVirtualControllerByBusNumber<VirtualIDEController>(profile.BusNumber);
            }
            else
            {
                if (profile.ControllerType == ControllerType.virtualSCSIController)
                {
                    cont = this.createdVM.FindVirtualControllerByBusNumber<VirtualSCSIController>(profile.BusNumber);
                }
                else
                {
                    if (profile.ControllerType == ControllerType.virtualSATAController)
                    {
                        cont = this.createdVM.FindVirtualControllerByBusNumber<VirtualSATAController>(profile.BusNumber);
                    }
                }
            }
            if (cont == null)
            {
                return;
            }
            VirtualDevice[] devices = createdVM.GetVirtualDeviceByController(cont);
            if (devices == null)
            {
                return;
            }
            foreach (var device in devices)
            {
                string filePath = VirtualDiskObject.GetDeviceFileName(device as VirtualDisk);
                // Devices that yield no file name are skipped; a disk is matched when its unit
                // number equals the profile's Position.
                if (!string.IsNullOrWhiteSpace(filePath) && device.unitNumber == profile.Position)
                {
                    this.SetStorageProfile(profile, filePath);
                }
            }
        }

        private void SetStorageProfile(StorageProfile profile, string filePath)
        {
            // The profile now requests everything and names the disk's file path.
            profile.Request = ProfileRequest.All;
            profile.Name = filePath;
            // When no bit of DestTypeMask is set, BasicDisk is added; any destination type already
            // present is kept.
            if ((profile.DiskType & DiskType.DestTypeMask) == 0)
            {
                profile.DiskType |= DiskType.BasicDisk;
            }
        }

        #endregion
    }
}
