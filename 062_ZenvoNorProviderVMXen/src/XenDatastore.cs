/*
 * Deletes one virtual disk (VDI) from Xen storage and lists the disks on one storage repository,
 * using the session and factory the base operation provides. DeleteDatastoreFile treats the file
 * name as the VDI uuid and refuses to delete while any attached VM is not halted. After waiting
 * for the destroy, it re-reads the attached VMs and writes their state to the database under
 * XenMutex.Machine. GetDatastoreFiles finds the host behind the VM server and the SR whose name
 * matches the datastore, then turns each managed VDI into a DatastoreFile paired with its first
 * VM, if any.
 */
using System;
using System.Collections.Generic;
using v65 = ZenvoNor.Model;
using XenAPI;

namespace ZenvoNor.Provider.VM.Xen
{
    /// <summary>
    /// データストアファイル消去
    /// </summary>
    public class DeleteDatastoreFile : XenOperation, IDeleteDatastoreFile
    {
        /// <summary>
        /// タイムアウト設定キー
        /// </summary>
        private static readonly string KEY_TIMEOUT = "DeleteDatastoreFileTimeout";

        /// <summary>
        /// データストアファイル情報
        /// </summary>
        private v65.DatastoreFile file;

        /// <summary>
        /// リソース管理情報
        /// </summary>
        private v65.Manager vmServer;

        /// <summary>
        /// データストア情報
        /// </summary>
        private v65.DiskPartition datastore;

        /// <summary>
        /// データストア上のフォルダのパス
        /// </summary>
        private string folderPath;

        /// <summary>
        /// データストアファイル情報を取得します。
        /// </summary>
        public v65.DatastoreFile File
        {
            get { return this.file; }
        }

        /// <summary>
        /// 仮想サーバを取得します。
        /// </summary>
        public v65.Manager VMServer
        {
            get { return this.vmServer; }
        }

        /// <summary>
        /// データストアを取得します。
        /// </summary>
        public v65.DiskPartition Datastore
        {
            get { return this.datastore; }
        }

        /// <summary>
        /// データストア上のフォルダのパスを取得します。
        /// </summary>
        public string FolderPath
        {
            get { return this.folderPath; }
        }

        /// <summary>
        /// ハイパーバイザのURL文字列を指定して初期化します。
        /// </summary>
        /// <param name="manager">リソース管理情報</param>
        /// <param name="vmServer"></param>
        /// <param name="datastore"></param>
        /// <param name="folderPath"></param>
        /// <param name="file"></param>
        public DeleteDatastoreFile(v65.Manager manager, v65.Manager vmServer, v65.DiskPartition datastore, string folderPath, v65.DatastoreFile file)
            : base(manager, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
            this.vmServer = vmServer;
            this.datastore = datastore;
            this.folderPath = folderPath;
            this.file = file;
        }

        /// <summary>
        /// Worker Threadで作動する処理
        /// </summary>
        protected override void WorkerImpl()
        {
            this.ProgressPercentage = 0;
            XenOperation.Debug.Log(string.Format(START_LOG, "DeleteDatastoreFile", "VDI-uuid:" + this.File.Name));

            // GetSession is called before GetFactory; the lookups, the destroy and the VM refresh
            // below all use the resulting Session and Factory.
            this.GetSession();
            this.GetFactory();

            this.ProgressPercentage = 10;

            // The datastore file's Name is used as the VDI uuid for the lookup.
            VDI vdiApi = this.Factory.VDI.GetApi(file.Name);
            // A missing VDI counts as already deleted: the method returns without error and
            // progress stays at 10.
            if (vdiApi == null)
            {
                XenOperation.Debug.Log(string.Format("end. (The virtual disk[{0}] already doesn't exist.) ", "VDI-uuid:" + this.File.Name));
                return;
            }

            // The VMs using the VDI are fetched once, checked here, and reused after the destroy
            // to refresh their records.
            List<XenAPI.VM> vmApiList = this.Factory.VM.GetApiList(vdiApi);
            foreach (XenAPI.VM vmApi in vmApiList)
            {
                // Any attached VM in a power state other than Halted aborts the delete with that
                // VM's name in the message; null entries are ignored.
                if (vmApi != null && vmApi.power_state != vm_power_state.Halted)
                {
                    throw new OperationException(string.Format(
                        Resources.XEN_VDI_USED_BY_ACTIVE_VM,
                        "VDI-uuid:" + this.File.Name, vmApi.name_label));
                }
            }

            this.ProgressPercentage = 40;

            XenOperation.Debug.Log(string.Format(EXECUTE_XENAPI_LOG, "VDI.async_destroy", "VDI-uuid:" + this.File.Name));
            // The destroy runs as a Xen task that WaitFor waits on before the VM records are
            // refreshed.
            this.WaitFor(XenAPI.VDI.async_destroy(
                this.Session, new XenAPI.XenRef<XenAPI.VDI>(vdiApi.opaque_ref)));

            // Progress stays at 40 until the VM records are updated, then jumps to 100.
            collectVMList(vmApiList);

            XenOperation.Debug.Log(string.Format(END_LOG, "DeleteDatastoreFile", "VDI-uuid:" + this.File.Name));
            this.ProgressPercentage = 100;
        }

