/*
 * Moves a virtual machine to another virtual machine server along one of two paths, chosen by the
 * host manager's type. The cluster path requires the source node and the VM to be soft-off, then
 * asks the cluster to move the VM while both node scopes are locked. The standalone path reads the
 * stored configuration paths and requires them on a UNC share. It proceeds only when the source
 * host cannot be reached, then imports and realizes the VM on the locked target. Both paths set
 * Scope and TargetScope, which WorkerImpl uses to update the CMDB and re-register the VM.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ZenvoNor.Model;
using ZenvoNor.Provider;
using ZenvoNor.Provider.VM;

namespace ZenvoNor.Provider.VM.HyperV
{
    /// <summary>
    /// 仮想マシンを他の仮想マシンサーバーに移動する
    /// 
    /// 処理の流れ
    ///  1. クラスタの場合、仮想マシンの電源がOFFである事を確認し、クラスタ上で移動する。
    ///  2. スタンドアロンモード仮想化サーバーの場合、共有ボリューム上の構成ファイルから
    ///     移動先に仮想マシンをインポートする。
    ///  3. 構成情報を更新し、移動先に仮想マシンを登録する。
    /// </summary>
    public class FailoverVM : HyperVMachineOperation, IFailoverVM
    {
        /// <summary>
        /// Machine record of the destination server; used in messages and, on the cluster path, to
        /// look up the destination node scope.
        /// </summary>
        private Machine vmServerMachine;    // 移動先 仮想マシンサーバーのマシン情報
        public Machine VM { get { return this.Machine; } }

        /// <summary>
        /// Manager of the destination server; the standalone path gets its scope from it, and
        /// WorkerImpl passes it and its type to CmdbUtility.MoveVM.
        /// </summary>
        private Manager vmServerManager;    // 移動先 仮想マシンサーバー
        public Manager VMServerManager { get { return this.vmServerManager; } }

        public Machine VMServerMachine { get { return this.vmServerMachine; } }
        /// <summary>
        /// VM移動に使用するタイムアウトの設定キー		
        /// </summary>
        private static readonly string KEY_TIMEOUT = "FailoverTimeout";
        /// <summary>
        /// 上記設定が無い場合のデフォルト値		
        /// </summary>
        private static readonly int defaultTimeout = 300;

        /// <summary>
        /// I:VM FOパラメータ
        /// </summary>
        /// <param name="manager">ホスト</param>
        /// <param name="vm">VM</param>
        /// <param name="vmServerManager">移動先 仮想マシンサーバー</param>
        /// <param name="vmServerMachine">移動先 仮想マシンサーバーのマシン情報</param>
        public FailoverVM(Manager manager, Machine vm, Manager vmServerManager, Machine vmServerMachine)
            : base(manager, vm, HyperVOperation.GetTimeout(KEY_TIMEOUT, defaultTimeout) * 1000)
        {
            // The base receives the FailoverTimeout setting, or 300 when it is absent, multiplied
            // by 1000, so the default becomes 300000.
            this.vmServerManager = vmServerManager;
            this.vmServerMachine = vmServerMachine;
        }

        /// <summary>
        /// O:実際の処理(ワーカースレッドで実行される)
        /// </summary>        
        protected override void WorkerImpl()
        {
            //check vm.
            this.CheckVM();

            // The cluster path throws rather than return null; the standalone path returns null
            // when the VM has snapshots.
            HyperVVM vmobj = null;

            //cluster failover.
            if (this.Manager.Type == ManagerType.HyperVmanager)
            {
                // HyperVmanager hosts take the cluster path and WindowsHostOS hosts take the
                // standalone path; any other manager type is rejected as unsupported.
                HyperVOperation.Trace.Log("Start cluster failover.");
                vmobj = this.CusterFailover();
            }
            else if (this.Manager.Type == ManagerType.WindowsHostOS)
            {
                HyperVOperation.Trace.Log("Start standalone failover.");
                vmobj = this.StandaloneFailover();
            }
            else
            {
                throw new OperationException(string.Format(Resources.MSG_VM_NOT_SUPPORTED, Machine.Name));
            }

            // A null result ends the work with only a warning; the user was already notified, and
            // nothing is written to the CMDB, registered or unregistered.
            if (vmobj == null)
            {
                HyperVOperation.Warning.Log("No virtual machine can excute failover.");
                return;
            }


            #region [CMDB SynGallery Update Data]
            // The CMDB is updated with the destination manager before the VM is registered on the
            // target scope.
            CmdbUtility.MoveVM(this.VM, this.VMServerManager, this.VMServerManager.Type);
            #endregion

            // The VM object returned by the chosen path is registered on TargetScope even when the
            // cluster path found it already on the target node.
            this.TargetScope.RegisterVM(vmobj);

            // 移行元の登録削除のため
            // source側のscopeは、移動元仮想化サーバーの情報を持ったscopeなので、
            // source側のscopeの値でUnregisterする
            if (this.Scope != null)
            {
                // Unregistering uses the VM's Uuid on the source scope and is skipped when Scope
                // is null. On the cluster path, a null Scope comes from GetNodeScope finding no
                // source node.
                this.Scope.UnregisterVM(vmobj.Uuid);
            }
        }

        /// <summary>
        /// クラスタフェールオーバーを実施する。
        /// </summary>
        /// <returns>移動した仮想マシン</returns>
        private HyperVVM CusterFailover()
        {
            //check hostOS connection status
            HyperVCluster cluster = GetCluster(this.Manager);

            //サーバの電源状態チェック
            Manager host = DaoUtility.GetHostManagerByVM(VM);
            // Scope becomes the source node's scope. If that node exists, it must report soft-off
            // (S5); any other state refuses the move.
            this.Scope = cluster.GetNodeScope(host.HostName);
            if (this.Scope != null && this.Scope.GetPowerStatus() != PowerStatus.ACPI_power_state_S5_G2__soft_off)
            {
                throw new InvalidVMException(String.Format(Resources.MSG_VMS_NOT_OFF, Scope.Hostname));
            }

            // 移行元VM情報を取得
            HyperVVM vm = cluster.GetVM(this.VM, RequiredVMInfo.Migration);

            // The VM must be found through the cluster, must be clustered, and must itself be
            // soft-off; each failure throws InvalidVMException with its own message.
            if (vm == null || !vm.IsClustered)
            {
                throw new InvalidVMException(string.Format(Resources.MSG_VM_NOT_CLUSTERED, this.VM.Name));
            }
            if (vm.PowerStatus != PowerStatus.ACPI_power_state_S5_G2__soft_off)
            {
                throw new InvalidVMException(string.Format(Resources.MSG_VM_NOT_OFF, this.VM.Name));
            }

            //target virtual machine server
            this.TargetScope = cluster.GetNodeScope(this.vmServerMachine);
            // No scope for the destination node is treated as a connection error; otherwise the
            // cluster service on that node is checked before any move.
            if (this.TargetScope == null)
            {
                throw new OperationException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, this.VMServerMachine.Name));
            }
            //check cluster service.
            this.TargetScope.CheckClusterServiceStatus();

            HyperVOperation.Trace.Log(
                "Source VM server :'{0}', Destination VM server :'{1} , Source VM :'{2}''",
                host.HostName,
                this.TargetScope.Manager.HostName,
                this.VM.Name);

            //if source VMserver != destination VMserver then execute failover
            if (!this.TargetScope.Uuid.Equals(vm.Scope.Uuid))
            {
                // The move runs only when the VM's current node differs from the target. If they
                // match, the VM is returned unmoved and WorkerImpl still registers it.
                HyperVScope lockScope1 = vm.Scope;
                HyperVScope lockScope2 = this.TargetScope;
                // Both scopes are locked in host-name order, lower name first. Two failovers
                // between the same pair of nodes in opposite directions therefore take the locks
                // in the same order and cannot deadlock. For nodes A and B, both threads lock A
                // and then B.
                if (string.Compare(vm.Scope.Hostname, this.TargetScope.Hostname) > 0)
                {
                    lockScope1 = this.TargetScope;
                    lockScope2 = vm.Scope;
                }
                lock (lockScope1)
                {
                    lock (lockScope2)
                    {
                        // MoveVM receives TimeLeft from the base operation as its time limit.
                        cluster.MoveVM(vm, this.TargetScope, this.TimeLeft);
                    }
                }

            }

            // The returned object is the VM as read before the move.
            return vm;
        }

        /// <summary>
        /// スタンドアロンモード仮想化サーバーでのFailoverを行う。
        /// </summary>
        /// <returns>インポートした仮想マシン</returns>
        private HyperVVM StandaloneFailover()
        {
            #region [MachineConfiguration]
            // Configuration entries are matched by name, ignoring case, against the configuration
            // file path and the snapshot root. Other entries are logged and ignored. If a name
            // appears twice, the later entry's data wins.
            List<MachineConfiguration> mcs = DaoUtility.EnumerateMachineConfiguration(Machine);
            string path_ConfigurationFile = "";
            string path_SnapshotConfigurationFile = "";
            foreach (MachineConfiguration cfg in mcs)
            {
                if (HyperVWMIBase.ConfigurationFilePath.Equals(cfg.Name, StringComparison.OrdinalIgnoreCase))
                {
                    path_ConfigurationFile = cfg.Data;
                    continue;
                }

                if (HyperVWMIBase.SnapshotConfigurationFileRoot.Equals(cfg.Name, StringComparison.OrdinalIgnoreCase))
                {
                    path_SnapshotConfigurationFile = cfg.Data;
                    continue;
                }

                HyperVOperation.Warning.Log("This file is not configuration file. File name:{0}", cfg.Data);
            }

            // Only the configuration file path is mandatory; an empty snapshot root is logged and
            // allowed through.
            if (String.IsNullOrEmpty(path_ConfigurationFile))
            {
                throw new OperationException(Resources.MSG_MACHINE_CONFIGURATION_FILE_NOT_EXIST);
            }
            HyperVOperation.Info.Log("The configuration file exists.(Configuration file : '{0}' )", path_ConfigurationFile);
            HyperVOperation.Info.Log("The snapshot root path : '{0}' .", path_SnapshotConfigurationFile);
            #endregion

            // Failover要求元サーバに格納された仮想マシンファイルは共有ボリューム上にあることを前提とする
            if (!path_ConfigurationFile.StartsWith("\\\\"))
            {
                // A path not starting with two backslashes is not a UNC share path. The files must
                // sit on a shared volume, so any other form is rejected as unsupported.
                HyperVOperation.Warning.Log("The VM is not defined in shared volume. For example:SMB datastore.");
                throw new OperationException(String.Format(Resources.MSG_VM_NOT_SUPPORTED, Machine.Name));
            }

            // 互換性確認（スナップショットの存在チェック）
            Manager sourceManager = DaoUtility.GetHostManagerByVM(VM);
            // A VM with snapshots cannot be imported. This ends the failover by notifying the user
            // and returning null instead of throwing, and WorkerImpl then stops with a warning.
            if (ConfirmSnapshotByConfigFile(path_ConfigurationFile, path_SnapshotConfigurationFile, sourceManager.Version))
            {
                HyperVOperation.Warning.Log("The VM has some snapshots, FailOver is not supported.");
                //VMにスナップショットがあると、Importできないので、失敗メッセージを表示して終了する
                NotifyMessage(Resources.MSG_VM_NOT_SUPPORTED, Machine.Name);
                return null;
            }

            // Failover要求元サーバの接続状態を確認する
            if (sourceManager.ConnectionStatus != ConnectionStatus.Ok)
            {
                // The stored connection status of the source host must be Ok before the live
                // connection test below is attempted.
                throw new OperationException(String.Format(Resources.MSG_VMS_BAD_CONNECTED_STATE, 
                    sourceManager.HostName, sourceManager.ConnectionStatus, ConnectionStatus.Ok));
            }

            // This block reverses the usual logic of a connection attempt. If GetScope succeeds,
            // the source host is still up, so InvalidVMServerException is thrown, and the first
            // catch rethrows it unchanged. Any other exception means the host could not be
            // reached, and that is taken as permission to continue.
            try
            {
                this.Scope = HyperVOperation.GetScope(sourceManager, true);

                // Failover要求元サーバに接続できた場合は失敗とする
                throw new InvalidVMServerException(string.Format(Resources.MSG_VMS_NOT_OFF, VMServerMachine.Name));
            }
            catch (InvalidVMServerException)
            {
                // 「Offになっていないため」の独自定義で落ちたのならそのまま通過
                throw;
            }
            catch
            {
                // 接続できなかった場合は
                // Failover要求元サーバがDisconnectだったとみなして進む
                HyperVOperation.Debug.Log("The connect status of VM server({0}) is : Disconnected .", sourceManager.HostName);
            }

            // Windows Server 2012より前は未サポート
            if (!HyperVUtility.IsLastWindows2012(sourceManager.Version))
            {
                // The source host version must pass IsLastWindows2012, and the destination is
                // checked the same way further down through IsLaterWS2012.
                throw new OperationException(string.Format(Resources.MSG_SERVER_IS_NOT_SUPPORTED, VMServerMachine.Name));
            }

            // The destination must be reachable and report S0 working; a null scope gets the same
            // connection error as a bad power state.
            this.TargetScope = HyperVOperation.GetScope(this.vmServerManager);
            if (this.TargetScope == null || this.TargetScope.GetPowerStatus() != PowerStatus.ACPI_power_state_S0_working)
            {
                throw new OperationException(string.Format(Resources.MSG_CONNECTION_ERROR_SERVER, VMServerMachine.Name));
            }

            //check if target manager is Windows 2012 or later.
            if(!this.TargetScope.IsLaterWS2012)
            {
                throw new OperationException(String.Format(Resources.MSG_SERVER_IS_NOT_SUPPORTED, VMServerMachine.Name));
            }

            // Using the same host name for source and destination is only logged as a warning;
            // processing continues.
            if (sourceManager.HostName == this.vmServerManager.HostName)
            {
                HyperVOperation.Warning.Log(
                    "Please specify another virtual machine server. Failover from {0} to {1} is failure.",
                    sourceManager.HostName,
                    this.vmServerManager.HostName);
            }
            
            HyperVOperation.Trace.Log(
                "Source VMS :'{0}', Destination VM :'{1} , Source VM :'{2}''",
                sourceManager.HostName,
                this.TargetScope.Manager.HostName,
                this.VM.Name);

            // SnapShotフォルダ作成
            DirectoryInfo directory = new DirectoryInfo(path_SnapshotConfigurationFile + @"\Snapshots");
            // The Snapshots folder under the snapshot root is created before the import if it does
            // not exist yet.
            if (!directory.Exists)
            {
                directory.Create();
            }

            #region ============ LOCK ============
                // Monitor.Enter with lockTaken, together with the finally below, releases
                // TargetScope only if it was actually acquired, including when the import throws.
                // The cluster path's lock statements use the same object, so work on one target
                // scope is serialized.
                bool lockTaken = false;
                try
                {
                    System.Threading.Monitor.Enter(this.TargetScope, ref lockTaken);
                    HyperVOperation.Trace.Log("Start to import virtual machine.");
                    HyperVOperation.Debug.Log(
                        "Configuration File : '{0}' , Snapshot Root Path : '{1}' ",
                        path_ConfigurationFile,
                        path_SnapshotConfigurationFile);

                    //VMのインポート
                    System.Management.ManagementPath psPath;
                    // The import produces a planned VM addressed by psPath. Each step's return
                    // code goes to WaitForJobCompleted before the next step starts.
                    uint ret = TargetScope.ImportVirtualMachine(
                        path_ConfigurationFile, path_SnapshotConfigurationFile,
                        out job, out psPath);
                    //ジョブオブジェクトの完了待ち
                    WaitForJobCompleted(ret);
                    // If repointing or realizing fails, the catch destroys any planned VM left at
                    // psPath and then rethrows the original exception, so the target keeps no
                    // half-imported machine.
                    try
                    {
                        //新しい場所にセットされているメタデータを直接変更
                        HyperVOperation.Debug.Log("Modify the configuration root path. Configuration path:{0}", path_SnapshotConfigurationFile);
                        // The planned VM's settings are changed to use the snapshot root path
                        // before RealizeVirtualMachine turns it into a regular VM.
                        ret = TargetScope.ModifySystemSettings(psPath, path_SnapshotConfigurationFile, out job);
                        WaitForJobCompleted(ret);

                        // 計画された仮想マシンから正式な仮想マシンを実現
                        HyperVOperation.Debug.Log("Realize planned virtual machine.");
                        ret = TargetScope.RealizeVirtualMachine(psPath, out job);
                        WaitForJobCompleted(ret);
                    }
                    catch(Exception xe)
                    {
                        // 作られたままになってる計画仮想マシンがあれば削除
                        if (TargetScope.GetPlannedComputerSystem(psPath) != null)
                        {
                            // A failed cleanup is only logged, so the original failure is still
                            // the one thrown.
                            try
                            {
                                ret = TargetScope.DestroySystem(psPath, out job);
                                WaitForJobCompleted(ret);
                                HyperVOperation.Debug.Log("Failover is failure, deleted the planned virtual machine. Name:{0}", Machine.Name);
                            }
                            catch (Exception e2)
                            {
                                HyperVOperation.Debug.Log("Delete planned virtual machine is failure. Name:{0} ErrorMessage:{1}({2})", 
                                    Machine.Name, e2.Message, job.GetErrorCode());
                            }
                        }
                        else
                        {
                            HyperVOperation.Debug.Log("Planned virtual machine is not existed. Name:{0}", Machine.Name);
                        }

                        // 操作失敗した理由はちゃんと呼出し元に返す
                        throw xe;
                    }

                    //上記までの工程でインポートできたらVMオブジェクトを取得する
                    HyperVVM vm = TargetScope.GetNewVM(Machine, RequiredVMInfo.Collect);

                    // The VM object is read from the target with RequiredVMInfo.Collect and
                    // returned while the lock is still held.
                    HyperVOperation.Trace.Log("Virtual machine is succeeded to import.");
                    return vm;
                }
                finally
                {
                    // The lock is released only if Monitor.Enter actually took it.
                    if (lockTaken)
                    {
                        System.Threading.Monitor.Exit(this.TargetScope);
                    }
                }
            #endregion ============ LOCK ============
        }

        /// <summary>
        /// VMにスナップショットが存在するかの確認
        /// </summary>
        /// <param name="configFile"></param>
        /// <param name="snapshotConfigRootPath"></param>
        /// <param name="sourceManagerVersion"></param>
        /// <returns>true:存在する　false:存在しない</returns>
        private Boolean ConfirmSnapshotByConfigFile(string configFile, string snapshotConfigRootPath, string sourceManagerVersion)
        {
            // isExist starts true, so on older hosts a configuration without a size node, or one
            // that cannot be read or parsed, counts as having snapshots.
            Boolean isExist = true;
            // Source hosts matched by IsLastWindows2016 are checked by looking for files on disk;
            // all other hosts are checked by reading the XML configuration file.
            if (HyperVUtility.IsLastWindows2016(sourceManagerVersion))
            {
                //対象のVMを起動させようとしているホストOSがSVR2016以上の場合
                #region SSVM確認
                DirectoryInfo dirInfo = new DirectoryInfo(snapshotConfigRootPath + "\\Snapshots");
                //スナップショットファイルが存在するか確認する
                Boolean vmFlag = false;
                Boolean rsFlag = false;
                Boolean avhdxFlag = false;

                //スナップショットファイルが存在しているか確認する(Snapshots以下にあるもののみ)
                foreach (var file in (dirInfo.Exists ? dirInfo.GetFiles() : new FileInfo[0]))
                {
                    // Only GUID-named files in the Snapshots folder count. Both a .vmcx and a
                    // .vmrs must be seen, and the scan stops once both are found. A missing folder
                    // is scanned as empty.
                    if (HyperVUtility.CheckFileNameGuid(file.Name))
                    {
                        if (file.Extension.Equals(".vmcx", StringComparison.OrdinalIgnoreCase))
                        {
                            vmFlag = true;
                        }
                        if (file.Extension.Equals(".vmrs", StringComparison.OrdinalIgnoreCase))
                        {
                            rsFlag = true;
                        }
                    }

                    //VMCXとVMRSが揃ったら確認終了
                    if (vmFlag && rsFlag)
                    {
                        break;
                    }
                }

                //システムディスクの差分ディスクが存在するかどうかの判断
                foreach (var disk in DaoUtility.GetDiskPartitions(Machine))
                {
                    // Only disks whose Type includes the SYSTEM_DISK flag are considered. The loop
                    // breaks after the first such disk, so at most one system disk is examined.
                    if (DiskType.SYSTEM_DISK.Equals((DiskType.SYSTEM_DISK & disk.Type)) == false)
                    {
                        continue;
                    }

                    //システムディスク以外のディスクは無視
                    FileInfo vhdxFile = new FileInfo(disk.DeviceFilePath);
                    // The system disk's file name without its extension is the prefix expected in
                    // differencing disk names in the same directory.
                    string VMNameStr = HyperVUtility.GetFileNameNoExtension(vhdxFile.Name);

                    FileInfo[] avhdFiles = vhdxFile.Directory.GetFiles("*.avhdx");
                    foreach (var avhdx in avhdFiles)
                    {
                        //スナップショットのファイル名命名規約
                        //“sample1_GUID.avhdx”のフォーマットになっている
                        string avhdxStr = HyperVUtility.GetFileNameNoExtension(avhdx.Name);
                        // An .avhdx matches when its base name contains the disk name and the part
                        // left after removing the disk name and an underscore is a GUID file name.
                        // For example, disk sample1.vhdx and file sample1_{GUID}.avhdx match.
                        if (avhdxStr.IndexOf(VMNameStr, StringComparison.OrdinalIgnoreCase) != -1 && HyperVUtility.IsGuidFileName(avhdx.Name.Replace(VMNameStr + "_", "")))
                        {
                            avhdxFlag = true;
                            break;
                        }
                    }
                    break;
                }

                //判定
                if (vmFlag && rsFlag && avhdxFlag == true)
                {
                    // All three signs are required: a .vmcx, a .vmrs and a matching .avhdx. If any
                    // one is missing, the result is no snapshots.
                    isExist = true; //スナップショットが存在する
                }
                else
                {
                    isExist = false;  //スナップショットが存在しない
                }

                #endregion
            }
            else 
            {
                //Svr2012R2以前の場合の確認(コンフィグ存在確認)
                try
                {
                    //コンフィグファイルを読み込み、スナップショットの数が0だったら「スナップショットがない」
                    System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                    // With XmlResolver set to null, Load does not fetch external resources that
                    // the file refers to.
                    xmlDoc.XmlResolver = null;
                    xmlDoc.Load(configFile);
                    // The snapshot count is read from
                    // configuration/global_settings/snapshots/list/size; if the node is missing,
                    // isExist stays true.
                    System.Xml.XmlNode sizeNode = xmlDoc.SelectSingleNode(@"/configuration/global_settings/snapshots/list/size");

                    if (sizeNode != null)
                    {
                        String snapshotNumber;
                        snapshotNumber = sizeNode.InnerText;
                        int sn;
                        // Non-numeric text makes Int32.Parse throw, which lands in the catch and
                        // keeps isExist true. Only a count of 0 or less means no snapshots; for
                        // example, a size of 2 leaves isExist true.
                        sn = Int32.Parse(snapshotNumber);
                        if (sn <= 0)
                        {
                            isExist = false;
                        }
                    }
                }
                catch (Exception e)
                {
                    //コンフィグファイルが読めなかった場合は「スナップショットあり」とする
                    HyperVOperation.Debug.Log("VM configuration file can not be read. File :{0}, Error message:{1}", configFile, e.Message);
                }
            }
            return isExist;
        }

    }
}