        /// <summary>
        /// VM情報を収集します。
        /// </summary>
        /// <param name="vmList"></param>
        private void collectVMList(List<XenAPI.VM> vmList)
        {
            // 存在するVM一覧から更新対象の情報を取得
            List<XenAPI.VM> updateList = new List<XenAPI.VM>();
            XenAPI.VM vmUpdateApi;
            // Each VM is re-read by uuid so its conversion reflects the removed disk; VMs that no
            // longer exist come back null and are dropped.
            foreach (XenAPI.VM vm in vmList)
            {
                if (vm != null)
                {
                    vmUpdateApi = Factory.VM.GetApi(vm.uuid);
                    if (vmUpdateApi != null)
                    {
                        updateList.Add(vmUpdateApi);
                    }
                }
            }

            v65.Machine machine;
            XenVMMachine structure;
            DateTime start = DateTime.Now;
            // lock on XenMutex.Machine uses the same monitor the collectors enter with
            // Monitor.Enter, so these database updates never overlap a collection holding it.
            lock (XenMutex.Machine)
            {
                this.ExtendTimeout(start);

                XenOperation.Debug.Log("Lock VMCreateOperation start");
                foreach (XenAPI.VM vm in updateList)
                {
                    // VMs without a matching database machine are skipped.
                    machine = DaoUtility.GetVirtualMachine(vm);
                    if (machine != null)
                    {
                        //１件の更新履歴から結果を取得
                        structure = XenVMMachine.Convert(Session, vm);

                        XenOperation.Debug.Log(string.Format("Update VM on DB. -> VM:[{0}]", vm.name_label));
                        // Converted directly from the session, without an ApiCache, and written
                        // with the XenHosts manager type.
                        CmdbUtility.UpdateVM(machine, structure,
                            ZenvoNor.ManagerType.XenHosts, true, this.NotifyMessage);
                    }
                }
                XenOperation.Debug.Log("Lock VMCreateOperation end");
            }
        }
    }

    /// <summary>
    /// データストアファイル取得
    /// </summary>
    public class GetDatastoreFiles : XenMachineOperation, IGetDatastoreFiles
    {
        /// <summary>
        /// タイムアウト設定キー
        /// </summary>
        private static readonly string KEY_TIMEOUT = "GetDatastoreFilesTimeout";

        /// <summary>
        /// データストアファイル情報の配列
        /// </summary>
        private v65.DatastoreFile[] files;

        /// <summary>
        /// リソース管理情報
        /// </summary>
        private v65.Manager vmServer;

        /// <summary>
        /// データストア情報
        /// </summary>
        private v65.DiskPartition datastore;

        /// <summary>
        /// データストア上のフォルダのパス
        /// </summary>
        private string folderPath;

        /// <summary>
        /// データストアファイル情報の配列を取得します。
        /// </summary>
        public v65.DatastoreFile[] Files
        {
            get { return this.files; }
        }

        /// <summary>
        /// 仮想サーバを取得します。
        /// </summary>
        public v65.Manager VMServer
        {
            get { return this.vmServer; }
        }

        /// <summary>
        /// データストアを取得します。
        /// </summary>
        public v65.DiskPartition Datastore
        {
            get { return this.datastore; }
        }

        /// <summary>
        /// データストア上のフォルダのパスを取得します。
        /// </summary>
        public string FolderPath
        {
            get { return this.folderPath; }
        }

        /// <summary>
        /// 上位リソース管理情報を指定して初期化します。
        /// </summary>
        /// <param name="manager">リソース管理情報</param>
        /// <param name="vmServer"></param>
        /// <param name="datastore"></param>
        /// <param name="folderPath"></param>
        public GetDatastoreFiles(v65.Manager manager, v65.Manager vmServer, v65.DiskPartition datastore, string folderPath)
            : base(manager, XenOperation.GetTimeout(KEY_TIMEOUT, 3600) * 1000)
        {
            this.vmServer = vmServer;
            this.datastore = datastore;
            this.folderPath = folderPath;
        }

        /// <summary>
        /// Worker Threadで作動する処理
        /// </summary>
        protected override void WorkerImpl()
        {
            XenOperation.Debug.Log(string.Format(START_LOG, "GetDatastoreFiles", this.datastore.Name));
            this.GetSession();
            this.GetFactory();

            this.ProgressPercentage = 10;

            // The VM server manager is resolved to its Xen host machine, whose host API scopes the
            // SR lookup.
            v65.Machine host = DaoUtility.GetXenHostMachine(this.VMServer);

            XenAPI.Host hostApi = this.Factory.Host.GetApi(host);
            // An unknown host throws with the host machine's name.
            if (hostApi == null)
            {
                throw new OperationException(string.Format(Resources.XEN_LOG_NOT_FOUND_VMS, host.Name));
            }

            // The SR is looked up by the datastore's name on that host; no match throws with both
            // the datastore and host names.
            SR srApi = this.Factory.SR.GetApiByName(hostApi, this.datastore.Name);
            if (srApi == null)
            {
                throw new OperationException(string.Format(Resources.DATASTORE_NOT_FOUND, this.datastore.Name, host.Name));
            }

            // SR上のVDI情報を一括取得
            List<VDI> vdiApiList = this.Factory.VDI.GetApiList(srApi);

            // 0件の場合は終了
            if (vdiApiList == null || vdiApiList.Count == 0)
            {
                // With no disks the method returns early, leaving Files null rather than an empty
                // array and progress at 10.
                XenOperation.Debug.Log(string.Format("No Disk exists on the datastore[{0}].", this.datastore.Name));
                return;
            }

            this.ProgressPercentage = 30;

            List<v65.DatastoreFile> fileList = new List<v65.DatastoreFile>();

            // VDIのManaged=Falseは除外する
            List<XenAPI.VM> vmList;
            v65.DatastoreFile file;
            foreach(VDI vdiApi in vdiApiList)
            {
                // VDIs whose managed flag is false are skipped and never appear in Files.
                if (vdiApi.managed)
                {
                    vmList = new List<XenAPI.VM>();
                    try
                    {
                        // A Failure from the VM lookup drops just this VDI and the loop continues
                        // with the next one.
                        vmList = this.Factory.VM.GetApiList(vdiApi);
                    }
                    catch (XenAPI.Failure) 
                    {
                        // Snapshotが指しているVDIなどに対してはここでエラーが発生する。
                        continue;
                    }

                    file = null;
                    // A VDI with no VM becomes a file with a null VM; otherwise only the first VM
                    // in the list is recorded.
                    if (vmList == null || vmList.Count == 0)
                    {
                        file = Converter.ToDataStoreFile(vdiApi, null);
                    }
                    else
                    {
                        // 先頭のVMのみを取得する
                        // ただし、VDIは共有リソースでフォルダ一覧取得でVMを指定しておりVDIも対象のVMに限定されるため問題なし
                        file = Converter.ToDataStoreFile(vdiApi, vmList[0]);
                    }
                    
                    fileList.Add(file);
                }
            }

            this.ProgressPercentage = 80;
            // Files is set only here, after every managed VDI has been converted.
            this.files = fileList.ToArray();

            XenOperation.Debug.Log(string.Format(END_LOG, "GetDatastoreFiles", this.datastore.Name));
            this.ProgressPercentage = 100;
        }
    }
}
